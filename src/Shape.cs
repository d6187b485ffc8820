/*
 * Abstract base for outline shapes: subclasses supply the points, the closed flag and UpdateShape.
 * The outline is drawn as editor gizmos in world space, in white and in red when selected.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class Shape : MonoBehaviour {

	public abstract Vector2[] points { get; }
	public abstract bool isClosed { get; }
	public abstract void UpdateShape();

	/// <summary>
	/// Saves and restores Gizmos.color so other gizmo drawing keeps its own color.
	/// </summary>
	private void DrawGizmo(Color color) {
		var pts = points;
		if (pts == null || pts.Length == 0) {
			return;
		}
		var cachedColor = Gizmos.color;
		Gizmos.color = color;
		for (int i = 0; i < pts.Length - 1 ;i++) {
			Gizmos.DrawLine(transform.TransformPoint(pts[i]), transform.TransformPoint(pts[i + 1]));
		}
		// This adds a last-to-first edge; shapes whose points already repeat the first point draw
		// it as a zero-length line.
		if (isClosed) {
			Gizmos.DrawLine(transform.TransformPoint(pts[pts.Length - 1]), transform.TransformPoint(pts[0])); //closing edge
		}
		Gizmos.color = cachedColor;
	}
	
	public void OnDrawGizmos()
	{
		DrawGizmo(Color.white);
	}

	public void OnDrawGizmosSelected()
	{
		DrawGizmo(Color.red);
	}
}
