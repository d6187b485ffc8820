/*
 * Builds and runs a two-sided line obstacle. Two child layers lie on either side of one shape
 * path, and each has its own line renderer, edge collider and colour. InitWithDefaults creates
 * both layers once; after that, the layer, renderer and collider properties find or reuse them.
 * When the shape changes, OnShapeChanged offsets the path twice, once for drawing and once for
 * collision, and passes the results to the layers. A blot that hits either collider takes the
 * colour of the opposite side and is sent back along the surface normal.
 */
using UnityEngine;

[ExecuteInEditMode]
[SelectionBaseAttribute]
public class TwoSide : MonoBehaviour, ICollideable, IShapeChangeHandler
{
    /// <summary>
    /// These are the child names. When the cached fields are empty, the layer properties look
    /// children up by these names, so renamed children would not be found.
    /// </summary>
    public const string FirstLayerName = "FirstLayer";
    public const string SecondLayerName = "SecondLayer";

    /// <summary>
    /// Set directly in InitWithDefaults, or otherwise fetched with GetComponent on first use. They
    /// are not serialized, so after a reload they are fetched again.
    /// </summary>
    private BlotsLineRenderer _firstLineRenderer;
    private BlotsLineRenderer _secondLineRenderer;
    
    /// <summary>
    /// Serialized so the link to the created child survives saving in the editor, but hidden from
    /// the inspector.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private GameObject _firstLayer;
    [HideInInspector]
    [SerializeField]
    public GameObject _secondLayer;

    /// <summary>
    /// Backing colours. The public colour properties also push the value into the renderer and the
    /// physics layer.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private LogicColor _mFirstColor = LogicColor.Red;
    [HideInInspector]
    [SerializeField]
    private LogicColor _mSecondColor = LogicColor.Red;

	#region Public Properties
    [Range(0.01f, 0.5f)]
	public float lineRendererOffset = 0.06f;
    /// <summary>
    /// Distance of the colliders from the path. With the defaults the colliders are generated at
    /// 0.1 and the drawn lines at 0.06.
    /// </summary>
    [Range(0.01f, 0.5f)]
    public float colliderOffset = 0.1f;
    [Range(0.01f, 0.5f)]
	public float lineRendererWidth = 0.08f;
	#endregion

    public LogicColor firstColor
    {
        get
        {
            return _mFirstColor;
        }
        // Paints both vertex colours of the first line so it is one flat colour, moves the object
        // to that colour's physics layer and redraws. It touches only the first layer, so it can
        // run before the second layer exists.
        set
        {
            firstLineRenderer.vertexColors = new Color[] { LogicColorUtils.ColorToShapeColor(value), LogicColorUtils.ColorToShapeColor(value), };
            firstLineRenderer.gameObject.layer = LogicColorUtils.ColorToShapeLayer(value);
            firstLineRenderer.ManualUpdate();
            _mFirstColor = value;
        }
    }

    public LogicColor secondColor
    {
        get
        {
            return _mSecondColor;
        }
        // Works like firstColor, but on the second layer.
        set
        {
            secondLineRenderer.vertexColors = new Color[] { LogicColorUtils.ColorToShapeColor(value), LogicColorUtils.ColorToShapeColor(value), };
            secondLineRenderer.gameObject.layer = LogicColorUtils.ColorToShapeLayer(value);

            secondLineRenderer.ManualUpdate();
            _mSecondColor = value;
        }
    }

    public BlotsLineRenderer firstLineRenderer
    {
        get
        {
            return _firstLineRenderer ?? (_firstLineRenderer = firstLayer.GetComponent<BlotsLineRenderer>());
        }
    }
    
    public BlotsLineRenderer secondLineRenderer
    {
        get
        {
            return _secondLineRenderer ?? (_secondLineRenderer = secondLayer.GetComponent<BlotsLineRenderer>());
        }
    }

    public EdgeCollider2D firstCollider
    {
        get
        {
            return (EdgeCollider2D) firstLayer.collider2D;
        }
    }

    public EdgeCollider2D secondCollider
    {
        get
        {
            return (EdgeCollider2D) secondLayer.collider2D;
        }
    }

    /// <summary>
    /// Uses the serialized reference when it is set, otherwise the child named FirstLayerName. It
    /// throws if there is no such child, because gameObject is then read through a null Transform.
    /// </summary>
    public GameObject firstLayer
    {
        get
        {
            return _firstLayer ?? (_firstLayer = transform.FindChild(FirstLayerName).gameObject);
        }
    }

    public GameObject secondLayer
    {
        get
        {
            return _secondLayer ?? (_secondLayer = transform.FindChild(SecondLayerName).gameObject);
        }
    }
    
    void Awake()
    {

    }

    /// <summary>
    /// Creates both layers from scratch, and a second call adds another pair of children. Each
    /// cached field is set right after its AddComponent, so the properties return the new objects
    /// instead of searching for children.
    /// </summary>
    public void InitWithDefaults()
    {
        SettingsManager settings = SettingsManager.Instance;

        GameObject newFirstLayerObject = new GameObject(FirstLayerName);
        newFirstLayerObject.transform.parent = gameObject.transform;
        newFirstLayerObject.AddComponent<CollideableLayer>();
        _firstLayer = newFirstLayerObject;
        _firstLineRenderer = newFirstLayerObject.AddComponent<BlotsLineRenderer>();
        firstLineRenderer.transform.parent = newFirstLayerObject.transform;
        // The two layers differ only in UV division (12 here, 11 below) and in default colour (Red
        // here, Green below).
        firstLineRenderer.width = lineRendererWidth;
        firstLineRenderer.manualUV = true;
        firstLineRenderer.manualUVDivisions = 16;
        firstLineRenderer.manualUVSelectedDivision = 12;
        firstLineRenderer.uScale = 0.3f;
        newFirstLayerObject.renderer.sharedMaterial = settings.ShapeDefaultMaterial;
        newFirstLayerObject.renderer.castShadows = false;
        newFirstLayerObject.renderer.receiveShadows = false;
        firstColor = LogicColor.Red;

        //Add collider
        EdgeCollider2D firstLayerCollider = newFirstLayerObject.AddComponent<EdgeCollider2D>();
        firstLayerCollider.sharedMaterial = settings.ShapePhysicsMaterial;

        GameObject newSecondLayerObject = new GameObject(SecondLayerName);
        newSecondLayerObject.transform.parent = gameObject.transform;
        _secondLayer = newSecondLayerObject;
        newSecondLayerObject.AddComponent<CollideableLayer>();
        _secondLineRenderer = newSecondLayerObject.AddComponent<BlotsLineRenderer>();
        secondLineRenderer.width = lineRendererWidth;
        secondLineRenderer.manualUV = true;
        secondLineRenderer.manualUVDivisions = 16;
        secondLineRenderer.manualUVSelectedDivision = 11;
        secondLineRenderer.uScale = 0.3f;
        newSecondLayerObject.renderer.sharedMaterial = settings.ShapeDefaultMaterial;
        newSecondLayerObject.renderer.castShadows = false;
        newSecondLayerObject.renderer.receiveShadows = false;
        secondColor = LogicColor.Green;

        //Add collider
        EdgeCollider2D secondLayerCollider = newSecondLayerObject.AddComponent<EdgeCollider2D>();
        secondLayerCollider.sharedMaterial = settings.ShapePhysicsMaterial;
    }

    /// <summary>
    /// Returns two offset point arrays for one path. Throughout this class, index 0 feeds the first
    /// layer and index 1 the second.
    /// </summary>
    public Vector2[][] GenerateOffsets(Vector2[] points, float width, bool closed)
    {
        return Utils.GenerateTwoOffsets(points, width, closed);
    }

    public virtual void UpdateShape()
    {
        firstLineRenderer.width = lineRendererWidth;
        secondLineRenderer.width = lineRendererWidth;
        firstLineRenderer.ManualUpdate();
        secondLineRenderer.ManualUpdate();
    }

    /// <summary>
    /// Lines and colliders take separate arrays so that drawing and collision can sit at different
    /// distances. Only the lines take the closed flag; the edge colliders get the points exactly as
    /// given.
    /// </summary>
    public void UpdateShapesWithOffsets(Vector2[] firstRendererArray, Vector2[] secondRenderArray, Vector2[] firstColliderArray, Vector2[] secondColliderArray, bool isClosed)
    {
        firstLineRenderer.points = firstRendererArray;
        secondLineRenderer.points = secondRenderArray;
        firstLineRenderer.closed = isClosed;
        secondLineRenderer.closed = isClosed;
        firstLineRenderer.ManualUpdate();
        secondLineRenderer.ManualUpdate();
        firstCollider.points = firstColliderArray;
        secondCollider.points = secondColliderArray;
    }

    public void ColliderWithBlot(BlotColliderResult param)
    {
        BlotLogic blotLogic = param.blotLogic;
        RaycastHit2D hit = param.raycastHit;
        // Example: if the first side is Red and the second Green, a blot whose raycast hit the
        // first collider becomes Green, and any other hit makes it Red.
        LogicColor blotInvertedColor = (hit.collider == firstCollider) ? secondColor : firstColor;
        Rigidbody2D blotRigidBody = blotLogic.gameObject.rigidbody2D;
        //Update color
        blotLogic.color = blotInvertedColor;

        // Moves the blot 0.3 units from the hit point along the normal, and sets previousPosition
        // to that same point.
        blotLogic.gameObject.transform.position = hit.point + hit.normal * 0.3f;
        blotLogic.previousPosition = blotLogic.gameObject.transform.position;

        // Keeps the speed but makes the normal the direction: a velocity of (0,-5) hitting a
        // surface with normal (0,1) leaves as (0,5).
        blotRigidBody.velocity = hit.normal * blotRigidBody.velocity.magnitude;
        blotRigidBody.AddForce(Vector2.zero);
        transform.Translate(0, 0, 0);
        
    }

    /// <summary>
    /// Builds lines and colliders from the same path at two distances, using the shape's closed
    /// flag for both.
    /// </summary>
    public void OnShapeChanged(Shape shape)
    {
        var points = shape.points;
        //Get all ofssets
        //FirstLayer (Renderer, Collider), SecondLayer (Render, Collider)
        Vector2[][] layerOffsets = GenerateOffsets(points, lineRendererOffset, shape.isClosed);
        Vector2[][] colliderOffsets = GenerateOffsets(points, colliderOffset, shape.isClosed);

        //Update shape with generated offsets
        UpdateShapesWithOffsets(layerOffsets[0], layerOffsets[1], colliderOffsets[0], colliderOffsets[1], shape.isClosed);
    }
}
