// The tests' host: a fresh engine world per test (PlayerPrefs in a temporary folder, no objects or
// statics left over); the scene builders and touch helpers are the start's (example/Program.cs).
global using static Program;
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

	// A level scene loaded straight away: the SocialManager is kept from the main menu in the game.
	protected static GameController BuildLevel(int blots, int required, int perfect)
	{
		Make("SocialManager").AddComponent<SocialManager>();
		return Program.BuildLevel(blots, required, perfect);
	}

	protected static void Press(KeyCode key)
	{
		Host.PressKey(key);
		Host.Step();
		Host.Step();
	}
}
