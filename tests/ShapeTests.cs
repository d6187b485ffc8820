/*
 * Checks the geometry built by shapes and their sides: the points each Shape yields, the edge
 * colliders offset to each side of the line, the meshes of BlotsLineRenderer, and the Utils
 * helpers GenerateTwoOffsets and MultiLerp. Near compares only x and y, within 0.001. Side repeats
 * the editor's add, InitWithDefaults and UpdateShape steps on a shape that is already live.
 */
using UnityEngine;
using Xunit;

public class ShapeTests : World
{
	static void Near(float x, float y, Vector3 actual)
	{
		Assert.True(Mathf.Abs(actual.x - x) < 1e-3f && Mathf.Abs(actual.y - y) < 1e-3f, "(" + x + ", " + y + ") != " + actual);
	}

	static Vector3[] Mesh(Component part)
	{
		return part.GetComponent<MeshFilter>().mesh.vertices;
	}

	// What the editor does to a live shape: add a side, InitWithDefaults, UpdateShape.
	static T Side<T>(Shape shape) where T : Component
	{
		T side = shape.gameObject.AddComponent<T>();
		shape.SendMessage("InitWithDefaults");
		shape.UpdateShape();
		return side;
	}

	[Fact]
	public void ShapesBuildTheirSidesMeshesAndCollidersAndFollowMovesAlongOne()
	{
		RectangleShape rect = null;
		CircleShape circle = null;
		PolyLineShape poly = null;
		BezierShape bezier = null;
		HorizontalLine hline = null;
		GameObject target = null;
		Load("level", () =>
		{
			rect = Make("Rect").AddComponent<RectangleShape>();
			(rect.width, rect.height) = (2, 1);
			circle = Make("Circle").AddComponent<CircleShape>();
			(circle.radius, circle.precision) = (2, 4);
			poly = Make("Poly").AddComponent<PolyLineShape>();
			bezier = Make("Bezier").AddComponent<BezierShape>();
			bezier.precision = 3;
			hline = Make("HLine", new Vector3(0, 3, 0)).AddComponent<HorizontalLine>();
			hline.gameObject.AddComponent<SpikeSide>().InitWithDefaults();
			PolyLineShape path = Make("Path", new Vector3(0, -3, 0)).AddComponent<PolyLineShape>();
			path._points = new[] { Vector2.zero, new Vector2(4, 0) };
			target = Make("Target");
			Follow follow = path.gameObject.AddComponent<Follow>();
			(follow.target, follow.speed) = (target, 0.5f);
			GameObject cam = MakeCamera().gameObject;
			cam.AddComponent<FPSCounter>();
			cam.AddComponent<UIManager>();
		});

		OneSide one = Side<OneSide>(rect);
		// A 2 by 1 rectangle gives a closed loop of five points from the origin.
		Assert.Equal(new[] { Vector2.zero, new Vector2(2, 0), new Vector2(2, 1), new Vector2(0, 1), Vector2.zero }, one.GetComponent<EdgeCollider2D>().points);
		// Twenty vertices, four per point of the five-point loop.
		Assert.Equal(20, Mesh(one).Length);
		// At the corner (0, 0) the mesh's first two vertices lie 0.1 inside and 0.1 outside along
		// both axes.
		Near(0.1f, 0.1f, Mesh(one)[0]);
		Near(-0.1f, -0.1f, Mesh(one)[1]);
		Assert.Equal(LayerMask.NameToLayer("Red"), one.gameObject.layer);

		DecoSide deco = Side<DecoSide>(circle);
		// With radius 2 and precision 4 there are five points: points[1] is at the top and
		// points[4] is back at (2, 0).
		Assert.Equal(5, circle.points.Length);
		Near(0, 2, circle.points[1]);
		Near(2, 0, circle.points[4]);
		// The four-sided circle has a right angle at (2, 0), where a 0.05 offset is mitred to 0.05
		// × √2 along the x axis.
		Near(2 - 0.05f * Mathf.Sqrt(2), 0, Mesh(deco)[0]);
		Assert.Equal(SettingsManager.Instance.DecoColor, deco.GetComponent<MeshFilter>().mesh.colors[0]);

		poly._points = new[] { new Vector2(-1, 0), new Vector2(1, 0) };
		TwoSide two = Side<TwoSide>(poly);
		// A TwoSide puts its colliders 0.1 above and below the line, and its meshes 0.14 away.
		Near(1, 0.1f, two.firstCollider.points[1]);
		Near(1, -0.1f, two.secondCollider.points[1]);
		Near(-1, 0.14f, Mesh(two.firstLineRenderer)[0]);
		Near(-1, -0.14f, Mesh(two.secondLineRenderer)[1]);
		Assert.Equal(LayerMask.NameToLayer("Green"), two.secondLayer.layer);

		ValveSide valve = Side<ValveSide>(bezier);
		// A bezier with precision 3 yields three points on the diagonal.
		Assert.Equal(new[] { new Vector2(-1, -1), Vector2.zero, new Vector2(1, 1) }, bezier.points);
		// An offset of 0.15 across the 45° line splits into d on each axis.
		float d = 0.15f / Mathf.Sqrt(2);
		Near(1 - d, 1 + d, valve.valveCollider.points[2]);
		Near(1 + d, 1 - d, valve.backCollider.points[2]);

		SpikeSide spike = hline.GetComponent<SpikeSide>();
		// orthographicSize × 720 / 1280 is the half-width at that aspect, and the HorizontalLine
		// ends 1 inside it.
		float edge = Camera.main.orthographicSize * 720 / 1280 - 1;
		Near(-edge, 0, hline.points[0]);
		Near(edge, -0.175f, spike.spikeCollider.points[1]);
		Near(edge, 0.12f, spike.backCollider.points[1]);
		Near(-edge, -0.06f + 0.1f, Mesh(spike.spikeLineRenderer)[0]);

		Host.Run(1f);
		// The target follows the 4-long path at y -3 and is at x 2 after one second at speed 0.5.
		Near(2, -3, target.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BlotsLineRendererRebuildsItsBuffersAsTheyGetDirty()
	{
		BlotsLineRenderer line = null;
		Host.Build(() => line = Make("Line").AddComponent<BlotsLineRenderer>());
		Mesh mesh = line.GetComponent<MeshFilter>().mesh;
		line.vertexColors = new[] { Color.white, Color.black };
		line.points = new[] { Vector2.zero, new Vector2(1, 0), new Vector2(2, 0) };
		line.ManualUpdate();
		// Three points give 12 vertices (four per point) and 12 indices (two quads of 6).
		Assert.Equal((12, 12), (mesh.vertexCount, mesh.triangles.Length));
		// Vertex 8 is the upper vertex at the last point, offset 0.1 from the line.
		Near(2, 0.1f, mesh.vertices[8]);
		// Two colours spread over three points, so the middle point gets the halfway colour.
		Assert.Equal(new[] { Color.white, Color.Lerp(Color.white, Color.black, 0.5f), Color.black }, new[] { mesh.colors[0], mesh.colors[4], mesh.colors[8] });
		// u runs along the line's length, reaching 2 at the end. Each UV division is 1/16 tall, so
		// division 3 below starts v at 3/16.
		Assert.Equal((0f, 2f, 1f / 16), (mesh.uv[0].y, mesh.uv[8].x, mesh.uv[9].y));

		line.manualUVSelectedDivision = 3;
		line.vertexColors = new[] { Color.black, Color.white };
		line.ManualUpdate();
		Assert.Equal((3f / 16, Color.black, Color.white), (mesh.uv[0].y, mesh.colors[0], mesh.colors[8]));
		Near(2, 0.1f, mesh.vertices[8]);

		line.points = new[] { Vector2.zero, new Vector2(0, 1), new Vector2(0, 2) };
		line.width = 0.2f;
		line.ManualUpdate();
		// A vertical line with width 0.2 puts vertex 8 at x -0.2.
		Near(-0.2f, 2, mesh.vertices[8]);
		Assert.Equal(12, mesh.triangles.Length);

		line.points = new[] { Vector2.zero, new Vector2(0, 1) };
		line.ManualUpdate();
		// Two points leave 8 vertices but only one quad of 6 indices, built from vertices 2 to 5.
		Assert.Equal((8, 6), (mesh.vertexCount, mesh.triangles.Length));
		Assert.Equal(new[] { 2, 4, 3, 5, 3, 4 }, mesh.triangles);

		// A single point is refused: the two points remain and one error is logged.
		line.points = new[] { Vector2.zero };
		Assert.Equal(2, line.points.Length);
		Assert.Single(Host.Errors);
	}

	[Fact]
	public void GenerateTwoOffsetsMitresCornersAndClosesLoops()
	{
		// The right-angled turn at (2, 0) with offset 0.5 gets mitred vertices at (1.5, 0.5) and
		// (2.5, -0.5), while the ends are offset straight across.
		Vector2[][] l = Utils.GenerateTwoOffsets(new[] { Vector2.zero, new Vector2(2, 0), new Vector2(2, 2) }, 0.5f, false);
		Near(0, 0.5f, l[0][0]);
		Near(1.5f, 0.5f, l[0][1]);
		Near(2.5f, -0.5f, l[1][1]);
		Near(1.5f, 2, l[0][2]);

		Vector2[][] square = Utils.GenerateTwoOffsets(new[] { Vector2.zero, new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), Vector2.zero }, 0.1f, true);
		// In a closed loop the first and last offsets coincide at the mitred (0.1, 0.1).
		Near(0.1f, 0.1f, square[0][0]);
		Near(0.1f, 0.1f, square[0][4]);
		Near(1.1f, 1.1f, square[1][2]);

		Vector2[][] hairpin = Utils.GenerateTwoOffsets(new[] { Vector2.zero, new Vector2(1, 0), Vector2.zero }, 0.1f, false);
		// At the hairpin's turn the offsets stay 0.1 to either side.
		Near(1, 0.1f, hairpin[0][1]);
		Near(1, -0.1f, hairpin[1][1]);
	}

	[Fact]
	public void MultiLerpSpreadsTheColoursEvenlyAndClamps()
	{
		Color[] rgb = { Color.red, Color.green, Color.blue };
		// t is clamped to between 0 and 1 and spread over two segments, so 0.25 lies halfway from
		// red to green. A single colour comes back unchanged.
		Assert.Equal(Color.red, Utils.MultiLerp(rgb, -1));
		Assert.Equal(new Color(0.5f, 0.5f, 0), Utils.MultiLerp(rgb, 0.25f));
		Assert.Equal(Color.green, Utils.MultiLerp(rgb, 0.5f));
		Assert.Equal(new Color(0, 0.5f, 0.5f), Utils.MultiLerp(rgb, 0.75f));
		Assert.Equal(Color.blue, Utils.MultiLerp(rgb, 2));
		Assert.Equal(Color.white, Utils.MultiLerp(new[] { Color.white }, 0.3f));
	}
}
