/*
 * Turns a chain of cubic Bezier control points into a sampled, open polyline for the Shape system.
 * positions is read in groups of four that share end points, and CalculatePoints samples each
 * group precision times. The result is cached in the serialized _points until UpdateShape
 * recomputes it and broadcasts OnShapeChanged to this object and its children.
 */
using UnityEngine;

[AddComponentMenu("Blots/BezierShape")]
[ExecuteInEditMode]
public class BezierShape : Shape {

	[SerializeField, HideInInspector] protected Vector2[] _points;
	public override Vector2[] points {
		get {
			if (_points == null) {
	   			_points = CalculatePoints();
			}
			return _points;
		}
	}

	public override bool isClosed { get { return false; } }

	[Range(2, 128)] public int precision = 32;

	//position1 - handlePos1 - handlePos2 - position2  - handlePos2 - handlePos3 - position3 - ...
	public Vector2[] positions = {new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1)}; 

	public override void UpdateShape () {
		_points = CalculatePoints();
		BroadcastMessage("OnShapeChanged", this, SendMessageOptions.DontRequireReceiver);
	}

	private Vector2[] CalculatePoints()
	{
		// Adjacent segments share an end point, so 4 positions make 1 segment and 7 make 2;
		// trailing positions that don't complete a segment are ignored.
		int count = (positions.Length - 1) / 3;
		var result = new Vector2[precision * count];
		for (int i = 0; i < count; i++) {
			var index = i * 3;
			var p0 = positions[index];
			var p1 = positions[index + 1];
			var p2 = positions[index + 2];
			var p3 = positions[index + 3];
			// Only the final segment divides by precision-1, so its last sample lands exactly on
			// t=1; earlier segments stop short because the next segment's t=0 sample is that
			// point. With precision 32, inner segments use t = 0..31/32 and the last uses 0..1.
			var last = (i == count - 1)? 1 : 0;
			for (int j = 0; j < precision;j++) {
				var t = j / (float)(precision - last);
				var p = CalculateBezierPoint(t,p0,p1,p2,p3);
				result[i * precision + j].Set(p.x,p.y);
			}
		}
		return result;
	}

	private Vector2 CalculateBezierPoint(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		// Cubic Bernstein form: (1-t)^3·p0 + 3(1-t)^2·t·p1 + 3(1-t)·t^2·p2 + t^3·p3.
		float u = 1 - t;
		float tt = t * t;
		float uu = u * u;
		float uuu = uu * u;
		float ttt = tt * t;
		var p = uuu * p0; //first term
		p += 3 * uu * t * p1; //second term
		p += 3 * u * tt * p2; //third term
		p += ttt * p3; //fourth term
		return p;
	}
}
