/*
 * Samples a circle or arc of a given radius, start angle and sweep into a point array. The array
 * is cached in _points, and UpdateShape refreshes it and broadcasts OnShapeChanged.
 */
using UnityEngine;

[AddComponentMenu("Blots/CircleShape")] 
[ExecuteInEditMode]
public class CircleShape : Shape {
	[SerializeField, HideInInspector] protected Vector2[] _points;
	public override Vector2[] points {
		get {
			if (_points == null) {
	   			_points = CalculatePoints();
			}
			return _points;
		}
	}

	public bool _isClosed = true;
	public override bool isClosed { get { return _isClosed; } }
	
	[Range(0.01f, 16f)] public float radius = 1f;
	[Range(0f, 360f)] public float sector = 360f;
	[Range(0f, 360f)] public float angle = 0f;
	[Range(3, 128)] public int precision = 32;

	public override void UpdateShape () {
		_points = CalculatePoints();
		BroadcastMessage("OnShapeChanged", this, SendMessageOptions.DontRequireReceiver);
	}

	public Vector2[] CalculatePoints()
	{
		// A closed shape forces a full sweep and overwrites the sector value set in the inspector.
		if (_isClosed) {
			sector = 360f;
		}
		// A partial arc divides by precision-1 so its last sample reaches the arc's end. A full
		// circle instead gets one extra slot that repeats the first point; precision 32 with
		// sector 360 gives 33 points.
		int last = (sector != 360f)? 1 : 0;
		Vector2[] newPoints = new Vector2[precision + ((last == 0)? 1 : 0)];
		for (int i = 0; i < precision;i++) {
			// The sweep term equals the sector in radians: 2π − π(360−sector)/180.
			float _i = Utils.AngleToRadians(angle) + (i / (float)(precision - last)) * (Mathf.PI * 2 - Mathf.PI * (360 - sector)/ 180f);
			float x = radius * Mathf.Cos(_i);
			float y = radius * Mathf.Sin(_i);
			newPoints[i].Set(x,y);
		}
		if (last == 0) {
			newPoints[precision] = newPoints[0].Clone();
		}
		return newPoints;
	}
}
