/*
 * Plays levels built with the World helpers under the Host's simulated clock and checks what
 * finishing them does: blots collected, the controller's state, the progress saved under the
 * PlayerPrefs key "PROGRESS", the perfect animators, reported achievements, analytics events and
 * the scene loaded next. Each test first registers the scene it expects to reach with
 * Host.AddScene. It then loads a level, lets it settle with Host.Run, drags the blots in with
 * DragBlotsIn and checks the results.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class PlayLevelTests : World
{
	[Fact]
	public void DraggingTheBlotsIntoTheHoleFinishesTheLevelAndOpensTheNext()
	{
		// Registers tutorial-2 so that the tap at the end of the test has a next level to load.
		Host.AddScene("tutorial-2", null);
		GameController game = null;
		Load("tutorial-1", () =>
		{
			game = BuildLevel(3, 2, 3);
			// One red blot near the bottom is never dragged in, so it is the only blot left once
			// the three are collected.
			BlotSpawner red = Make("RedSpawner", new Vector3(0.3f, -5, 0)).AddComponent<BlotSpawner>();
			red.blotsCount = 1;
			red.blotsColor = LogicColor.Red;
		});
		Host.Run(0.5f);

		DragBlotsIn(game);
		Host.Run(0.3f);

		Assert.Equal(3, game.blotCollected);
		BlotLogic other = game.blots.Single();
		Assert.Equal(LogicColor.Red, other.color);
		// The gravity point held over the hole makes the red dance about the hole's edge, where the hole pushes it back.
		float farthest = 0f;
		// Takes twenty samples 0.05 apart, one second in all. Each sample checks that the red blot
		// stays in its normal state and keeps the largest distance from (0, 5).
		for (int i = 0; i < 20; i++, Host.Run(0.05f))
		{
			Assert.True(other.state.isNormal());
			farthest = Mathf.Max(farthest, Vector2.Distance(other.transform.position, new Vector2(0, 5)));
		}
		// The blot must have come within reach of the point but never strayed more than 3 from it.
		Assert.InRange(farthest, 1.1f, 3f);
		Assert.Equal(GameController.State.FinishedPerfect, game.state);
		// Reads the save back through the same parser the game uses: the first level is now
		// perfect and the second is open.
		UserProgress saved = LevelManager.BuildUserProgress(PlayerPrefs.GetString("PROGRESS"));
		Assert.True(saved.GetCategory("categ_1").LevelProgresses[0].isPerfect);
		Assert.True(saved.GetCategory("categ_1").LevelProgresses[1].isOpen);
		Assert.True(GameObject.Find("/PerfectAnimator(Clone)").activeSelf);
		// GetField reads the controller's private perfectPrefab, whose RateMe child stays hidden
		// in this run.
		Assert.False(GetField<GameObject>(game, "perfectPrefab").transform.FindChild("RateMe").gameObject.activeSelf);
		Assert.Empty(Host.Errors);
		// A tap anywhere on the finish screen loads tutorial-2, the scene registered at the start.
		Tap(new Vector2(0, 0));
		Assert.Equal("tutorial-2", Application.loadedLevelName);
	}

	// An EndlessBlotSpawner of 4 and a BlotMaintainSpawner of 2 below the hole; the hole takes the first six.
	[Fact]
	public void TheSpawnersReplaceTheBlotsThatTheHoleTakes()
	{
		GameController game = null;
		EndlessBlotSpawner endless = null;
		BlotMaintainSpawner maintain = null;
		Load("tutorial-1", () =>
		{
			game = BuildLevel(0, 10, 10);
			endless = Make("Endless", new Vector3(0, -5, 0)).AddComponent<EndlessBlotSpawner>();
			endless.blotsCount = 4;
			maintain = Make("Maintain", new Vector3(0, -5, 0)).AddComponent<BlotMaintainSpawner>();
			maintain.maintainBlotsCount = 2;
			maintain.spawnDelay = 0.5f;
		});
		Host.Run(0.5f);
		// Copies the first blots before they are dragged, so the check below can see that every
		// one of them was destroyed.
		BlotLogic[] first = game.blots.ToArray();

		DragBlotsIn(game);
		Host.Run(1f);

		// Unity's overloaded equality makes a destroyed blot compare equal to null.
		Assert.All(first, b => Assert.True(b == null));
		// Six collected: the endless spawner's 4 plus the maintaining spawner's 2.
		Assert.Equal(6, game.blotCollected);
		// The endless spawner tops all the level's blots up to its 4, so with the other's 2 it may keep fewer.
		Assert.Equal(2, maintain.transform.childCount);
		// The endless spawner's count depends on how many blots the other spawner holds at that
		// moment.
		Assert.InRange(endless.transform.childCount, 2, 4);
		Assert.Empty(Host.Errors);
	}

	// The last level of the fourth category, after 9 super-perfect levels and 97 saved blots.
	[Theory]
	[InlineData(2, 1f, false, GameController.State.GotRequiredBlot, "Complete", "")]
	[InlineData(3, 0.5f, true, GameController.State.FinishedPerfect, "Perfect", "PERFECTIONISM_I SAVIOUR_I")]
	[InlineData(3, 100f, false, GameController.State.FinishedSuperPerfect, "Super Perfect", "HASTE_I PERFECTIONISM_I SAVIOUR_I")]
	public void TheLastLevelOfACategoryEndsByItsBranchAndOpensTheNextCategory(int blots, float perfectTime, bool rated,
		GameController.State state, string result, string achievements)
	{
		// The seeded save holds 97 collected blots and the rated flag from the case.
		UserProgress progress = new UserProgress { collectedBlots = 97, wasRated = rated };
		// Builds 16 levels, four per category. i % 4 == 0 adds categ_1 to categ_4, and i < 9 marks
		// levels as complete, perfect and time-perfect. For example, i = 8 is categ_3's first
		// level, which is marked, and i = 15 is categ_4's fourth level, which is only open.
		for (int i = 0; i < 16; i++)
		{
			if (i % 4 == 0)
				progress.CategoryProgessList.Add(new CategoryProgress { categoryID = "categ_" + (i / 4 + 1) });
			progress.CategoryProgessList[i / 4].LevelProgresses.Add(new LevelProgress { isOpen = true, isComplete = i < 9, isPerfect = i < 9, isTimePerfect = i < 9 });
		}
		PlayerPrefs.SetString("PROGRESS", Convert.ToBase64String(LevelManager.BuildUserProgressBytes(progress)));
		LevelManager.currentCategoryID = "categ_4";
		LevelManager.currentLevelID = "level-4-4";
		Host.AddScene("CategorySelector", null);
		GameController game = null;
		// perfectTime is set after BuildLevel. The drag comes after 0.5 seconds, so a perfectTime
		// of 0.5 gives a plain perfect and a perfectTime of 100 gives a super perfect.
		Load("level-4-4", () => { game = BuildLevel(blots, 2, 3); game.perfectTime = perfectTime; });
		Host.Run(0.5f);

		DragBlotsIn(game);

		Assert.Equal(state, game.state);
		// The expected flags derive from the state: any finish other than GotRequiredBlot is
		// perfect, and only FinishedSuperPerfect is super.
		bool perfect = state != GameController.State.GotRequiredBlot, super = state == GameController.State.FinishedSuperPerfect;
		// Index 3 of categ_4 is level-4-4, the level just played.
		LevelProgress level = LevelManager.BuildUserProgress(PlayerPrefs.GetString("PROGRESS")).GetCategory("categ_4").LevelProgresses[3];
		Assert.Equal((true, perfect, super), (level.isComplete, level.isPerfect, level.isTimePerfect));
		Transform animator = GetField<GameObject>(game, "perfectPrefab").transform;
		Assert.Equal(perfect, animator.gameObject.activeSelf);
		// RateMe shows only on a perfect finish when the save was not yet rated.
		Assert.Equal(perfect && !rated, animator.FindChild("RateMe").gameObject.activeInHierarchy);
		Assert.Equal(super, GetField<GameObject>(game, "superPerfectPrefab").activeSelf);
		// Strips the prefix from the reported achievement ids, sorts them and joins them with
		// spaces, so no reports at all gives "".
		Assert.Equal(achievements, string.Join(" ", ((PlayGamesPlatform)Social.Active).ReportedProgress.Keys
			.Select(k => k.Replace("ACHIEVEMENT_ID_", "")).OrderBy(k => k)));
		// In every case, finishing the category's last level logs the opening of categ_5.
		Assert.Contains(GA_Queue.Events, e => e.Name == "Categories:Open:categ_5");

		Tap(GameObject.Find("/UI_Next/NextButton").transform);

		// Counts the result events logged by the time the next button leads to the category
		// selector.
		Assert.Equal(4, GA_Queue.Events.Count(e => e.Name.Contains(":Result ")));
		Assert.Equal(4, GA_Queue.Events.Count(e => e.Name.EndsWith(":" + result)));
		Assert.Equal("CategorySelector", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}
}
