// The start: does Unity's host part on the engine stand-in (registers the scenes, builds the two it
// plays the way their scene files hold them, runs frames, feeds touches) and plays tutorial-1.
using System;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		// Touch and tap positions below go through Camera.main.WorldToScreenPoint, so they land in
		// the 720 by 1280 screen set here.
		Screen.SetResolution(720, 1280, true);
		// Only MainMenu and tutorial-1 get a builder; every other scene is registered with null.
		Host.AddScene("MainMenu", BuildMainMenu);
		Host.AddScene("CategorySelector", null);
		Host.AddScene("LevelSelector", null);
		// Every level of every category in the LevelManager prefab is registered under its scene
		// name, and tutorial-1 is built with 3 blots, 2 required and 3 for a perfect result. The
		// cast to Action gives the conditional a type, since a lambda and null have none of their
		// own.
		foreach (Category category in ((GameObject)Resources.Load("LevelManager")).GetComponent<LevelManager>().Categories)
			foreach (LevelInfo level in category.Levels)
				Host.AddScene(level.Scene, level.Scene == "tutorial-1" ? (Action)(() => BuildLevel(3, 2, 3)) : null);

		Application.LoadLevel(0);
		// Runs half a second of frames, so the menu's objects start before the tap.
		Host.Run(0.5f);
		// A Transform is a Component, so this calls Tap(Component), which taps the button's world
		// position.
		Tap(GameObject.Find("StartButton").transform);
		Console.WriteLine("After Start: " + Application.loadedLevelName);

		LevelManager.Instance.GoToLevel("categ_1", 0);
		Host.Run(0.5f);
		// Read only after the level has had half a second to load.
		GameController game = GameController.Instance;
		DragBlotsIn(game);
		Host.Run(1f);

		Console.WriteLine("Blots collected: " + game.blotCollected + " (required " + game.blotRequired + ", perfect " + game.blotPerfect + ")");
		Console.WriteLine("Game state: " + game.state);
		// PROGRESS holds Base64 of UTF-8 text, which is decoded here for printing.
		Console.WriteLine("Saved progress: " + Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("PROGRESS"))));
		Tap(GameObject.Find("Hole").transform);
		Console.WriteLine("After the last tap: " + Application.loadedLevelName);
	}

	public static void BuildMainMenu()
	{
		Make("SocialManager").AddComponent<SocialManager>();
		Make("EcomManager").AddComponent<EcomManager>();
		MakeCamera();
		StartButton start = MakeButton<StartButton>("StartButton", Vector3.zero);
		start.popper = Make("Popper", Vector3.zero, start.transform);
	}

	/// <summary>
	/// The position is set before the parent. Assigning Transform.parent keeps the world position,
	/// so position stays in world space under a parent.
	/// </summary>
	public static GameObject Make(string name, Vector3 position = default(Vector3), Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	public static Camera MakeCamera()
	{
		GameObject go = Make("Main Camera", new Vector3(0, 0, -10));
		// The MainCamera tag makes this Camera.main, which Touch and Tap convert through.
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		return cam;
	}

	// A button object with its collider and renderer, as the scenes hold them.
	public static T MakeButton<T>(string name, Vector3 position, Transform parent = null) where T : Component
	{
		GameObject go = Make(name, position, parent);
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		go.AddComponent<SpriteRenderer>();
		return go.AddComponent<T>();
	}

	// A level scene: camera with UIManager, GameController, a spawner of green blots below a green
	// hole, the in-game menu with its buttons, the menu button and /UI_Next/NextButton.
	public static GameController BuildLevel(int blots, int required, int perfect)
	{
		Camera cam = MakeCamera();
		// Added but disabled, so its Update and OnGUI do not run.
		cam.gameObject.AddComponent<FPSCounter>().enabled = false;
		cam.gameObject.AddComponent<UIManager>();
		GameObject controller = Make("GameController");
		controller.AddComponent<LevelSolution>();
		GameController game = controller.AddComponent<GameController>();
		game.blotRequired = required;
		game.blotPerfect = perfect;
		// The spawner at (0, -5) and the hole at (0, 5) are where DragBlotsIn starts and ends.
		BlotSpawner spawner = Make("BlotSpawner", new Vector3(0, -5, 0)).AddComponent<BlotSpawner>();
		spawner.blotsCount = blots;
		spawner.blotsColor = LogicColor.Green;
		GameObject hole = Make("Hole", new Vector3(0, 5, 0));
		foreach (string part in new[] { "vortrex_core", "vortrex_spiralo" })
			Make(part, hole.transform.position, hole.transform).AddComponent<SpriteRenderer>();
		Make("Particle System", hole.transform.position, hole.transform).AddComponent<ParticleSystem>();
		hole.AddComponent<HoleLogic>().color = LogicColor.Green;
		InGameMenu menu = Make("InGameMenu").AddComponent<InGameMenu>();
		menu.background = Make("Background", Vector3.zero, menu.transform);
		menu.buttons = Make("Buttons", Vector3.zero, menu.transform);
		SoundButton sound = MakeButton<SoundButton>("SoundButton", new Vector3(-3, 0, 0), menu.buttons.transform);
		MusicButton music = MakeButton<MusicButton>("MusicButton", new Vector3(-1, 0, 0), menu.buttons.transform);
		RestartButton restart = MakeButton<RestartButton>("RestartButton", new Vector3(3, 0, 0), menu.buttons.transform);
		sound.cross = Make("Cross", sound.transform.position, sound.transform);
		music.cross = Make("Cross", music.transform.position, music.transform);
		sound.cross.AddComponent<SpriteRenderer>();
		music.cross.AddComponent<SpriteRenderer>();
		sound.musicButton = music;
		// Each Pulse array holds one HeartbeatPulse, added disabled.
		restart.Pulse = new MonoBehaviour[] { restart.gameObject.AddComponent<HeartbeatPulse>() };
		restart.Pulse[0].enabled = false;
		menu.bt_sound = sound.gameObject;
		menu.bt_music = music.gameObject;
		menu.bt_back = MakeButton<BackButton>("BackButton", new Vector3(1, 0, 0), menu.buttons.transform).gameObject;
		menu.bt_hint = restart.gameObject;
		MenuButton menuButton = MakeButton<MenuButton>("MenuButton", new Vector3(-5, 9, 0));
		menuButton.Pulse = new MonoBehaviour[] { menuButton.gameObject.AddComponent<HeartbeatPulse>() };
		menuButton.Pulse[0].enabled = false;
		MakeButton<NextButton>("NextButton", new Vector3(5, 9, 0), Make("UI_Next").transform);
		return game;
	}

	// Drags the gravity point from the blots to the hole and holds it there until they are in.
	public static void DragBlotsIn(GameController game)
	{
		Vector2 from = new Vector2(0, -5), to = new Vector2(0, 5);
		Touch(TouchPhase.Began, from);
		// t steps by 0.002, so about 500 Moved frames carry the finger from the spawner to the
		// hole.
		for (float t = 0f; t <= 1f; t += 0.002f)
			Touch(TouchPhase.Moved, Vector2.Lerp(from, to, t));
		// Runs at most 1200 frames and stops once blotPerfect blots are collected. TouchDispatcher
		// forwards no Stationary touch, so these frames only keep the finger down while time runs.
		for (int i = 0; i < 1200 && game.blotCollected < game.blotPerfect; i++)
			Touch(TouchPhase.Stationary, to);
		Touch(TouchPhase.Ended, to);
	}

	public static void Touch(TouchPhase phase, Vector2 world, int finger = 0)
	{
		// Each call is one frame with this single touch.
		Host.SetTouches(new Touch(finger, Camera.main.WorldToScreenPoint(world), phase));
		Host.Step();
	}

	public static void Tap(Vector2 world)
	{
		Vector2 screen = Camera.main.WorldToScreenPoint(world);
		Host.SetTouches(new Touch(0, screen, TouchPhase.Began));
		Host.Step();
		Host.SetTouches(new Touch(0, screen, TouchPhase.Ended));
		Host.Step();
		// One more frame after the release, before the caller reads state such as
		// Application.loadedLevelName.
		Host.Step();
	}

	public static void Tap(Component button)
	{
		// The transform's Vector3 position converts to Vector2 by dropping z.
		Tap(button.transform.position);
	}

}
