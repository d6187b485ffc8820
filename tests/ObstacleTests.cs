using UnityEngine;
using Xunit;

public class ObstacleTests : World
{
	// A line obstacle as the editor leaves it: its parts made at the origin, then the object moved.
	internal static GameObject Line<T>(Vector3 at, params Vector2[] points) where T : Component
	{
		GameObject go = Make(typeof(T).Name);
		go.AddComponent<PolyLineShape>()._points = points;
		go.AddComponent<T>();
		go.SendMessage("InitWithDefaults");
		go.GetComponent<PolyLineShape>().UpdateShape();
		go.transform.position = at;
		return go;
	}

	static GameObject WithSprites(GameObject go, params string[] children)
	{
		foreach (string child in children)
			Make(child, go.transform.position, go.transform).AddComponent<SpriteRenderer>();
		return go;
	}

	// A green blot led up through a red|green TwoSide at y = -4 and a red ValveSide at y = -3.
	[Fact]
	public void TwoSideRecoloursACrossingBlotAndTheValveLetsItThrough()
	{
		GameController game = null;
		Load("tutorial-1", () =>
		{
			game = BuildLevel(1, 1, 1);
			Line<TwoSide>(new Vector3(0, -4, 0), new Vector2(-3, 0), new Vector2(3, 0));
			Line<ValveSide>(new Vector3(0, -3, 0), new Vector2(-3, 0), new Vector2(3, 0));
		});
		Host.Run(0.2f);
		BlotLogic blot = game.blots[0];
		Touch(TouchPhase.Began, new Vector2(0, -1.5f));
		// One fixed step a frame; a blot moves less than 0.1 a step, so a bigger jump is the obstacle's.
		System.Func<float, float> stepPast = y =>
		{
			for (int i = 0; i < 300 && blot.transform.position.y < y; i++)
				Host.Step(0.02f);
			Host.Step(0.02f);
			return blot.transform.position.y;
		};

		Assert.True(stepPast(-4.1f) > -3.9f);
		Assert.Equal(LogicColor.Red, blot.color);
		Assert.True(stepPast(-2.85f) > -2.65f);
		Assert.Equal(LogicColor.Red, blot.color);
		Assert.True(blot.state.isAlive());
		Assert.Empty(Host.Errors);
	}

	// A coloured gravity point with a green blot and a red blot 2.5 away.
	[Theory]
	[InlineData(LogicColor.Green, false)]
	[InlineData(LogicColor.Black, true)]
	public void AColouredGravityPointPullsOnlyItsColourAndBlackPullsAll(LogicColor color, bool pullsRed)
	{
		GameController game = null;
		Load("tutorial-1", () =>
		{
			game = BuildLevel(1, 1, 1);
			Make("RedSpawner", new Vector3(2.5f, -2.5f, 0)).AddComponent<BlotSpawner>().blotsColor = LogicColor.Red;
			WithSprites(Make("Point", new Vector3(0, -2.5f, 0)), "Dot", "Circle1", "Circle2").AddComponent<ColoredGravityPoint>().color = color;
		});
		Host.Run(2f);
		// Within the near radius of 2 a pulled blot is held, and within 1 it dances about the point.
		float fastest = 0;
		for (int i = 0; i < 120; i++)
		{
			Host.Step();
			foreach (BlotLogic blot in game.blots)
				if (blot.color == LogicColor.Green)
					fastest = Mathf.Max(fastest, blot.rigidbody2D.velocity.magnitude);
		}
		Assert.True(fastest > 2f, "fastest " + fastest);

		foreach (BlotLogic blot in game.blots)
		{
			float distance = Vector2.Distance(blot.transform.position, new Vector2(0, -2.5f));
			Assert.True(blot.color == LogicColor.Green || pullsRed ? distance < 2f : distance > 2f, blot.name + " " + distance);
		}
		Assert.Equal(4, game.blots.Count);
	}

	// Three green blots held on a Multiplier, then led to a blue Recolorer; a red blot waits far away.
	[Fact]
	public void AMultiplierSplitsTheNearBlotsOnceAndARecolorerRecoloursAll()
	{
		GameController game = null;
		Load("tutorial-1", () =>
		{
			game = BuildLevel(3, 1, 1);
			Make("RedSpawner", new Vector3(5, 5, 0)).AddComponent<BlotSpawner>().blotsCount = 1;
			Make("Multiplier", new Vector3(0, -3.5f, 0)).AddComponent<Multiplier>();
			GameObject go = WithSprites(Make("Recolorer", new Vector3(0, 0, 0)), "splash", "indicator", "bg");
			go.AddComponent<AudioSource>();
			Recolorer recolorer = go.AddComponent<Recolorer>();
			recolorer.splash = go.transform.FindChild("splash").gameObject;
			recolorer.indicator = go.transform.FindChild("indicator").gameObject;
			recolorer.bg = go.transform.FindChild("bg").gameObject;
			recolorer.period = 0.5f;
			recolorer.color = LogicColor.Blue;
		});
		Host.Run(0.2f);
		Touch(TouchPhase.Began, new Vector2(0, -3.5f));
		Host.Run(3f);
		int count = game.blots.Count;
		Assert.InRange(count, 5, 7);
		Assert.All(game.blots, b => Assert.NotEqual(LogicColor.Blue, b.color));

		Touch(TouchPhase.Moved, new Vector2(0, 0));
		Host.Run(3f);

		Assert.Equal(count, game.blots.Count);
		Assert.All(game.blots, b => Assert.Equal(LogicColor.Blue, b.color));
		Assert.Empty(Host.Errors);
	}

	// A green blot split by a Multiplier at y = -4.5, then led up through a red|green TwoSide at y = -3.5.
	[Fact]
	public void BlotsCopiedByAMultiplierAreRecolouredByATwoSide()
	{
		GameController game = null;
		Load("tutorial-1", () =>
		{
			game = BuildLevel(1, 1, 1);
			Make("Multiplier", new Vector3(0, -4.5f, 0)).AddComponent<Multiplier>();
			Line<TwoSide>(new Vector3(0, -3.5f, 0), new Vector2(-3, 0), new Vector2(3, 0));
		});
		Host.Run(0.2f);
		Touch(TouchPhase.Began, new Vector2(0, -1.5f));
		Host.Run(3f);

		Assert.Equal(2, game.blots.Count);
		Assert.All(game.blots, b => Assert.Equal(LogicColor.Red, b.color));
		Assert.All(game.blots, b => Assert.True(b.transform.position.y > -3.4f));
		Assert.Empty(Host.Errors);
	}

	// A switch area (ColorSwitch + ComponentSwitch) that a target enters and leaves; a ColorChanger of period 1.
	[Fact]
	public void SwitchesChangeTheirLinesColoursAndComponents()
	{
		GameObject target = null, switchLine = null, changerLine = null;
		SimpleRotator toEnable = null, toDisable = null;
		Load("level", () =>
		{
			target = Make("Target", new Vector3(3, 3, 0));
			GameObject area = Make("Switch");
			area.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			ColorSwitch colors = area.AddComponent<ColorSwitch>();
			(colors.A, colors.B, colors.Target) = (LogicColor.Blue, LogicColor.Yellow, target);
			ComponentSwitch components = area.AddComponent<ComponentSwitch>();
			toEnable = Make("Cog").AddComponent<SimpleRotator>();
			toEnable.enabled = false;
			toDisable = Make("Cog2").AddComponent<SimpleRotator>();
			(components.ToEnable, components.ToDisable, components.Target) = (new MonoBehaviour[] { toEnable }, new MonoBehaviour[] { toDisable }, target);
			switchLine = Make("Line", Vector3.zero, area.transform);
			switchLine.AddComponent<OneSide>();
			ColorChanger changer = Make("Changer", new Vector3(5, 0, 0)).AddComponent<ColorChanger>();
			(changer.Period, changer.A, changer.B) = (1, LogicColor.Cyan, LogicColor.Magenta);
			changerLine = Make("Line", Vector3.zero, changer.transform);
			changerLine.AddComponent<OneSide>();
		});
		System.Action<GameObject, LogicColor> colored = (line, color) =>
		{
			Assert.Equal(color, line.GetComponent<OneSide>().logicColor);
			Assert.Equal(LayerMask.NameToLayer(color.ToString()), line.layer);
			Assert.Equal(color.ColorToShapeColor(), line.GetComponent<BlotsLineRenderer>().vertexColors[0]);
		};

		Host.Run(0.2f);
		colored(switchLine, LogicColor.Yellow);
		colored(changerLine, LogicColor.Cyan);
		Assert.False(toEnable.enabled);

		target.transform.position = new Vector3(0.5f, 0.5f, 0);
		Host.Run(0.8f);
		colored(switchLine, LogicColor.Blue);
		colored(changerLine, LogicColor.Magenta);
		Assert.True(toEnable.enabled && !toDisable.enabled);

		target.transform.position = new Vector3(3, 3, 0);
		Host.Run(0.1f);
		colored(switchLine, LogicColor.Yellow);
		Assert.True(!toEnable.enabled && toDisable.enabled);
		Assert.Empty(Host.Errors);
	}
}
