/*
 * Builds a scene of animator components with known curves and speeds, steps it thirty times, then
 * checks where each animator has left its object. During the steps the first test also records the
 * largest and smallest values of the pulsing objects, because their final value depends on where
 * in a cycle the last step lands. The second test destroys the only blot of a one-blot level and
 * follows the camera zoom, the menu background and the slider stop. Both tests end by requiring
 * that the host logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimatorTests : World
{
	/// <summary>
	/// A curve from (0, from) to (1, to), whose midpoint is the average of its ends: Line(0, 90)
	/// gives 45, the angle the curved rotator is expected to reach below.
	/// </summary>
	static AnimationCurve Line(float from, float to) { return AnimationCurve.Linear(0, from, 1, to); }

	/// <summary>
	/// Makes a named object at the origin, under parent when one is given, and adds T to it. The
	/// parent check uses Unity's object truth test, so a null or destroyed parent leaves the object
	/// at the root.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Make(name, Vector3.zero, parent ? parent.transform : null).AddComponent<T>();
	}

	/// <summary>
	/// Passes when actual lies within tolerance of expected on either side; the default of 1.5
	/// suits angles in degrees.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 1.5f)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	[Fact]
	public void AnimatorsTurnMoveScaleAndFadeTheirObjects()
	{
		SimpleRotator rotator = null; SimpleRotatorCurved curved = null; SimplePhysicalRotator physical = null;
		StupidRotator stupid = null; ClockRotator clock = null; CogRotator cog = null; SimpleMover mover = null;
		SimpleOffsetter offsetter = null; SimpleScaler scaler = null; ShapeOffsetAnimator shape = null;
		ManualAnimator manual = null; HeartbeatPulse heart = null; RingWavePulse ring = null; PulseCircle circle = null;
		Fader fader = null; ParticleMark mark = null; DependencyLinker linker = null; CuteBox box = null;
		Sprite frame = new Sprite();
		// Fixes the random sequence so that any random choice in the animators repeats from run to
		// run.
		Random.seed = 3;
		Load("Animators", () =>
		{
			rotator = Add<SimpleRotator>("Rotator");
			curved = Add<SimpleRotatorCurved>("Curved");
			curved.curve = Line(0, 90);
			physical = Add<SimplePhysicalRotator>("Physical");
			stupid = Add<StupidRotator>("Stupid");
			stupid.speed = 10;
			stupid.delayFrom = stupid.delayTo = 0.05f;
			clock = Add<ClockRotator>("Clock");
			clock.hour = Make("Hour", Vector3.zero, clock.transform);
			clock.min = Make("Min", Vector3.zero, clock.transform);
			clock.timeMapping = Line(0, 1);
			clock.RandomizeSpeed = clock.RandomizeTime = false;
			cog = Add<CogRotator>("Cog");
			// The cog follows the rotator: with Rate 2 and Offset 10, a rotator angle of 25 gives
			// 2 × 25 + 10 = 60, the value checked below.
			cog.LinkedCog = rotator.gameObject;
			cog.Rate = 2;
			cog.Offset = 10;
			// The mover's parent sits at z = 5, yet the check below expects the mover at world z
			// 0.
			mover = Add<SimpleMover>("Mover", Make("Track", new Vector3(0, 0, 5)));
			mover.curveX = Line(0, 2);
			offsetter = Add<SimpleOffsetter>("Offsetter");
			offsetter.curve = Line(0, 4);
			scaler = Add<SimpleScaler>("Scaler");
			scaler.curveX = Line(1, 3);
			scaler.Uniform = true;
			BlotsLineRenderer line = Add<BlotsLineRenderer>("Line");
			// A two-point line gives the shape offset animator a mesh whose UVs it can shift.
			line.points = new[] { new Vector2(0, 0), new Vector2(2, 0) };
			shape = line.gameObject.AddComponent<ShapeOffsetAnimator>();
			manual = Add<SpriteRenderer>("Manual").gameObject.AddComponent<ManualAnimator>();
			manual.spritesList = new[] { frame };
			heart = Add<HeartbeatPulse>("Heart");
			heart.maxScale = 2;
			heart.period = 0.1f;
			heart.speed = 4;
			ring = Add<SpriteRenderer>("Ring").gameObject.AddComponent<RingWavePulse>();
			ring.scaleCurve = Line(1, 3);
			ring.alphaCurve = Line(1, 0);
			ring.period = 0.1f;
			ring.speed = 4;
			circle = Add<SpriteRenderer>("Circle").gameObject.AddComponent<PulseCircle>();
			circle.speed = 1;
			circle.min_scale = 0.5f;
			circle.max_scale = 1.5f;
			fader = Add<TextMesh>("Label").gameObject.AddComponent<Fader>();
			fader.delay = 0.1f;
			fader.speed = 4;
			mark = Add<ParticleMark>("Mark");
			linker = Add<DependencyLinker>("Linker");
			linker.master = rotator.gameObject;
			// Maps 0..360 degrees of the master to 0..36, so the rotator's 25 degrees put the
			// linker near x = 2.5.
			linker.CurveA = AnimationCurve.Linear(0, 0, 360, 36);
			box = Add<CuteBox>("Face", Make("Box"));
			box.boxx = 1;
		});
		// The pulses oscillate, so their extremes over the run are kept instead of their last
		// values; ringAlphaMin starts at 1, the largest alpha.
		float heartMax = 0, ringMax = 0, ringAlphaMin = 1;
		bool turned = false;
		for (int i = 0; i < 30; i++)
		{
			Host.Step();
			heartMax = Mathf.Max(heartMax, heart.transform.localScale.x);
			ringMax = Mathf.Max(ringMax, ring.transform.localScale.x);
			ringAlphaMin = Mathf.Min(ringAlphaMin, ring.GetComponent<SpriteRenderer>().color.a);
			// Records whether the stupid rotator turned at any step, not only at the last one.
			turned |= stupid.transform.eulerAngles.z != 0;
		}

		Near(25, rotator.transform.eulerAngles.z);
		Near(45, curved.transform.eulerAngles.z);
		Near(25, physical.transform.eulerAngles.z);
		Assert.True(turned);
		Near(54, clock.hour.transform.localEulerAngles.z);
		Near(216, clock.min.transform.localEulerAngles.z, 4);
		Near(60, cog.transform.eulerAngles.z, 3);
		// These are the curve midpoints: the mover's 0→2 curve gives 1, the offsetter's 0→4 gives
		// 2 and the scaler's 1→3 gives 2.
		Near(1, mover.transform.localPosition.x, 0.05f);
		Assert.Equal(0f, mover.transform.position.z);
		Near(2, offsetter.transform.localPosition.y, 0.05f);
		Near(2, scaler.transform.localScale.y, 0.05f);
		Near(0.5f, shape.GetComponent<BlotsLineRenderer>().vOffset, 0.05f);
		Assert.Contains(shape.GetComponent<MeshFilter>().mesh.uv, uv => uv.x >= 0.45f);
		Assert.Same(frame, manual.GetComponent<SpriteRenderer>().sprite);
		Assert.InRange(manual.renderer.material.GetFloat("_Phase"), 0.01f, 0.99f);
		Assert.InRange(heartMax, 1.5f, 2f);
		Assert.True(ringMax > 1.5f && ringAlphaMin < 0.5f);
		Near(1, circle.transform.localScale.x, 0.05f);
		Near(0.5f, circle.GetComponent<SpriteRenderer>().color.a, 0.05f);
		Near(0.8f, fader.GetComponent<TextMesh>().color.a, 0.01f);
		Assert.False(fader.enabled);
		Near(50, mark.transform.eulerAngles.z);
		Near(2.5f, linker.transform.position.x, 0.2f);
		// Each DoStep message moves the box's parent one unit in x; on the eleventh it is expected
		// back at 0.
		for (int i = 1; i <= 11; i++)
		{
			box.SendMessage("DoStep");
			Assert.Equal(i == 11 ? 0 : i, box.transform.parent.position.x);
		}
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PerfectAnimatorZoomsAndSlideStoperStopsOnceTheBlotsAreGone()
	{
		GameController game = null;
		SlideStoper stoper = null;
		Load("tutorial-1", () =>
		{
			// One blot, one required and one for perfect, so that single blot is all the level
			// has.
			game = BuildLevel(1, 1, 1);
			stoper = Add<SlideStoper>("Slider");
			// The motor starts on so the test can see SlideStoper turn it off.
			stoper.gameObject.AddComponent<SliderJoint2D>().useMotor = true;
			Rigidbody2D body = stoper.gameObject.AddComponent<Rigidbody2D>();
			body.gravityScale = 0;
			body.velocity = new Vector2(1, 0);
		});
		Host.Run(0.2f);
		Assert.True(stoper.GetComponent<SliderJoint2D>().useMotor);
		// smallest records the least camera size over the run and so proves the zoom happened,
		// since the size is back at its start by the end.
		float size = Camera.main.orthographicSize, smallest = size;
		GameObject perfect = (GameObject)Object.Instantiate(Resources.Load("PerfectAnimator"));
		// Single() throws unless exactly one blot exists, so this also confirms the level size.
		Object.Destroy(game.blots.Single().gameObject);
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			smallest = Mathf.Min(smallest, Camera.main.orthographicSize);
		}
		Assert.True(Object.FindObjectOfType<InGameMenu>().background.activeSelf);
		Assert.True(perfect.transform.Find("Particles").gameObject.activeSelf);
		// The zoom must dip by more than 0.4 and then end exactly at the starting size.
		Assert.True(smallest < size - 0.4f);
		Assert.Equal(size, Camera.main.orthographicSize);
		Assert.Equal(1f, perfect.GetComponent<SpriteRenderer>().color.a);
		Assert.False(stoper.GetComponent<SliderJoint2D>().useMotor);
		Assert.Equal(Vector2.zero, stoper.rigidbody2D.velocity);
		Assert.Empty(Host.Errors);
	}
}
