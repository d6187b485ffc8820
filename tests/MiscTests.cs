/*
 * Covers smaller components: the first-frame background capture and its reuse per level, the demo
 * expiry switch, a visibility-driven enabler, and the debug FPS counter and sprite diagnostics.
 * MakeUI and CaptureScene build the camera and layout these checks depend on. CaptureScene is
 * registered as the builder of both tutorial scenes, so each load rebuilds it.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class MiscTests : World
{
	static UIManager MakeUI()
	{
		GameObject cam = MakeCamera().gameObject;
		// The FPS counter starts disabled; the diagnostics test expects it enabled after a second
		// of running.
		cam.AddComponent<FPSCounter>().enabled = false;
		return cam.AddComponent<UIManager>();
	}

	static void CaptureScene()
	{
		MakeUI().gameObject.AddComponent<RenderTextureCapture>();
		Make("FinalBackground");
		// A sprite whose renderer is expected to take sorting layer 3 and order 7.
		SetRendererLayer layer = Make("Deco").AddComponent<SetRendererLayer>();
		layer.gameObject.AddComponent<SpriteRenderer>();
		layer.LayerIndex = 3;
		layer.LayerOrder = 7;
	}

	[Fact]
	public void CaptureRendersTheFirstFrameOntoABackgroundQuadKeptForThatLevel()
	{
		Host.AddScene("tutorial-1", CaptureScene);
		Host.AddScene("tutorial-2", CaptureScene);
		Application.LoadLevel("tutorial-1");
		Host.Step();
		// The first load of a level captures a frame onto a quad named after the level, scaled to
		// the UI's full width and height.
		GameObject quad = GameObject.Find("QuadBackground tutorial-1");
		UIManager ui = Object.FindObjectOfType<UIManager>();
		Assert.True(quad.renderer.enabled);
		Assert.NotNull(quad.renderer.material.mainTexture);
		Assert.Equal(ui.upperRight.x - ui.lowerLeft.x, quad.transform.localScale.x, 3);
		Assert.Equal(ui.upperRight.y - ui.lowerLeft.y, quad.transform.localScale.y, 3);
		Assert.Equal(-10f, Camera.main.transform.position.z);
		// FinalBackground is removed once captured, and the quad takes sorting layer 2, order 1.
		Assert.True(GameObject.Find("FinalBackground") == null);
		Assert.Equal(2, quad.renderer.sortingLayerID);
		Assert.Equal(1, quad.renderer.sortingOrder);
		Renderer deco = GameObject.Find("Deco").renderer;
		Assert.Equal(3, deco.sortingLayerID);
		Assert.Equal(7, deco.sortingOrder);

		// Reloading the same level keeps the quad, the capture component found is disabled, and
		// the rebuilt FinalBackground stays.
		Application.LoadLevel("tutorial-1");
		Host.Step();
		Assert.True(quad);
		Assert.False(Object.FindObjectOfType<RenderTextureCapture>().enabled);
		Assert.True(GameObject.Find("FinalBackground"));

		// Loading another level leaves the old quad destroyed, as Unity's bool check shows, and
		// makes the new level's own quad.
		Application.LoadLevel("tutorial-2");
		Host.Step();
		Assert.False(quad);
		Assert.True(GameObject.Find("QuadBackground tutorial-2"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ExpiredDemoHidesItsObjectsAndShowsTheOthers()
	{
		GameObject play = null, expired = null;
		Host.Build(() =>
		{
			play = Make("Play");
			expired = Make("Expired");
			expired.SetActive(false);
			DemoBomb bomb = Make("DemoBomb").AddComponent<DemoBomb>();
			// Play starts active and Expired inactive; one step with DemoBomb is expected to swap
			// them.
			bomb.hideObjects = new[] { play };
			bomb.ShowObjects = new[] { expired };
		});
		Host.Step();
		Assert.False(play.activeSelf);
		Assert.True(expired.activeSelf);
	}

	[Fact]
	public void SpriteDisablerFollowsTheRenderersVisibility()
	{
		SpriteDisabler disabler = null;
		GameObject target = null;
		Behaviour rotator = null;
		Host.Build(() =>
		{
			MakeCamera();
			// Positions x = 20 and x = 4 are expected out of view and x = 3 in view; the null
			// entries in both arrays must not cause errors.
			disabler = Make("Saw", new Vector3(20, 0, 0)).AddComponent<SpriteDisabler>();
			disabler.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite();
			target = Make("Teeth");
			rotator = disabler.gameObject.AddComponent<SimpleRotator>();
			disabler.targets = new[] { target, null };
			disabler.components = new[] { rotator, null };
			disabler.InitiallyVisible = false;
		});
		Host.Step();
		Assert.False(target.activeSelf || rotator.enabled);
		disabler.transform.position = new Vector3(3, 0, 0);
		Host.Step();
		Assert.True(target.activeSelf && rotator.enabled);
		disabler.transform.position = new Vector3(4, 0, 0);
		Host.Step();
		Assert.False(target.activeSelf || rotator.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DebugBuildsCountFpsAndDiagnosticsBoxEverySprite()
	{
		SpriteDiagnostics diagnostics = null;
		Host.Build(() =>
		{
			MakeUI();
			diagnostics = Make("Diagnostics").AddComponent<SpriteDiagnostics>();
			Make("Blot").AddComponent<SpriteRenderer>().sprite = new Sprite();
			Make("Blank").AddComponent<SpriteRenderer>();
		});
		Host.Run(1f);
		FPSCounter fps = Object.FindObjectOfType<FPSCounter>();
		Assert.True(fps.enabled);
		Assert.InRange(fps.fps, 59f, 61f);
		// Reads the private sprites field: both sprite renderers count, including the one without
		// a sprite.
		Assert.Equal(2, GetField<SpriteRenderer[]>(diagnostics, "sprites").Length);
		// Reads the private static box texture by reflection; its colour is expected to lie 0.375
		// of the way from good to bad, compared as printed strings.
		Texture2D box = (Texture2D)typeof(SpriteDiagnostics).GetField("_staticRectTexture", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Assert.Equal(Color.Lerp(diagnostics.good, diagnostics.bad, 0.375f).ToString(), box.GetPixel(0, 0).ToString());
		Assert.Empty(Host.Errors);
	}
}
