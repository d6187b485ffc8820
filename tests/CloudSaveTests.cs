/*
 * Checks the cloud-save path through SocialManager and LevelManager, using the cloud slot array
 * and the sign-in switch that PlayGamesPlatform exposes to the tests. The first test signs in at
 * start, merges slot 0 into local progress and then sees a save written back. The second refuses
 * sign-in and expects no load and no upload, and expects a malformed cloud state to be ignored.
 * The third calls conflict resolution directly.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class CloudSaveTests : World
{
	/// <summary>
	/// Serializes progress with the given counters and one opened category, in the byte form that
	/// the cloud slots hold.
	/// </summary>
	static byte[] Save(int collected, int dead, string category)
	{
		UserProgress p = new UserProgress { collectedBlots = collected, deadBlots = dead };
		p.OpenCategory(category);
		return LevelManager.BuildUserProgressBytes(p);
	}

	/// <summary>
	/// Loads the main menu with a SocialManager and steps once before the test inspects the result.
	/// </summary>
	static void MainMenu()
	{
		Load("MainMenu", () => Make("SocialManager").AddComponent<SocialManager>());
		Host.Step();
	}

	[Fact]
	public void SignInAtStartMergesTheCloudSaveAndEachSaveGoesToTheCloud()
	{
		PlayGamesPlatform.CloudSlots[0] = Save(9, 0, "categ_3");
		MainMenu();
		UserProgress p = LevelManager.Instance.GetUserProgress();
		Assert.Equal(9, p.collectedBlots);
		// categ_3 comes from the cloud, and categ_1 is expected as well even though the cloud save
		// never opened it.
		Assert.NotNull(p.GetCategory("categ_3"));
		Assert.NotNull(p.GetCategory("categ_1"));

		p.deadBlots = 2;
		LevelManager.Instance.SaveUserProgress();
		// Reading slot 0 back shows that the save carried both the new local value and the merged
		// cloud count.
		UserProgress cloud = LevelManager.BuildUserProgress(PlayGamesPlatform.CloudSlots[0]);
		Assert.Equal(2, cloud.deadBlots);
		Assert.Equal(9, cloud.collectedBlots);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SignedOutNothingIsLoadedOrSentAndABrokenCloudSaveIsIgnored()
	{
		byte[] kept = Save(9, 0, "categ_3");
		PlayGamesPlatform.CloudSlots[0] = kept;
		PlayGamesPlatform.RefuseSignIn = true;
		MainMenu();
		LevelManager.Instance.GetUserProgress().deadBlots = 2;
		LevelManager.Instance.SaveUserProgress();
		Assert.Equal(0, LevelManager.Instance.GetUserProgress().collectedBlots);
		// The same reference means the slot was not rewritten at all.
		Assert.Same(kept, PlayGamesPlatform.CloudSlots[0]);

		// A category with no fields; the load must leave local progress as it was, so deadBlots
		// stays 2.
		SocialManager.Instance.OnStateLoaded(true, 0, System.Text.Encoding.UTF8.GetBytes("{\"categories\":[{}]}"));
		Assert.Equal(2, LevelManager.Instance.GetUserProgress().deadBlots);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StateConflictKeepsTheOnlyCopyOrMergesBoth()
	{
		MainMenu();
		SocialManager social = SocialManager.Instance;
		byte[] local = Save(3, 0, "categ_2"), server = Save(0, 5, "categ_3");
		GA_Queue.Events.Clear();
		// With neither side present the result is null; with one side present, that same array
		// comes back unchanged.
		Assert.Null(social.OnStateConflict(0, null, null));
		Assert.Same(server, social.OnStateConflict(0, null, server));
		Assert.Same(local, social.OnStateConflict(0, local, null));
		// With both sides, each counter comes from the side that has it (3 collected, 5 dead), and
		// categories are ordered local first, then server, then categ_1.
		UserProgress merged = LevelManager.BuildUserProgress(social.OnStateConflict(0, local, server));
		Assert.Equal(3, merged.collectedBlots);
		Assert.Equal(5, merged.deadBlots);
		Assert.Equal(new[] { "categ_2", "categ_3", "categ_1" }, merged.CategoryProgessList.Select(c => c.categoryID));
		// The four calls are expected to leave four events whose names end in A to D, in call
		// order.
		Assert.Equal(new[] { "A", "B", "C", "D" }, GA_Queue.Events.Select(e => e.Name.Substring(e.Name.Length - 1)));
	}
}
