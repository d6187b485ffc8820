/*
 * Keeps a decorative line renderer on the same object in step with a Shape. InitWithDefaults
 * applies styling from SettingsManager. OnShapeChanged, received from the shape's broadcast,
 * copies the points and the closed flag and then rebuilds the line.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(BlotsLineRenderer))]
public class DecoSide : MonoBehaviour, IShapeChangeHandler {
	public void InitWithDefaults()
	{
		SettingsManager settingsManager = SettingsManager.Instance;
		BlotsLineRenderer lineRenderer = gameObject.GetComponent<BlotsLineRenderer> ();
		lineRenderer.width = settingsManager.DecoWidth;
		lineRenderer.uScale = 0.2f;
		lineRenderer.manualUV = true;
		lineRenderer.manualUVDivisions = 16;
		lineRenderer.manualUVSelectedDivision = 15;
		lineRenderer.vertexColors = new []{settingsManager.DecoColor, settingsManager.DecoColor};
		this.renderer.sharedMaterial = settingsManager.DecoEffectMaterial;
		this.renderer.castShadows = false;
		this.renderer.receiveShadows = false;
	}
	
	public void OnShapeChanged(Shape shape)
	{
		BlotsLineRenderer lineRenderer = gameObject.GetComponent<BlotsLineRenderer>();
		var newPoints = shape.points;
		lineRenderer.points = newPoints;
		lineRenderer.closed = shape.isClosed;
		// The rebuild runs only after both points and closed are set, so it sees both.
		lineRenderer.ManualUpdate();
	}
}
