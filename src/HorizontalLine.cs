/*
 * Horizontal open line that spans the screen, inset by leftPadding and rightPadding and kept at
 * the object's height, with x measured from the object's position. UpdateInEditor takes the screen
 * edges from the main camera's pixel rectangle, and OnUpdateUI takes them from UIManager's
 * corners. Both then broadcast OnShapeChanged to this object and its children.
 */
using System;
using UnityEngine;

public class HorizontalLine : Shape, IFlexibleUIElement {

	[NonSerialized]
	public Vector2[] _points;
	public float leftPadding = 1;
	public float rightPadding = 1;

	public void UpdateInEditor()
	{
		Camera cam = Camera.main;
		var leftDown = cam.ScreenToWorldPoint(new Vector3(cam.pixelRect.xMin, cam.pixelRect.yMin));
		var rightUp = cam.ScreenToWorldPoint(new Vector3(cam.pixelRect.xMax, cam.pixelRect.yMax));


		_points = new [] {new Vector2(leftDown.x + leftPadding - transform.position.x, 0), 
						new Vector2(rightUp.x - rightPadding - transform.position.x, 0)};
		UpdateShape();
	}

	public void OnUpdateUI()
	{
		UIManager _mg = Camera.main.GetComponent<UIManager>();
		Vector2 [] points = new []{new Vector2(_mg.upperLeft.x + leftPadding - transform.position.x, 0),
			new Vector2(_mg.upperRight.x - rightPadding - transform.position.x, 0)};
		_points = points;
		UpdateShape();
	}

	public override Vector2[] points
	{
		get { return _points; }
	}
	public override bool isClosed
	{
		get { return false; }
	}
	public override void UpdateShape()
	{
		BroadcastMessage("OnShapeChanged", this, SendMessageOptions.DontRequireReceiver);
	}
}
