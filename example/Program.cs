// The start: does Unity's host part on the engine stand-in (registers the scenes, builds the two it
// plays the way their scene files hold them, runs frames, feeds touches) and plays tutorial-1.
using System;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Screen.SetResolution(720, 1280, true);
		Host.AddScene("MainMenu", BuildMainMenu);
		Host.AddScene("CategorySelector", null);
		Host.AddScene("LevelSelector", null);
		foreach (Category category in ((GameObject)Resources.Load("LevelManager")).GetComponent<LevelManager>().Categories)
			foreach (LevelInfo level in category.Levels)
				Host.AddScene(level.Scene, level.Scene == "tutorial-1" ? (Action)BuildTutorial1 : null);

		Application.LoadLevel(0);
		Host.Run(0.5f);
		Tap(GameObject.Find("StartButton").transform.position);
		Console.WriteLine("After Start: " + Application.loadedLevelName);

		LevelManager.Instance.GoToLevel("categ_1", 0);
		Host.Run(0.5f);
		GameController game = GameController.Instance;
		Vector2 from = GameObject.Find("BlotSpawner").transform.position;
		Vector2 to = GameObject.Find("Hole").transform.position;
		Touch(TouchPhase.Began, from);
		for (float t = 0f; t <= 1f; t += 0.002f)
			Touch(TouchPhase.Moved, Vector2.Lerp(from, to, t));
		for (int i = 0; i < 1200 && game.blotCollected < game.blotPerfect; i++)
			Touch(TouchPhase.Stationary, to);
		Touch(TouchPhase.Ended, to);
		Host.Run(1f);

		Console.WriteLine("Blots collected: " + game.blotCollected + " (required " + game.blotRequired + ", perfect " + game.blotPerfect + ")");
		Console.WriteLine("Game state: " + game.state);
		Console.WriteLine("Saved progress: " + Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("PROGRESS"))));
		Tap(to);
		Console.WriteLine("After the last tap: " + Application.loadedLevelName);
	}

	static void Touch(TouchPhase phase, Vector2 world)
	{
		Host.SetTouches(new Touch(0, Camera.main.WorldToScreenPoint(world), phase));
		Host.Step();
	}

	static void Tap(Vector2 world)
	{
		Vector2 screen = Camera.main.WorldToScreenPoint(world);
		Host.SetTouches(new Touch(0, screen, TouchPhase.Began));
		Host.Step();
		Host.SetTouches(new Touch(0, screen, TouchPhase.Ended));
		Host.Step();
		Host.Step();
	}

	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	static void BuildMainMenu()
	{
		GameObject cam = Make("Main Camera", new Vector3(0, 0, -10));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographic = true;
		Make("SocialManager", Vector3.zero).AddComponent<SocialManager>();
		GameObject start = Make("StartButton", Vector3.zero);
		start.AddComponent<BoxCollider2D>().size = new Vector2(3, 2);
		start.AddComponent<SpriteRenderer>();
		start.AddComponent<StartButton>().popper = Make("Popper", Vector3.zero, start.transform);
	}

	static void BuildTutorial1()
	{
		GameObject cam = Make("Main Camera", new Vector3(0, 0, -10));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographic = true;
		cam.AddComponent<FPSCounter>().enabled = false;
		cam.AddComponent<UIManager>();

		GameObject controller = Make("GameController", Vector3.zero);
		controller.AddComponent<LevelSolution>();
		GameController game = controller.AddComponent<GameController>();
		game.blotRequired = 2;
		game.blotPerfect = 3;

		BlotSpawner spawner = Make("BlotSpawner", new Vector3(0, -5, 0)).AddComponent<BlotSpawner>();
		spawner.blotsCount = 3;
		spawner.blotsColor = LogicColor.Green;

		GameObject hole = Make("Hole", new Vector3(0, 5, 0));
		Make("vortrex_core", hole.transform.position, hole.transform).AddComponent<SpriteRenderer>();
		Make("vortrex_spiralo", hole.transform.position, hole.transform).AddComponent<SpriteRenderer>();
		Make("Particle System", hole.transform.position, hole.transform).AddComponent<ParticleSystem>();
		hole.AddComponent<HoleLogic>().color = LogicColor.Green;

		GameObject menu = Make("InGameMenu", Vector3.zero);
		InGameMenu inGameMenu = menu.AddComponent<InGameMenu>();
		inGameMenu.background = Make("Background", Vector3.zero, menu.transform);
		inGameMenu.buttons = Make("Buttons", Vector3.zero, menu.transform);
		inGameMenu.bt_sound = MenuItem<SoundButton>("SoundButton", new Vector3(-3, 0, 0), inGameMenu.buttons.transform);
		inGameMenu.bt_music = MenuItem<MusicButton>("MusicButton", new Vector3(-1, 0, 0), inGameMenu.buttons.transform);
		inGameMenu.bt_back = MenuItem<BackButton>("BackButton", new Vector3(1, 0, 0), inGameMenu.buttons.transform);
		inGameMenu.bt_hint = MenuItem<RestartButton>("RestartButton", new Vector3(3, 0, 0), inGameMenu.buttons.transform);
		inGameMenu.bt_sound.GetComponent<SoundButton>().cross = Make("Cross", new Vector3(-3, 0, 0), inGameMenu.bt_sound.transform);
		inGameMenu.bt_music.GetComponent<MusicButton>().cross = Make("Cross", new Vector3(-1, 0, 0), inGameMenu.bt_music.transform);
		inGameMenu.bt_sound.GetComponent<SoundButton>().cross.AddComponent<SpriteRenderer>();
		inGameMenu.bt_music.GetComponent<MusicButton>().cross.AddComponent<SpriteRenderer>();
		inGameMenu.bt_hint.GetComponent<RestartButton>().Pulse = new MonoBehaviour[0];

		MenuItem<MenuButton>("MenuButton", new Vector3(-5, 9, 0), null).GetComponent<MenuButton>().Pulse = new MonoBehaviour[0];
		MenuItem<NextButton>("NextButton", new Vector3(5, 9, 0), Make("UI_Next", Vector3.zero).transform);
	}

	static GameObject MenuItem<T>(string name, Vector3 position, Transform parent) where T : Button
	{
		GameObject go = Make(name, position, parent);
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<T>();
		return go;
	}
}
