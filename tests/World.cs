// The tests' host: a fresh engine world per test (PlayerPrefs in a temporary folder, no objects or
// statics left over), and the scene-building and touch helpers the tests share.
using System;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
	readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "blots-tests-" + Guid.NewGuid().ToString("N"));

	protected World()
	{
		Host.Reset();
		Directory.CreateDirectory(prefsFolder);
		Host.PersistentDataPath = prefsFolder;
		Screen.SetResolution(720, 1280, true);
		// Static events of the stand-ins keep the handlers of the last world's objects.
		foreach (Type type in typeof(PlayGamesPlatform).Assembly.GetTypes())
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !type.ContainsGenericParameters)
					field.SetValue(null, null);
		GA_Queue.Events.Clear();
		PlayGamesPlatform.RefuseSignIn = false;
		PlayGamesPlatform.CloudSlots.Clear();
		Social.Active = null;
		LevelManager.currentCategoryID = "categ_1";
		LevelManager.currentLevelID = "tutorial-1";
		CategorySelectorController.SelectorParams = null;
		SetStatic(typeof(CategorySelectorController), "_indx", 0);
		SetStatic(typeof(MenuButton), "_lastLoaded", 0);
		SetStatic(typeof(MenuButton), "_restarts", 0);
		SetStatic(typeof(SoundManager), "applicationIsQuitting", false);
		SetStatic(typeof(LevelManager), "applicationIsQuitting", false);
	}

	public void Dispose()
	{
		Host.Reset();
		Directory.Delete(prefsFolder, true);
	}

	protected static void SetStatic(Type type, string name, object value)
	{
		type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected static T GetField<T>(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
				return (T)f.GetValue(target);
		}
		throw new MissingFieldException(name);
	}

	// A scene, built the way its scene file holds it, loaded at once.
	protected static void Load(string name, Action build)
	{
		Host.AddScene(name, build);
		Application.LoadLevel(name);
	}

	protected static GameObject Make(string name, Vector3 position = default(Vector3), Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	protected static Camera MakeCamera()
	{
		GameObject go = Make("Main Camera", new Vector3(0, 0, -10));
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		return cam;
	}

	// A button object with its collider and renderer, as the scenes hold them.
	protected static T MakeButton<T>(string name, Vector3 position, Transform parent = null) where T : Component
	{
		GameObject go = Make(name, position, parent);
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		go.AddComponent<SpriteRenderer>();
		return go.AddComponent<T>();
	}

	// A level scene: camera with UIManager, GameController, a spawner of green blots below a green
	// hole, the in-game menu with its buttons, the menu button and /UI_Next/NextButton.
	protected static GameController BuildLevel(int blots, int required, int perfect)
	{
		Make("SocialManager").AddComponent<SocialManager>(); // kept from the main menu in the game
		Camera cam = MakeCamera();
		cam.gameObject.AddComponent<FPSCounter>().enabled = false;
		cam.gameObject.AddComponent<UIManager>();
		GameObject controller = Make("GameController");
		controller.AddComponent<LevelSolution>();
		GameController game = controller.AddComponent<GameController>();
		game.blotRequired = required;
		game.blotPerfect = perfect;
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
	protected static void DragBlotsIn(GameController game)
	{
		Vector2 from = new Vector2(0, -5), to = new Vector2(0, 5);
		Touch(TouchPhase.Began, from);
		for (float t = 0f; t <= 1f; t += 0.002f)
			Touch(TouchPhase.Moved, Vector2.Lerp(from, to, t));
		for (int i = 0; i < 1200 && game.blotCollected < game.blotPerfect; i++)
			Touch(TouchPhase.Stationary, to);
		Touch(TouchPhase.Ended, to);
	}

	protected static void Touch(TouchPhase phase, Vector2 world, int finger = 0)
	{
		Host.SetTouches(new Touch(finger, Camera.main.WorldToScreenPoint(world), phase));
		Host.Step();
	}

	protected static void Tap(Vector2 world)
	{
		Vector2 screen = Camera.main.WorldToScreenPoint(world);
		Host.SetTouches(new Touch(0, screen, TouchPhase.Began));
		Host.Step();
		Host.SetTouches(new Touch(0, screen, TouchPhase.Ended));
		Host.Step();
		Host.Step();
	}

	protected static void Tap(Component button)
	{
		Tap(button.transform.position);
	}

	protected static void Press(KeyCode key)
	{
		Host.PressKey(key);
		Host.Step();
		Host.Step();
	}
}
