/*
 * Draws one edge of a shape as a colored line with a matching edge collider. The logicColor setter
 * recolors the line, rebuilds it and moves the object to that color's physics layer.
 * InitWithDefaults styles the renderer and collider, then sets Red through the setter.
 * OnShapeChanged gives the same point array to both the line and the collider.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(EdgeCollider2D))]
[RequireComponent (typeof(BlotsLineRenderer))]
public class OneSide : MonoBehaviour, IShapeChangeHandler {
	/// <summary>
	/// This field is serialized so the color survives saving; writing it directly skips the recolor
	/// and the layer change.
	/// </summary>
	[SerializeField, HideInInspector] LogicColor mLogicColor = LogicColor.Red;
	public LogicColor logicColor { 
		get {return mLogicColor; } 
		set { 
			BlotsLineRenderer lineRenderer = gameObject.GetComponent<BlotsLineRenderer> ();
			lineRenderer.vertexColors = new []{ LogicColorUtils.ColorToShapeColor(value), LogicColorUtils.ColorToShapeColor(value)};
			lineRenderer.ManualUpdate();
			gameObject.layer = LogicColorUtils.ColorToShapeLayer(value);
			mLogicColor = value;
		}
	}

	public void InitWithDefaults()
	{
		SettingsManager settingsManager = SettingsManager.Instance;
		BlotsLineRenderer lineRenderer = gameObject.GetComponent<BlotsLineRenderer> ();
		lineRenderer.width = settingsManager.ShapeWidth;
		lineRenderer.uScale = 0.25f;
		lineRenderer.manualUV = true;
		lineRenderer.manualUVDivisions = 16;
		lineRenderer.manualUVSelectedDivision = 12;
		this.renderer.sharedMaterial = settingsManager.ShapeDefaultMaterial;
		this.renderer.castShadows = false;
		this.renderer.receiveShadows = false;
		// This goes through the property rather than the field, so the vertex colors and the layer
		// are applied too.
		logicColor = LogicColor.Red;
		EdgeCollider2D edgeCollider = GetComponent<EdgeCollider2D> ();
		edgeCollider.sharedMaterial = settingsManager.ShapePhysicsMaterial;
	}

	public void OnShapeChanged(Shape shape)
	{
		BlotsLineRenderer lineRenderer = gameObject.GetComponent<BlotsLineRenderer>();
		var newPoints = shape.points;
		EdgeCollider2D edge = GetComponent<EdgeCollider2D> ();
		lineRenderer.points = newPoints;
		lineRenderer.closed = shape.isClosed;
		// The collider takes the same array as the renderer, so physics matches the drawn line.
		edge.points = newPoints;
		lineRenderer.ManualUpdate();
	}
}
