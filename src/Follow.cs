/*
 * Moves `target` along the points of the sibling `Shape` at a steady rate in normalized arc
 * length, reshaped by `curve` and shifted by `offset`. `Awake` precomputes cumulative segment
 * lengths; `FixedUpdate` advances `pos` and maps it through `GetPositionOnShape`. A positive
 * `loopCount` disables the component after that many laps. In edit mode, `OnShapeChanged` copies
 * the shape into the line renderer and places the target at the first point.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BlotsLineRenderer))]
[RequireComponent(typeof(Shape))]
public class Follow : MonoBehaviour, IShapeChangeHandler {

	public GameObject target;
	public AnimationCurve curve = AnimationCurve.Linear(0,0,1,1);
	/// <summary>
	/// Laps per second: with 0.1 and a fixed step of 0.02 s, `pos` grows by 0.002 per step, so one
	/// lap takes 500 steps.
	/// </summary>
	[Range(0.0001f, 2)]
	public float speed = 0.1f;
	/// <summary>
	/// Zero or negative means endless looping, since every stop check also requires `loopCount &gt;
	/// 0`.
	/// </summary>
	[Range(-1, 10)]
	public int loopCount = -1;
	[Range(0, 1)]
	public float offset;

	private Vector2[] points;
	private float[] lengths;
	/// <summary>
	/// Lap progress, kept in [0, 1] by the wrap in `FixedUpdate`.
	/// </summary>
	private float pos = 0;
	private int currentIteration = 0;

	public void SetupInintialPos(Vector2 position) {
		// Only moves the target in edit mode; during play, `FixedUpdate` drives it.
		if (!Application.isPlaying && target) {
			target.transform.position = transform.TransformPoint(position);
		}
	}

	public void InitWithDefaults() {
		SettingsManager settings = SettingsManager.Instance;
		BlotsLineRenderer renderer = this.gameObject.GetComponent<BlotsLineRenderer>();
		renderer.width = settings.DecoWidth;
		renderer.uScale = 2;
		renderer.manualUV = true;
		renderer.manualUVDivisions = 16;
		renderer.manualUVSelectedDivision = 13;
		Color color = settings.DecoColor;
		color.a = 0.2f;
		renderer.vertexColors = new Color[] {color, color};

		this.renderer.sharedMaterial = settings.DecoEffectMaterial;
		this.renderer.castShadows = false;
		this.renderer.receiveShadows = false;
	}

	void Awake() {
		Shape shapeComponent = this.GetComponent<Shape>();
		// At least two points are needed to form a segment.
		if (shapeComponent && shapeComponent.points != null && shapeComponent.points.Length >= 2) {

			points = shapeComponent.points;
			float accumulatingLength = 0;
			lengths = new float[points.Length];
			// `lengths[i]` holds the distance from the first point to point i, e.g. points (0,0),
			// (3,0), (3,4) give [0, 3, 7].
			for (int i = 0; i < points.Length - 1; i++) {
				float length = (points[i] - points[i+1]).magnitude;
				lengths[i] = accumulatingLength;
				accumulatingLength += length;
			}
			lengths[points.Length-1] = accumulatingLength;
		} else {
			Debug.LogError("Shape is bad, empty or no points");
		}
	}

	public void ResetIterations()
	{
		this.currentIteration = 0;
	}

	void OnEnable()
	{
		// Re-enabling after the loop limit starts counting laps again, though `pos` keeps its
		// value.
		ResetIterations();
	}

	void FixedUpdate () {
		if (currentIteration >= loopCount && loopCount > 0)
		{
			this.enabled = false;
			return;
		}

		pos += speed * Time.fixedDeltaTime;

		// Wraps the overshoot, e.g. 1.001 becomes 0.001, and counts one lap.
		if (pos > 1) {
			pos = pos % 1;
			currentIteration++;
			if (currentIteration >= loopCount && loopCount > 0)
			{
				return;
			}
		}
		// Clamping keeps the curve's output a valid fraction even if the curve leaves 0 to 1.
		Vector2 newPosition = GetPositionOnShape(Mathf.Clamp01(curve.Evaluate(pos)));
		target.transform.position = transform.TransformPoint(newPosition.x, newPosition.y, 0);
	}

	#region IShapeChangeHandler implementation
	public void OnShapeChanged (Shape shape)
	{
		// update renderer
		BlotsLineRenderer renderer = this.gameObject.GetComponent<BlotsLineRenderer>();
		Vector2[] shapePoints = shape.points;
		renderer.points = shapePoints;
		renderer.closed = shape.isClosed;
		renderer.ManualUpdate();

		SetupInintialPos(shapePoints[0]);
	}
	#endregion

	private Vector2 GetPositionOnShape(float t) {
		// Offset shifts the start point around the path, e.g. t 0.8 with offset 0.3 wraps to about
		// 0.1.
		t += offset;
		if (t > 1) {
			t = t % 1;
		}
		float shapeLength = lengths[points.Length - 1];
		float requestedLength = shapeLength * t;

		// An exact hit returns that vertex. A miss returns the complement of the next larger
		// entry, so the bracketing segment runs from index - 1 to index.
		int index = System.Array.BinarySearch(lengths, requestedLength);

		if (index < 0) {
			index = ~index;
			int i0 = index - 1;
			float t0 = lengths[i0] / shapeLength;
			float t1 = lengths[index] / shapeLength;
			// Example with lengths [0, 3, 7] and t 0.5: the request is 3.5, the segment runs from
			// index 1 to 2, and the fraction (0.5 - 3/7) / (1 - 3/7) is 0.125, giving (3, 0.5).
			return Vector2.Lerp(points[i0], points[index], (t - t0) / (t1 - t0) );
		} else {
			return points[index];
		}
	}
}
