/*
 * Builds a tutorial level with its in-game menu, a UIFader and a next-button fill, then drives it
 * with taps and key presses to check pausing, sound settings, restarts, the tutorial hint and the
 * buttons that leave the level. Level fills the game and menu fields that each test reads
 * afterwards; more adds extra objects inside the same scene build, and run sets how long the level
 * plays before the test acts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class InGameMenuTests : World
{
	GameController game;
	InGameMenu menu;

	// The level as its scene holds it: with the UIFader (it sets the time scale back to 1).
	void Level(int blots, int required, int perfect, Action more = null, float run = 1.1f)
	{
		// Registers MainMenu and tutorial-2, with no builder, for the tests that leave the level.
		Host.AddScene("MainMenu", null);
		Host.AddScene("tutorial-2", null);
		Load("tutorial-1", () =>
		{
			game = BuildLevel(blots, required, perfect);
			menu = Object.FindObjectOfType<InGameMenu>();
			Make("UIFader").AddComponent<UIFader>().fade_mats = new[] { new Material((Shader)null) };
			// The fill goes under NextButton, where the UIFader test finds it by the path
			// NextButton/NextButtonFill.
			GameObject fill = Make("NextButtonFill", Vector3.zero, GameObject.Find("NextButton").transform);
			fill.AddComponent<SpriteRenderer>().sharedMaterial = new Material((Shader)null);
			fill.AddComponent<NextButtonFill>();
			if (more != null)
				more();
		});
		Host.Run(run);
	}

	/// <summary>
	/// Taps at the world position of the object found by name; GameObject.Find only sees active
	/// objects.
	/// </summary>
	static void TapOn(string name)
	{
		Tap(GameObject.Find(name).transform.position);
	}

	[Fact]
	public void MenuButtonPausesTheGameAndATouchResumesIt()
	{
		Level(3, 2, 3);
		TapOn("MenuButton");

		Assert.Equal(GameController.State.Paused, game.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(menu.buttons.activeSelf && menu.background.activeSelf);
		Assert.False(GameObject.Find("UI_Next").transform.FindChild("NextButton").gameObject.activeSelf);
		// While paused the hint button's phase is full; after 1.1 more seconds the sound button's
		// phase is 0 and the blot has not moved, so the pause holds.
		Assert.Equal(1f, menu.bt_hint.renderer.material.GetFloat("_Phase"));
		Vector3 blot = game.blots[0].transform.position;
		Host.Run(1.1f);
		Assert.Equal(0f, menu.bt_sound.renderer.material.GetFloat("_Phase"));
		Assert.Equal(blot, game.blots[0].transform.position);

		// A tap away from the buttons resumes the game but is not passed on, so mainPoint stays
		// null.
		Tap(new Vector2(0, -3));
		Assert.Equal(GameController.State.Normal, game.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(menu.buttons.activeSelf || menu.background.activeSelf);
		Assert.Null(game.mainPoint);
		// The menu buttons are hidden now, so tapping where Back was must leave the level loaded.
		Tap(menu.bt_back.transform.position);
		Assert.Equal("tutorial-1", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EscapeTogglesTheMenuAndTheMenuKeyOnlyOpensIt()
	{
		Level(3, 2, 3);
		// Starting closed: Escape opens, Menu keeps it open, Escape closes and Menu opens again.
		foreach (var (key, open) in new[] { (KeyCode.Escape, true), (KeyCode.Menu, true), (KeyCode.Escape, false), (KeyCode.Menu, true) })
		{
			Press(key);
			Assert.Equal(open, menu.buttons.activeSelf);
		}
	}

	[Fact]
	public void SoundOffTurnsMusicOffAndMusicCannotBeOnWithoutSound()
	{
		Level(3, 2, 3);
		TapOn("MenuButton");
		GameObject soundCross = menu.bt_sound.GetComponent<SoundButton>().cross, musicCross = menu.bt_music.GetComponent<MusicButton>().cross;
		// From both on: sound off turns music off too, music cannot come on while sound is off,
		// sound on leaves music off, and only then does music turn on. The crosses show what is
		// off, and AudioListener.pause follows sound.
		foreach (var (button, sound, music) in new[] { ("SoundButton", 0, 0), ("MusicButton", 0, 0), ("SoundButton", 1, 0), ("MusicButton", 1, 1) })
		{
			TapOn(button);
			Assert.Equal((sound, music), (PlayerPrefs.GetInt("IS_SOUND_ON"), PlayerPrefs.GetInt("IS_MUSIC_ON")));
			Assert.Equal((sound == 0, music == 0), (soundCross.activeSelf, musicCross.activeSelf));
			Assert.Equal(sound == 0, AudioListener.pause);
		}
	}

	[Fact]
	public void BackButtonLeavesForTheLevelSelector()
	{
		Level(3, 2, 3);
		TapOn("MenuButton");
		TapOn("BackButton");
		Assert.Equal("LevelSelector", Application.loadedLevelName);
	}

	[Fact]
	public void RestartingReloadsTheLevelAndTheThirdReloadMakesTheMenuButtonPulse()
	{
		Level(3, 2, 3);
		// Three restarts; each must log four analytics events carrying the restart event name,
		// reload tutorial-1 and have time running again.
		for (int i = 1; i <= 3; i++)
		{
			Assert.False(GameObject.Find("MenuButton").GetComponent<HeartbeatPulse>().enabled);
			GA_Queue.Events.Clear();
			TapOn("MenuButton");
			TapOn("RestartButton");
			Assert.Equal(4, GA_Queue.Events.Count(e => e.Name.Contains(SettingsManager.Instance.AnalyticsRestartEvent)));
			Assert.Equal("tutorial-1", Application.loadedLevelName);
			Host.Run(1.1f);
			Assert.Equal(1f, Time.timeScale);
		}
		// Only after the third reload does the menu button pulse, and tapping it stops the pulse.
		MenuButton button = Object.FindObjectOfType<MenuButton>();
		Assert.True(button.GetComponent<HeartbeatPulse>().enabled);
		Tap(button);
		Assert.False(button.GetComponent<HeartbeatPulse>().enabled);
	}

	// It pulses while the game runs, so here it sits beside the menu button, not in the paused menu.
	[Fact]
	public void RestartButtonPulsesOnceTheLevelCanNoLongerBeFinished()
	{
		RestartButton restart = null;
		// One blot against two required means the level cannot be finished; the pulse is still off
		// at 1.9 s and on by 2.2 s.
		Level(1, 2, 3, () =>
		{
			restart = MakeButton<RestartButton>("HudRestart", new Vector3(-3, 9, 0));
			restart.Pulse = new MonoBehaviour[] { restart.gameObject.AddComponent<HeartbeatPulse>() };
			restart.Pulse[0].enabled = false;
		}, 1.9f);
		Assert.False(restart.Pulse[0].enabled);
		Host.Run(0.3f);
		Assert.True(restart.Pulse[0].enabled);
	}

	[Fact]
	public void NextButtonGoesOnOnlyOnceTheRequiredBlotsAreIn()
	{
		Level(2, 2, 3);
		// Before enough blots are in, the next button does nothing.
		TapOn("NextButton");
		Assert.Equal("tutorial-1", Application.loadedLevelName);
		DragBlotsIn(game);
		Assert.Equal(GameController.State.GotRequiredBlot, game.state);
		// The fill material's _Pos is expected at its end, between 1 and 1.05.
		Assert.InRange(Object.FindObjectOfType<NextButtonFill>().renderer.sharedMaterial.GetFloat("_Pos"), 1f, 1.05f);
		TapOn("NextButton");
		Assert.Equal("tutorial-2", Application.loadedLevelName);
	}

	[Fact]
	public void UIFaderHoldsTouchesUntilThreeQuartersThrough()
	{
		// The test starts 0.5 s into the fade, where the phase is about half.
		Level(3, 2, 3, null, 0.5f);
		UIFader fader = Object.FindObjectOfType<UIFader>();
		Material faded = fader.fade_mats[0];
		GameObject arrow = GameObject.Find("UI_Next").transform.FindChild("NextButton/NextButtonFill").gameObject;

		Assert.False(arrow.activeSelf);
		Assert.InRange(faded.GetFloat("_Phase"), 0.45f, 0.55f);
		// At 0.5 s the tap is held back and the game gets no point; by 0.8 s, past three quarters,
		// the arrow shows and a tap reaches the game.
		Tap(new Vector2(0, -3));
		Assert.Null(game.mainPoint);
		Host.Run(0.3f);
		Assert.True(arrow.activeSelf);
		Tap(new Vector2(0, -3));
		Assert.NotNull(game.mainPoint);
		// By 1.1 s the fader has finished, switched itself off and left the phase at or below 0.
		Host.Run(0.3f);
		Assert.False(fader.enabled);
		Assert.True(faded.GetFloat("_Phase") <= 0f);
	}

	[Fact]
	public void TutorialHintGoesOnTheFirstTouchWhichStillReachesTheGame()
	{
		Tutorer1 tutor = null;
		GameObject hint = null;
		Level(3, 2, 3, () =>
		{
			tutor = MakeButton<Tutorer1>("Tutorer", Vector3.zero);
			// A 30 × 30 collider covers the screen so the first touch lands on the tutor.
			tutor.GetComponent<BoxCollider2D>().size = new Vector2(30, 30);
			tutor.deactivate = new[] { hint = Make("Hint") };
		});
		Assert.True(hint.activeSelf);

		// One touch hides the hint and destroys the tutor, and it still sets the game's mainPoint.
		Touch(TouchPhase.Began, new Vector2(0, -3));

		Assert.False(hint.activeSelf);
		Assert.True(tutor == null);
		Assert.NotNull(game.mainPoint);
	}
}
