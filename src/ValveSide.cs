/*
 * Builds and runs a valve-shaped line obstacle. A coloured valve layer and a back layer lie on
 * opposite sides of one shape path, and each is a child with its own line renderer and edge
 * collider. InitWithDefaults creates both layers and sets the colour last, because the colour
 * setter touches both renderers. OnShapeChanged offsets the path three times, once for the lines,
 * once for the valve collider and once for the back collider, and isFilpped decides which side
 * each layer takes. A blot that reaches ColliderWithBlot keeps its colour and is pushed out along
 * the hit normal at the same speed.
 */
using UnityEngine;

[ExecuteInEditMode]
[SelectionBaseAttribute]
public class ValveSide : MonoBehaviour, ICollideable, IShapeChangeHandler
{
    public const string ValveLayerName = "ValveLayer";
    public const string BackLayerName = "BackLayer";
    
    private BlotsLineRenderer _valveLineRenderer;
    private BlotsLineRenderer _backLineRenderer;
    [HideInInspector]
    [SerializeField]
    private GameObject _valveLayer;
    [HideInInspector]
    [SerializeField]
    public GameObject _backLayer;

    [HideInInspector]
    [SerializeField]
    private LogicColor _valveColor = LogicColor.Red;

	#region Public Properties
    
    /// <summary>
    /// When true, the sides swap: the valve takes index 1 of each offset pair and the back layer
    /// takes index 0.
    /// </summary>
    public bool isFilpped = false;

    [Range(0.01f, 0.5f)]
	public float rendererOffset = 0.06f;

    /// <summary>
    /// The valve and back colliders have separate distances. Their sum also sets how far
    /// ColliderWithBlot pushes a blot out.
    /// </summary>
    [Range(0.01f, 0.5f)]
    public float valveColliderOffset = 0.15f;

    [Range(0.01f, 0.5f)]
    public float backColliderOffset = 0.15f;

    [Range(0.01f, 0.5f)]
	public float lineRendererWidth = 0.08f;
	#endregion

    public LogicColor valveColor
    {
        get
        {
            return _valveColor;
        }
        // Both lines are painted the valve colour, but only the valve layer changes physics layer.
        // Red puts it on the blot trigger layer, and any other colour puts it on that colour's
        // shape layer. The back layer keeps the universal collider layer it got in
        // InitWithDefaults.
        set
        {
            
            valveLineRenderer.vertexColors = new Color[] { LogicColorUtils.ColorToShapeColor(value), LogicColorUtils.ColorToShapeColor(value), };
            valveLineRenderer.ManualUpdate();
            backLineRenderer.vertexColors = new Color[] { LogicColorUtils.ColorToShapeColor(value), LogicColorUtils.ColorToShapeColor(value), };
            backLineRenderer.ManualUpdate();

            if (value == LogicColor.Red){
                valveLineRenderer.gameObject.layer = LayerMask.NameToLayer(SettingsManager.Instance.BlotTriggerLayer);
            }else{
                valveLineRenderer.gameObject.layer = LogicColorUtils.ColorToShapeLayer(value);
            }
            
            _valveColor = value;
        }
    }

    public BlotsLineRenderer valveLineRenderer
    {
        get
        {
            return _valveLineRenderer ?? (_valveLineRenderer = valveLayer.GetComponent<BlotsLineRenderer>());
        }
    }
    
    public BlotsLineRenderer backLineRenderer
    {
        get
        {
            return _backLineRenderer ?? (_backLineRenderer = backLayer.GetComponent<BlotsLineRenderer>());
        }
    }

    public EdgeCollider2D valveCollider
    {
        get
        {
            return (EdgeCollider2D) valveLayer.collider2D;
        }
    }

    public EdgeCollider2D backCollider
    {
        get
        {
            return (EdgeCollider2D) backLayer.collider2D;
        }
    }

    public GameObject valveLayer
    {
        get
        {
            // Uses the serialized reference when it is set, otherwise the child named
            // ValveLayerName. It throws if there is no such child.
            return _valveLayer ?? (_valveLayer = transform.FindChild(ValveLayerName).gameObject);
        }
    }

    public GameObject backLayer
    {
        get
        {
            return _backLayer ?? (_backLayer = transform.FindChild(BackLayerName).gameObject);
        }
    }
    
    void Awake()
    {

    }

    /// <summary>
    /// Creates both layers from scratch, and a second call adds another pair of children. The back
    /// layer differs from the valve in UV division, UV scale, material and physics layer.
    /// </summary>
    public void InitWithDefaults()
    {
        SettingsManager settings = SettingsManager.Instance;
        GameObject newValveLayerObject = new GameObject(ValveLayerName);
        newValveLayerObject.transform.parent = gameObject.transform;
        newValveLayerObject.AddComponent<CollideableLayer>();
        _valveLayer = newValveLayerObject;
        _valveLineRenderer = newValveLayerObject.AddComponent<BlotsLineRenderer>();
        valveLineRenderer.transform.parent = newValveLayerObject.transform;
        valveLineRenderer.width = lineRendererWidth;
        valveLineRenderer.manualUV = true;
        valveLineRenderer.manualUVDivisions = 16;
        valveLineRenderer.manualUVSelectedDivision = 2;
        valveLineRenderer.uScale = 0.5f;
        newValveLayerObject.renderer.sharedMaterial = settings.ShapeEffectMaterial;
        newValveLayerObject.renderer.castShadows = false;
        newValveLayerObject.renderer.receiveShadows = false;

        //Add collider
        EdgeCollider2D valveLayerCollider = newValveLayerObject.AddComponent<EdgeCollider2D>();
        valveLayerCollider.sharedMaterial = settings.ShapePhysicsMaterial;

        GameObject newBackLayerObject = new GameObject(BackLayerName);
        newBackLayerObject.transform.parent = gameObject.transform;
        _backLayer = newBackLayerObject;
        newBackLayerObject.AddComponent<CollideableLayer>();
        _backLineRenderer = newBackLayerObject.AddComponent<BlotsLineRenderer>();
        backLineRenderer.width = lineRendererWidth;
        backLineRenderer.manualUV = true;
        backLineRenderer.manualUVDivisions = 16;
        backLineRenderer.manualUVSelectedDivision = 12;
        backLineRenderer.uScale = 0.4f;
        newBackLayerObject.renderer.sharedMaterial = settings.ShapeDefaultMaterial;
        newBackLayerObject.renderer.castShadows = false;
        newBackLayerObject.renderer.receiveShadows = false;

        //Add collider
        EdgeCollider2D backLayerCollider = newBackLayerObject.AddComponent<EdgeCollider2D>();
        backLayerCollider.sharedMaterial = settings.ShapePhysicsMaterial;
        // The back layer always stays on the universal collider layer, whatever the valve colour
        // is.
        backLayerCollider.gameObject.layer = LayerMask.NameToLayer(SettingsManager.Instance.UniversalColliderLayer);

        // Must come last: the setter reads backLineRenderer, and before the back layer exists that
        // read would search for a missing child and throw.
        valveColor = LogicColor.Red;
    }

    public Vector2[][] GenerateOffsets(Vector2[] points, float width, bool closed)
    {
        return Utils.GenerateTwoOffsets(points, width, closed);
    }

    public virtual void UpdateShape()
    {
        valveLineRenderer.width = lineRendererWidth;
        backLineRenderer.width = lineRendererWidth;
        valveLineRenderer.ManualUpdate();
        backLineRenderer.ManualUpdate();
    }

    /// <summary>
    /// Arguments run valve first, then back. OnShapeChanged decides which offset index each one
    /// receives.
    /// </summary>
    public void UpdateShapesWithOffsets(Vector2[] firstRendererArray, Vector2[] secondRenderArray, Vector2[] firstColliderArray, Vector2[] secondColliderArray, bool isClosed)
    {
        valveLineRenderer.points = firstRendererArray;
        backLineRenderer.points = secondRenderArray;
        valveLineRenderer.closed = isClosed;
        backLineRenderer.closed = isClosed;
        valveLineRenderer.ManualUpdate();
        backLineRenderer.ManualUpdate();
        valveCollider.points = firstColliderArray;
        backCollider.points = secondColliderArray;
    }

    public void ColliderWithBlot(BlotColliderResult param)
    {
        BlotLogic blotLogic = param.blotLogic;
        RaycastHit2D hit = param.raycastHit;
        Rigidbody2D blotRigidBody = blotLogic.gameObject.rigidbody2D;
        
        // Pushes the blot out by the sum of both collider distances plus 0.1. With the defaults
        // that is 0.15 + 0.15 + 0.1 = 0.4 units from the hit point. previousPosition is set to the
        // same point.
        blotLogic.gameObject.transform.position = hit.point + hit.normal*(valveColliderOffset+backColliderOffset+0.1f);
        blotLogic.previousPosition = blotLogic.gameObject.transform.position;

        // Keeps the speed and makes the hit normal the direction. Unlike TwoSide, the blot's
        // colour is left unchanged.
        blotRigidBody.velocity = hit.normal * blotRigidBody.velocity.magnitude;
        blotRigidBody.AddForce(Vector2.zero);
        transform.Translate(0, 0, 0);
    }

    public void OnShapeChanged(Shape shape)
    {
        var points = shape.points;
        //Get all ofssets
        //FirstLayer (Renderer, Collider), SecondLayer (Render, Collider)
        Vector2[][] rendererOffsets = GenerateOffsets(points, rendererOffset, shape.isClosed);
        // Three offset sets are needed because the valve and back colliders may use different
        // distances.
        Vector2[][] valveColliderOffsets = GenerateOffsets(points, valveColliderOffset, shape.isClosed);
        Vector2[][] backColliderOffsets = GenerateOffsets(points, backColliderOffset, shape.isClosed);

        //Update shape with generated offsets
        if (isFilpped)
        {
            // When flipped, the valve line and collider take index 1 and the back layer takes
            // index 0. Only one array from each collider pair is used.
            UpdateShapesWithOffsets(rendererOffsets[1], rendererOffsets[0], valveColliderOffsets[1], backColliderOffsets[0], shape.isClosed);
        }
        else
        {
            UpdateShapesWithOffsets(rendererOffsets[0], rendererOffsets[1], valveColliderOffsets[0], backColliderOffsets[1], shape.isClosed);
        }
    }
}
