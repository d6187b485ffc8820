/*
 * Drives the category selector and level selector scenes, built by hand. Categories and Levels
 * each write a save to PlayerPrefs, build the camera, buttons and controller inside Load, run the
 * Host briefly and return the buttons. The tests then swipe, tap and press Escape, and check the
 * button states, the calls on the camera's Animator, which level button pulses, which background
 * is shown and which scene is loaded. States spells each LevelButton state as one letter, matching
 * the letters Levels reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SelectorTests : World
{
	static void Save(UserProgress progress)
	{
		PlayerPrefs.SetString("PROGRESS", Convert.ToBase64String(LevelManager.BuildUserProgressBytes(progress)));
	}

	// Categories: page one at x 0, page two at x 20; back buttons: to the menu, and page two's to page one.
	static CategorySelectorController Categories(int open, int skipped = 0)
	{
		UserProgress progress = new UserProgress();
		// Opens categ_1 up to the open count, skipping one category. Categories(5, 3), for
		// example, opens categ_1, categ_2, categ_4 and categ_5: four entries for eight buttons.
		for (int i = 1; i <= open; i++)
			if (i != skipped)
				progress.OpenCategory("categ_" + i);
		Save(progress);
		CategorySelectorController c = null;
		Load("CategorySelector", () =>
		{
			Make("SocialManager").AddComponent<SocialManager>();
			MakeCamera().gameObject.AddComponent<Animator>();
			Make("UIFader").AddComponent<UIFader>().fade_mats = new Material[0];
			CategoryButton[] buttons = new CategoryButton[8];
			for (int i = 0; i < 8; i++)
			{
				// Four buttons per page, 20 apart. i / 4 * 20 puts buttons 0 to 3 at x 0 and
				// buttons 4 to 7 at x 20, with rows at y 3, 1, -1 and -3. Button 5, for example,
				// sits at (20, 1).
				buttons[i] = MakeButton<CategoryButton>("Category" + i, new Vector3(i / 4 * 20, 3 - 2 * (i % 4), 0));
				buttons[i].gameObject.AddComponent<Animator>();
			}
			MakeButton<CategorySelectorBack>("Back", new Vector3(2, -4.5f, 0));
			MakeButton<CategorySelectorBack>("PageBack", new Vector3(18, -4.5f, 0)).indx = 0;
			c = Make("CategorySelectorController").AddComponent<CategorySelectorController>();
			c.CategoryButtons = buttons;
		});
		Host.Run(1f);
		return c;
	}

	/// <summary>
	/// Each swipe is a Began, a Moved and an Ended touch along y 3, the row of the first category.
	/// </summary>
	static void Swipe(float fromX, float toX)
	{
		Touch(TouchPhase.Began, new Vector2(fromX, 3));
		Touch(TouchPhase.Moved, new Vector2(toX, 3));
		Touch(TouchPhase.Ended, new Vector2(toX, 3));
	}

	[Fact]
	public void SwipesTurnThePagesAndPressingAnOpenCategoryLoadsItsLevelSelector()
	{
		CategorySelectorController selector = Categories(2);
		CategoryButton[] buttons = selector.CategoryButtons;
		Animator camera = Camera.main.GetComponent<Animator>();

		// The first letter of each button's State name gives two open categories and six closed
		// ones.
		Assert.Equal("OOCCCCCC", string.Concat(buttons.Select(b => b.State.ToString()[0])));
		Assert.Equal(new[] { "CameraPage1" }, camera.crossFades);
		// A fifth of the screen is 1.125 wide; the swipes begin on the first category.
		Swipe(0, -1.5f);
		Swipe(0, -1.5f);
		Swipe(0, 1.5f);
		Swipe(0, 1.5f);
		Swipe(0, -1f);
		// Only two triggers result. The first left swipe turns to page two and the first right
		// swipe turns back. The repeated swipes add nothing, and the last swipe, 1 long, is
		// shorter than the 1.125 fifth.
		Assert.Equal(new[] { "P2", "P1" }, camera.triggers);
		Assert.Equal("CategorySelector", Application.loadedLevelName);
		// Tapping a closed category loads nothing, and tapping open categ_2 sets it as current and
		// loads the level selector.
		Tap(buttons[2]);
		Assert.Equal("CategorySelector", Application.loadedLevelName);
		Tap(buttons[1]);
		Assert.Equal("categ_2", LevelManager.currentCategoryID);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
	}

	// With a category skipped, the progress list is shorter than the buttons.
	[Theory]
	[InlineData(0)]
	[InlineData(3)]
	public void AJustOpenedCategoryAnimatesOnItsPageAndTheBackButtonsTurnPagesOrLeave(int skipped)
	{
		CategorySelectorController.SelectorParams = new Dictionary<string, object> { { CategorySelectorController.AnimateCategoryKey, "categ_5" } };
		// Button 4, the first on page two, is the category asked to animate.
		CategoryButton button = Categories(5, skipped).CategoryButtons[4];
		Animator camera = Camera.main.GetComponent<Animator>();

		// On start, the button is put into AnimationOpen, the camera turns to page two and
		// SelectorParams is cleared. The AnimateOpen trigger follows only after a delay under 0.3
		// seconds.
		Assert.Equal(CategoryButton.ButtonState.AnimationOpen, button.State);
		Assert.Equal(new[] { "P2" }, camera.triggers);
		Assert.Null(CategorySelectorController.SelectorParams);
		Assert.DoesNotContain("AnimateOpen", button.GetComponent<Animator>().triggers);
		Host.Run(0.3f);
		Assert.Contains("AnimateOpen", button.GetComponent<Animator>().triggers);

		// Places the camera over page two before tapping the page back button there.
		camera.transform.position = new Vector3(20, 0, -10);
		Tap(GameObject.Find("PageBack").transform.position);
		Assert.Equal(new[] { "P2", "P1" }, camera.triggers);
		// Escape on the category selector leaves for the main menu.
		Press(KeyCode.Escape);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// Progress of categ_2 as letters: S super perfect, P perfect, O open.
	static LevelButton[] Levels(string levels)
	{
		LevelManager.currentCategoryID = "categ_2";
		UserProgress progress = new UserProgress();
		progress.OpenCategory("categ_1");
		// categ_2 is opened only when there is some progress, so Levels("") leaves it unopened.
		if (levels.Length > 0)
			progress.OpenCategory("categ_2");
		for (int i = 0; i < levels.Length; i++)
		{
			progress.OpenLevel("categ_2", i);
			LevelProgress p = progress.GetCategory("categ_2").LevelProgresses[i];
			// 'P' and 'S' mark a level complete and perfect, 'S' also marks it time-perfect, and
			// 'O' leaves it only open.
			p.isPerfect = p.isComplete = levels[i] != 'O';
			p.isTimePerfect = levels[i] == 'S';
		}
		Save(progress);
		LevelButton[] buttons = new LevelButton[4];
		Load("LevelSelector", () =>
		{
			Make("SocialManager").AddComponent<SocialManager>();
			MakeCamera();
			for (int i = 0; i < 4; i++)
			{
				LevelButton b = buttons[i] = MakeButton<LevelButton>("Level" + i, new Vector3(0, 3 - 2 * i, 0));
				b.gameObject.AddComponent<HeartbeatPulse>().enabled = false;
				// Each child is made at its button's position and parented to it, filling the
				// LevelButton fields that point to it.
				Func<string, GameObject> child = name => Make(name, b.transform.position, b.transform);
				b.SolidCircleChild = child("Solid");
				b.SolidCircleChild.AddComponent<SpriteRenderer>();
				b.DecoCircleChild = child("Deco");
				b.DecoCrossChild = child("Cross");
				b.TextLabelChild = child("Label");
				b.TextLabelChild.AddComponent<TextMesh>();
				b.PefectStampChild = child("Stamp");
				b.SuperPerfectStampChild = child("SuperStamp");
			}
			BackgroundChooser bg = Make("Backgrounds").AddComponent<BackgroundChooser>();
			// All three backgrounds start inactive, so whichever one is found later was activated
			// by the selector.
			bg.bg_list = new[] { Make("bg1"), Make("bg2"), Make("bg3") };
			foreach (GameObject go in bg.bg_list)
				go.SetActive(false);
			MakeButton<LevelSelectorBack>("Back", new Vector3(2, -4.5f, 0));
			Make("LevelSelectorController").AddComponent<LevelSelectorController>().LevelButtons = buttons;
		});
		Host.Run(0.1f);
		return buttons;
	}

	static string States(LevelButton[] buttons)
	{
		// Indexes "COPS" with the state's number, so states 0 to 3 read as C, O, P and S.
		return string.Concat(buttons.Select(b => "COPS"[(int)b.State]));
	}

	[Fact]
	public void PressingTheThirdOpenLevelLoadsTheThirdLevel()
	{
		LevelButton[] buttons = Levels("POO");

		Assert.Equal("POOC", States(buttons));
		Assert.True(buttons[2].GetComponent<HeartbeatPulse>().enabled);
		// GameObject.Find returns only active objects, so only the second background is showing
		// for categ_2.
		Assert.Equal(new[] { false, true, false }, new[] { "bg1", "bg2", "bg3" }.Select(n => GameObject.Find(n) != null));
		// The closed fourth level loads nothing, and the third one loads level-2-3.
		Tap(buttons[3]);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
		Tap(buttons[2]);
		Assert.Equal("level-2-3", LevelManager.currentLevelID);
		Assert.Equal("level-2-3", Application.loadedLevelName);
	}

	[Fact]
	public void ACategoryWithNoProgressShowsItsLevelsClosedAndLoadsNone()
	{
		LevelButton[] buttons = Levels("");
		// With no progress for the category, every button is still active and all four show
		// closed.
		Assert.All(buttons, b => Assert.True(b.gameObject.activeSelf));
		Assert.Equal("CCCC", States(buttons));
		Tap(buttons[0]);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("PPOP", 2)]
	[InlineData("SPPS", 1)]
	public void TheLevelToPlayNextPulses(string levels, int pulsing)
	{
		LevelButton[] buttons = Levels(levels);
		// PadRight marks the levels beyond the given progress as closed. With "PPOP" the open
		// third level pulses, and with "SPPS" the first level that is not super perfect pulses.
		Assert.Equal(levels.PadRight(4, 'C'), States(buttons));
		Assert.Equal(Enumerable.Range(0, 4).Select(i => i == pulsing), buttons.Select(b => b.GetComponent<HeartbeatPulse>().enabled));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LevelSelectorBackAndEscapeReturnToTheCategories(bool escape)
	{
		// Both the Back button and Escape lead from the level selector to the category selector.
		Levels("O");
		if (escape)
			Press(KeyCode.Escape);
		else
			Tap(GameObject.Find("Back").GetComponent<LevelSelectorBack>());
		Assert.Equal("CategorySelector", Application.loadedLevelName);
	}
}
