/*
 * Builds a spiked edge along a Shape from two child layers, spike and back. Each layer has a line
 * renderer, an edge collider and a CollideableLayer that sends collisions back here.
 * OnShapeChanged offsets the outline at three distances, for the renderer, the spike collider and
 * the back collider. isFlipped decides which side goes to which layer. InitWithDefaults creates
 * the children; otherwise the accessors look them up by name.
 */
using UnityEngine;

[ExecuteInEditMode]
[SelectionBase]
[RequireComponent (typeof(EdgeCollider2D))]
public class SpikeSide : MonoBehaviour, ICollideable, IShapeChangeHandler {
	/// <summary>
	/// These are both the names given to the child objects and the keys the lazy accessors search
	/// for.
	/// </summary>
	public const string SpikeLayerName = "SpikeLayer";
	public const string BackSideLayerName = "BackLayer";

	public bool isFlipped = false;
	[Range(0.01f,0.5f)] public float rendererOffset = 0.06f;
	[Range(0.01f,0.5f)] public float spikeColliderOffset = 0.175f;
	[Range(0.01f,0.5f)] public float backColliderOffset = 0.12f;

	/// <summary>
	/// Each renderer is fetched from its child layer on first use and then cached.
	/// </summary>
	public BlotsLineRenderer spikeLineRenderer { get {return _spikeLineRenderer ?? (_spikeLineRenderer = spikeLayer.GetComponent<BlotsLineRenderer> ());} }
	public BlotsLineRenderer backLineRenderer { get {return _backLineRenderer ?? (_backLineRenderer = backLayer.GetComponent<BlotsLineRenderer> ());} }

	BlotsLineRenderer _spikeLineRenderer;
	BlotsLineRenderer _backLineRenderer;

	/// <summary>
	/// The casts rely on the collider on each layer being the EdgeCollider2D added by
	/// InitWithDefaults.
	/// </summary>
	public EdgeCollider2D spikeCollider { get { return (EdgeCollider2D)spikeLayer.collider2D; } }
	public EdgeCollider2D backCollider { get { return (EdgeCollider2D)backLayer.collider2D; } }

	[SerializeField, HideInInspector] GameObject _spikeLayer;
	/// <summary>
	/// When the field is unset, the child is found by name; if no such child exists, FindChild
	/// returns null and .gameObject throws.
	/// </summary>
	public GameObject spikeLayer { get { return _spikeLayer ?? (_spikeLayer = transform.FindChild(SpikeLayerName).gameObject); } }

	[SerializeField, HideInInspector] public GameObject _backLayer;
	public GameObject backLayer { get { return _backLayer ?? (_backLayer = transform.FindChild(BackSideLayerName).gameObject); } }

	void Awake()
	{
	}

	public void InitWithDefaults()
	{
		SettingsManager settingsManager = SettingsManager.Instance;
		//Spike Layer
		GameObject spikeLayerObject = new GameObject(SpikeLayerName);
		spikeLayerObject.transform.parent = gameObject.transform;
		spikeLayerObject.AddComponent<CollideableLayer>();
		// The spike layer goes on the BlotTrigger physics layer, while the back layer uses the
		// SettingsManager's universal collider layer.
		spikeLayerObject.layer = LayerMask.NameToLayer ("BlotTrigger");
		_spikeLayer = spikeLayerObject;
		_spikeLineRenderer = spikeLayerObject.AddComponent<BlotsLineRenderer> ();
		spikeLineRenderer.transform.parent = spikeLayerObject.transform;
		spikeLineRenderer.width = 0.1f;
		spikeLineRenderer.manualUV = true;
		spikeLineRenderer.manualUVDivisions = 16;
		// The division picks a strip of the texture by flip state; UpdateShapesWithOffsets sets it
		// again on each shape change.
		spikeLineRenderer.manualUVSelectedDivision = isFlipped? 9: 5;
		spikeLineRenderer.uScale = 0.25f;
		spikeLineRenderer.vertexColors = new []{settingsManager.ShapeBlack, settingsManager.ShapeBlack};
		spikeLayerObject.renderer.sharedMaterial = settingsManager.ShapeEffectMaterial;
		spikeLayerObject.renderer.castShadows = false;
		spikeLayerObject.renderer.receiveShadows = false;
		EdgeCollider2D spikeColliderLocal = spikeLayerObject.AddComponent<EdgeCollider2D>();
		spikeColliderLocal.sharedMaterial = settingsManager.ShapePhysicsMaterial;
		//Back Side Layer
		GameObject backSideLayerObject = new GameObject(BackSideLayerName);
		backSideLayerObject.transform.parent = gameObject.transform;
		_backLayer = backSideLayerObject;
		backSideLayerObject.AddComponent<CollideableLayer>();
		_backLineRenderer = backSideLayerObject.AddComponent<BlotsLineRenderer> ();
		backLineRenderer.width = 0.04f;
		backLineRenderer.manualUV = true;
		backLineRenderer.manualUVDivisions = 16;
		backLineRenderer.manualUVSelectedDivision = 15;
		backLineRenderer.uScale = 0.5f;
		backLineRenderer.vertexColors = new []{settingsManager.ShapeBlack, settingsManager.ShapeBlack};
		backSideLayerObject.renderer.sharedMaterial = settingsManager.ShapeDefaultMaterial;
		backSideLayerObject.renderer.castShadows = false;
		backSideLayerObject.renderer.receiveShadows = false;
		EdgeCollider2D backColliderLocal = backSideLayerObject.AddComponent<EdgeCollider2D>();
		backColliderLocal.sharedMaterial = settingsManager.ShapePhysicsMaterial;
		backColliderLocal.gameObject.layer = LayerMask.NameToLayer(SettingsManager.Instance.UniversalColliderLayer);
	}

	/// <summary>
	/// Returns two offset polylines, used as [0] and [1], one for each side of the outline.
	/// </summary>
	public Vector2[][] GenerateOffsets(Vector2[] points, float width, bool closed) {
		return Utils.GenerateTwoOffsets (points, width, closed);
	}
	
	public virtual void UpdateShape()
	{
	}

	/// <summary>
	/// Both lines get their points and closed flag before they are rebuilt; the colliders are
	/// assigned afterwards.
	/// </summary>
	public void UpdateShapesWithOffsets(Vector2[] firstRendererArray, Vector2[] secondRenderArray, Vector2[] firstColliderArray, Vector2[] secondColliderArray, bool isClosed)
	{
		spikeLineRenderer.points = firstRendererArray;
		backLineRenderer.points = secondRenderArray;
		spikeLineRenderer.closed = isClosed;
		backLineRenderer.closed = isClosed;
		spikeLineRenderer.ManualUpdate();
		backLineRenderer.ManualUpdate();
		spikeCollider.points = firstColliderArray;
		backCollider.points = secondColliderArray;
		spikeLineRenderer.manualUVSelectedDivision = isFlipped? 9: 5;
	}

	/// <summary>
	/// Called through CollideableLayer from either child. Only a blot in a normal state is killed,
	/// stopped and counted, so a dead blot touching again isn't counted twice.
	/// </summary>
	public void ColliderWithBlot (BlotColliderResult param)
	{
		var blotLogic = param.blotLogic;

		if (blotLogic.state.isNormal()) {
			blotLogic.state = BlotLogic.BlotState.Dead;
			blotLogic.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			GameController.Instance.blotDead++;
		} 
	}

	//callbacks
	public void OnShapeChanged(Shape shape)
	{
		var shapePoints = shape.points;
		// With default values the three distances are 0.06 for the lines, 0.175 for the spike
		// collider and 0.12 for the back collider.
		var offset = GenerateOffsets(shapePoints,rendererOffset,shape.isClosed);
		var offsetCollider = GenerateOffsets(shapePoints,spikeColliderOffset,shape.isClosed);
		var offsetBacksideCollider = GenerateOffsets(shapePoints,backColliderOffset,shape.isClosed);
		// Flipping swaps the sides. Unflipped, the spike layer gets [1] of the 0.06 and 0.175
		// offsets, and the back layer gets [0] of the 0.06 and 0.12 offsets.
		if (isFlipped) {
			UpdateShapesWithOffsets(offset[0], offset[1], offsetCollider[0], offsetBacksideCollider[1], shape.isClosed);
		} else {
			UpdateShapesWithOffsets(offset[1], offset[0], offsetCollider[1], offsetBacksideCollider[0], shape.isClosed);
		}
	}
}
