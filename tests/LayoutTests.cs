/*
 * Builds a camera with UIManager and several layout components on a device that reports no DPI,
 * then checks the fitted camera size, the screen corners, the edge collider around them and where
 * each aligned object ends up. It then tilts the device through Host.Acceleration and checks the
 * shift of the parallax layer. Vectors are compared with the Near comparer, which allows an error
 * of 1e-3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LayoutTests : World
{
	[Fact]
	public void UIManagerFitsTheCameraAndLaysOutTheFlexibleElements()
	{
		Camera cam = null;
		AlignerScript corner = null;
		GameObject[] grid = null;
		HorizontalLine line = null;
		Transform layer = null;
		Screen.dpi = 0f; // a device that doesn't tell its DPI
		Load("level", () =>
		{
			cam = MakeCamera();
			cam.gameObject.AddComponent<FPSCounter>().enabled = false;
			cam.gameObject.AddComponent<UIManager>();
			corner = Make("Corner", new Vector3(0, 0, 3)).AddComponent<AlignerScript>();
			corner.aligmentType = AlignerScript.AligmentType.AlignToUpperRight;
			corner.hasScale = true;
			corner.physicalWidth = 20f;
			corner.physicalHeight = 8f;
			GridAligner aligner = Make("Grid").AddComponent<GridAligner>();
			aligner.rowCount = aligner.columeCount = 2;
			aligner.leftPadding = 2f;
			aligner.rightPadding = 0.5f;
			aligner.alignObjects = grid = new[] { Make("A"), Make("B"), Make("C") };
			line = Make("Line", new Vector3(1, 2, 0)).AddComponent<HorizontalLine>();
			layer = Make("Layer", new Vector3(0, 0, 5), Make("FinalBackground").transform).transform;
		});
		UIManager ui = cam.GetComponent<UIManager>();
		// Expected corners: the upper pair from the camera's half height 10.2316 and half width
		// 5.7553, the lower pair their mirror through the origin.
		Vector2 ul = new Vector2(-5.7553f, 10.2316f), ur = new Vector2(5.7553f, 10.2316f), ll = -ur, lr = -ul;

		Assert.Equal(10.2316f, cam.orthographicSize, 3);
		Assert.Equal(new[] { ul, ur, ll, lr }, new[] { ui.upperLeft, ui.upperRight, ui.lowerLeft, ui.lowerRight }, new Near());
		// With the screen reporting 0, UIManager is expected to use 213.9375 as its DPI.
		Assert.Equal(213.9375f, ui.DPI, 2);
		GameObject limit = GameObject.Find("LimitingCollider");
		// Five points close the loop: it starts and ends at the upper right.
		Assert.Equal(new[] { ur, ul, ll, lr, ur }, limit.GetComponent<EdgeCollider2D>().points, new Near());
		Assert.Equal(LayerMask.NameToLayer("UniversalCollider"), limit.layer);
		// The upper-right aligner moves the object to that corner's x and y but keeps its own z of
		// 3.
		Assert.Equal(new Vector3(ur.x, ur.y, 3), corner.transform.position, new Near());
		// 1 x 1 units toward 20 x 8 mm: the x scale follows the width, the y scale the height.
		Assert.Equal(new Vector3(2.016f, 1.046f, 1), corner.transform.localScale, new Near());
		Vector2 left = new Vector2(ul.x + 2, ul.y), right = new Vector2(ur.x - 0.5f, ul.y);
		// Three objects in a 2 × 2 grid: A at top left, moved in by the left padding of 2; B at
		// top right, moved in by the right padding of 0.5; C in the left column on the bottom
		// edge.
		Assert.Equal(new[] { left, right, new Vector2(left.x, ll.y) }, grid.Select(g => (Vector2)g.transform.position), new Near());
		Assert.Equal(new[] { new Vector2(ul.x, 0), new Vector2(ur.x - 2, 0) }, line.points, new Near());
		// The layer is moved out of FinalBackground into a parent that carries ParallaxTesto.
		Assert.Equal(0, GameObject.Find("FinalBackground").transform.childCount);
		Assert.True(layer.parent.GetComponent<ParallaxTesto>() != null);

		Host.Acceleration = new Vector3(0.4f, -0.2f, 0);
		Host.Run(0.6f);
		// After 0.6 s at tilt (0.4, -0.2) the layer is expected at (0.2, 0.1) with its z of 5
		// kept: half the x tilt, and half the y tilt with its sign flipped.
		Assert.Equal(new Vector3(0.2f, 0.1f, 5), layer.position, new Near());
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Treats vectors as equal when their distance is under 1e-3; GetHashCode returns 0 for every
	/// value, so hashing never separates values and Equals alone decides.
	/// </summary>
	class Near : System.Collections.Generic.IEqualityComparer<Vector2>, System.Collections.Generic.IEqualityComparer<Vector3>
	{
		public bool Equals(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-3f; }
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-3f; }
		public int GetHashCode(Vector2 v) { return 0; }
		public int GetHashCode(Vector3 v) { return 0; }
	}
}
