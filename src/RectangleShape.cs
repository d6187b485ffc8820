/*
 * Describes an axis-aligned rectangle from the local origin to (width, height) as five points, the
 * last repeating the first. The points are cached in _points. Changes to width or height take
 * effect only when UpdateShape rebuilds the points and broadcasts OnShapeChanged.
 */
using UnityEngine;

[AddComponentMenu("Blots/RectangleShape")]
[ExecuteInEditMode]
public class RectangleShape : Shape {

	[SerializeField, HideInInspector] private Vector2[] _points;
	public override Vector2[] points { 
		get {
			if (_points == null) {
				_points = new []{ Vector2.zero, Vector2.right*width, Vector2.right*width + Vector2.up*height, Vector2.up*height, Vector2.zero };
			}
			return _points;
		} 
	}
	public override bool isClosed { get { return true; } }

	public float width = 1f;
	public float height  = 1f;
	
	public override void UpdateShape () 
	{ 
		_points = new []{ Vector2.zero, Vector2.right*width, Vector2.right*width + Vector2.up*height, Vector2.up*height, Vector2.zero };
		BroadcastMessage("OnShapeChanged", this, SendMessageOptions.DontRequireReceiver); 
	}
}
