/*
 * Builds a free-form polyline from the editable _points. When closed with more than two points, a
 * copy of the first point is appended. The result is cached in the non-serialized pointsCache,
 * which is rebuilt on first access after loading or by UpdateShape.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PolyLineShape : Shape {

	public Vector2[] _points = {Vector2.right, -Vector2.right};

	[System.NonSerialized] public Vector2[] pointsCache; 

	public override Vector2[] points { 
		get {
			if (pointsCache == null) {
				pointsCache = CalculatePoints(); 
			}
			return pointsCache;
		} 
	}

	public bool _isClosed = false;
	public override bool isClosed { get { return _isClosed; } }

	public override void UpdateShape () 
	{
		pointsCache = CalculatePoints();
		BroadcastMessage("OnShapeChanged", this, SendMessageOptions.DontRequireReceiver);
	}

	public Vector2[] CalculatePoints()
	{
		if (isClosed && _points.Length > 2) {
			var newArray = new Vector2[_points.Length + 1];
			_points.CopyTo(newArray, 0);
			newArray[newArray.Length - 1] = newArray[0];
			return newArray;
		} else {
			// Open or short lines return the _points array itself, so later writes to the cache
			// also change the serialized data.
			return _points;
		}
	}
}
