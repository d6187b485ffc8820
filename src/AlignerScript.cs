/*
 * Places a UI object at a corner, an edge midpoint or the centre of the screen rectangle given by
 * the UIManager on the main camera, and can rescale it toward a physical size. OnUpdateUI runs the
 * placement and then the scaling with UIManager's DPI, and the component also runs in edit mode.
 * The scale blends 1 with the ratio of physical size to the screen extent of the width and height
 * point, weighted by scalingRate. Gizmos outline the configured width and height in the scene
 * view.
 */
using UnityEngine;
[ExecuteInEditMode]
public class AlignerScript : MonoBehaviour,IFlexibleUIElement{
    
    public enum AligmentType {
        AlignToUpperLeft,
        AlignToLowerLeft,
        AlignToUpperRight,
        AlignToLowerRight,
        AlignToUpCenter,
        AlignToDownCenter,
        AlignToLeftCenter,
        AlignToRightCenter,
        AlignToCenter,
        AlignToNone
    }

    public AligmentType aligmentType;
    public float offsetWidth;
    public float offsetHeight;

    public bool hasScale;
    public float width = 1.0f;
    public float physicalWidth = 10.0f;
    public float height = 1.0f;
    public float physicalHeight = 10.0f;
    public float scalingRate = 0.6f;

    public void PositionAligner() {
        UIManager mg = Camera.main.GetComponent<UIManager>();
        Vector3 ul = mg.upperLeft, ur = mg.upperRight, dl =mg.lowerLeft, dr = mg.lowerRight, pos = transform.position;
        // Keeps the object's own depth; only x and y come from the screen corners.
        ul.z= ur.z = dl.z= dr.z = pos.z;
        switch (aligmentType) {
            case AligmentType.AlignToUpperLeft:
                transform.position = ul;
                break;
            case AligmentType.AlignToLowerLeft:
                transform.position = dl;
                break;
            case AligmentType.AlignToUpperRight:
                transform.position = ur;
                break;
            case AligmentType.AlignToLowerRight:
                transform.position = dr;
                break;
            case AligmentType.AlignToDownCenter:
                transform.position = (dl + dr) / 2;
                break;
            case AligmentType.AlignToLeftCenter:
                transform.position = (dl + ul) / 2;
                break;
            case AligmentType.AlignToUpCenter:
                transform.position = (ul + ur) / 2;
                break;
            case AligmentType.AlignToRightCenter:
                transform.position = (dr + ur) / 2;
                break;
            case AligmentType.AlignToCenter:
                // The midpoint of opposite corners is the screen centre.
                transform.position = (dl + ur) / 2;
                break;
            // AlignToNone leaves the position unchanged.
            case AligmentType.AlignToNone:
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    public void ScaleAligner(float dpi) {
        if (!hasScale) {
            return;
        }
        float mmToInches = dpi / 25.4f;
        Vector3 point = new Vector3(width,height, -10);
        // The point is projected to screen space and then measured from the screen centre.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
        screenPoint.x -= Screen.width / 2;
        screenPoint.y-= Screen.height / 2;
        Vector3 physicalDimensions = new Vector3(physicalWidth * mmToInches, physicalHeight * mmToInches);
        float wRatio = physicalDimensions.x / screenPoint.x;
        float hRatio = physicalDimensions.y / screenPoint.y;

        // With scalingRate 0.6 and a ratio of 2 the scale is 0.4 + 1.2 = 1.6, and a rate of 0
        // always gives 1.
        gameObject.transform.localScale = new Vector3(1 - scalingRate + wRatio * scalingRate,1 - scalingRate + hRatio*scalingRate,1);
    }

    /// <summary>
    /// Draws four lines around a width by height rectangle centred on the position plus the
    /// offsets; nothing is drawn when hasScale is off.
    /// </summary>
    private void DrawCircleGizmo(Color color) {
        if (!hasScale) {
            return;
        }
        Gizmos.color = color;
        GL.PushMatrix();
        GL.MultMatrix(transform.localToWorldMatrix);
        Vector3 center = transform.position + new Vector3(offsetWidth,offsetHeight,0);
        Vector3 ur = center + new Vector3(width/2,height/2, 0);
        Vector3 ul = center + new Vector3(-width/2,height/2, 0);
        Vector3 lr = center + new Vector3(-width/2,-height/2, 0);
        Vector3 ll = center + new Vector3(width/2,-height/2, 0);
        Gizmos.DrawLine(ur,ul);
        Gizmos.DrawLine(ul,lr);
        Gizmos.DrawLine(ll,lr);
        Gizmos.DrawLine(ur,ll);
        GL.PopMatrix();
    }

    void OnDrawGizmosSelected() {
        DrawCircleGizmo(Color.white);
    }

    void OnDrawGizmos() {
        DrawCircleGizmo(Color.green);
    }


    public void OnUpdateUI()
    {
        PositionAligner();
        ScaleAligner(Camera.main.GetComponent<UIManager>().DPI);
    }
}
