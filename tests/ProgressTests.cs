/*
 * Checks how LevelManager and UserProgress handle the save kept under the PlayerPrefs key
 * "PROGRESS". This covers loading and upgrading a base64 save, validating it against the store
 * balance and god mode, merging two progresses, writing it back as base64 JSON, and choosing the
 * next level. Manager builds a SocialManager scene and steps the Host once before returning
 * LevelManager.Instance, which is why the first test writes its save before calling it.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ProgressTests : World
{
	static LevelManager Manager()
	{
		Host.Build(() => Make("SocialManager").AddComponent<SocialManager>());
		Host.Step();
		return LevelManager.Instance;
	}

	[Fact]
	public void APaidSaveLoadsAsProWithTheFirstCategoryOpenAndSavesBackAsBase64Json()
	{
		// A version 1.0 save with 7 blots in which categ_2 was opened but categ_1 never was.
		UserProgress old = new UserProgress { version = "1.0", collectedBlots = 7 };
		old.OpenCategory("categ_2");
		PlayerPrefs.SetString("PROGRESS", Convert.ToBase64String(LevelManager.BuildUserProgressBytes(old)));

		LevelManager manager = Manager();
		UserProgress p = manager.GetUserProgress();
		// Loading this save upgrades it to 2.0 as a pro save with no hints. It keeps the blots,
		// opens categ_1's first level and sets the store's pro item balance to 1.
		Assert.True(p.isProVersion);
		Assert.Equal("2.0", p.version);
		Assert.Equal(0, p.avaliableHintCount);
		Assert.Equal(7, p.collectedBlots);
		Assert.True(p.GetCategory("categ_1").LevelProgresses[0].isOpen);
		Assert.True(p.GetCategory("categ_2").LevelProgresses[0].isOpen);
		Assert.Equal(1, StoreInventory.GetItemBalance(NimbleSquigglesStore.PRO_VERSION_ITEM_ID));

		manager.SaveUserProgress();
		// Decodes the save in three steps: base64, then UTF-8 JSON bytes, then a JSON document
		// whose field names are checked below.
		JsonElement saved = JsonDocument.Parse(Convert.FromBase64String(PlayerPrefs.GetString("PROGRESS"))).RootElement;
		Assert.True(saved.GetProperty("is_pro").GetBoolean());
		Assert.Equal("2.0", saved.GetProperty("version").GetString());
		Assert.Equal(7, saved.GetProperty("blots_collected").GetInt32());
		// categ_1 was added during loading, so it comes after the saved categ_2.
		Assert.Equal(new[] { "categ_2", "categ_1" },
			saved.GetProperty("categories").EnumerateArray().Select(c => c.GetProperty("name").GetString()));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ValidateOpensSavedLevelsTurnsAStoreBalanceIntoProAndGodModeOpensCategories()
	{
		LevelManager manager = Manager();
		// A fresh progress with 3 hints and a perfect level appended to categ_2 at index 1.
		UserProgress p = new UserProgress { avaliableHintCount = 3 };
		p.OpenCategory("categ_2");
		p.GetCategory("categ_2").LevelProgresses.Add(new LevelProgress { isPerfect = true });
		// With no store balance, validation leaves the save non-pro and keeps the 3 hints. It
		// opens the appended level and adds categ_1 second in the list.
		manager.ValidateProgress(p);
		Assert.False(p.isProVersion);
		Assert.Equal(3, p.avaliableHintCount);
		Assert.True(p.GetCategory("categ_2").LevelProgresses[1].isOpen);
		Assert.Equal("categ_1", p.CategoryProgessList[1].categoryID);

		// Once the store holds the pro item, the same progress validates as pro.
		StoreInventory.GiveItem(NimbleSquigglesStore.PRO_VERSION_ITEM_ID, 1);
		Assert.True(manager.ValidateProgress(p).isProVersion);

		manager.GodMode = true;
		// With god mode on and the default CategoriesOpenNumber, only categ_1 is listed.
		UserProgress god = manager.ValidateProgress(p);
		Assert.Equal(new[] { "categ_1" }, god.CategoryProgessList.Select(c => c.categoryID));
		manager.CategoriesOpenNumber = 3;
		god = manager.ValidateProgress(p);
		// With CategoriesOpenNumber at 3, categ_1 to categ_3 are listed, each with four open
		// levels, and categ_2's perfect flag survives.
		Assert.Equal(new[] { "categ_1", "categ_2", "categ_3" }, god.CategoryProgessList.Select(c => c.categoryID));
		Assert.All(god.CategoryProgessList, c => Assert.Equal(4, c.LevelProgresses.Count(l => l.isOpen)));
		Assert.True(god.GetCategory("categ_2").LevelProgresses[1].isPerfect);
	}

	[Theory]
	[InlineData("categ_1", "tutorial-2", "tutorial-3", true)]
	[InlineData("categ_1", "level-1-4", "CategorySelector", false)]
	[InlineData("categ_8", "level-8-4", "CategorySelector", false)]
	public void GoToNextLevelGoesOnInTheCategoryOrBackToTheSelectorAtItsEnd(string category, string level, string next, bool inCategory)
	{
		LevelManager.currentCategoryID = category;
		LevelManager.currentLevelID = level;
		// Inside categ_1, tutorial-2 leads to tutorial-3 and the call returns true. At level-1-4
		// and level-8-4 it returns false, loads CategorySelector and leaves currentLevelID
		// unchanged.
		Assert.Equal(inCategory, Manager().GoToNextLevel());
		Assert.Equal(next, Application.loadedLevelName);
		Assert.Equal(inCategory ? next : level, LevelManager.currentLevelID);
	}

	[Fact]
	public void MergeKeepsTheLowerVersionHigherCountsAndEveryFlagAndJsonRoundTrips()
	{
		// a has 5 blots, 1 dead, the rated flag and 2 hints, and opens levels 1 and 5 of categ_1
		// with level 0 perfect. b below has version "1", 3 blots, 4 dead, the pro flag, a complete
		// and time-perfect level 0, a complete level 1, and categ_2.
		UserProgress a = new UserProgress { collectedBlots = 5, deadBlots = 1, wasRated = true, avaliableHintCount = 2 };
		a.OpenCategory("categ_1");
		a.OpenLevel("categ_1", 1);
		a.OpenLevel("categ_1", 5);
		a.GetCategory("categ_1").LevelProgresses[0].isPerfect = true;
		UserProgress b = new UserProgress { version = "1", collectedBlots = 3, deadBlots = 4, isProVersion = true };
		b.OpenCategory("categ_1");
		CategoryProgress bc = b.GetCategory("categ_1");
		bc.updateLevelProgress(0, new LevelProgress { isComplete = true, isTimePerfect = true });
		bc.updateLevelProgress(1, new LevelProgress { isComplete = true });
		b.OpenCategory("categ_2");

		a.Merge(b);
		// After the merge the version is "1.0", the counts take the larger values (5 blots, 4
		// dead), rated stays true, pro stays false and the hints stay at a's 2.
		Assert.Equal("1.0", a.version);
		Assert.Equal(5, a.collectedBlots);
		Assert.Equal(4, a.deadBlots);
		Assert.True(a.wasRated);
		Assert.False(a.isProVersion);
		Assert.Equal(2, a.avaliableHintCount);
		LevelProgress[] levels = a.GetCategory("categ_1").LevelProgresses.ToArray();
		Assert.Equal(3, levels.Length);
		// Level 0 unites a's open and perfect flags with b's complete and time-perfect flags.
		Assert.True(levels[0].isOpen && levels[0].isPerfect && levels[0].isComplete && levels[0].isTimePerfect);
		Assert.True(levels[1].isComplete && levels[2].isOpen && !levels[2].isComplete);
		Assert.NotNull(a.GetCategory("categ_2"));

		// A round trip through bytes must give identical JSON, and level 0's time-perfect flag
		// makes GetSuperPerfects count 1.
		UserProgress back = LevelManager.BuildUserProgress(LevelManager.BuildUserProgressBytes(a));
		Assert.Equal(a.ToJSONObject().ToString(), back.ToJSONObject().ToString());
		Assert.True(back.GetCategory("categ_1").LevelProgresses[0].isTimePerfect);
		Assert.Equal(1, back.GetSuperPerfects());
		UserProgress old = new UserProgress { version = "1" };
		// Merging the round-tripped progress into a version "1" progress also gives "1.0".
		old.Merge(back);
		Assert.Equal("1.0", old.version);

		// JSON holding only a numeric version parses to the latest version, the default hints and
		// no categories.
		UserProgress blank = LevelManager.BuildUserProgress(Encoding.UTF8.GetBytes("{\"version\":7}"));
		Assert.Equal(UserProgress.LatestVersion, blank.version);
		Assert.Equal(UserProgress.DefaultHintsCount, blank.avaliableHintCount);
		Assert.Empty(blank.CategoryProgessList);
	}
}
