/*
 * Drives the main menu: app starts and quitting, the About panel and credits, the order in which
 * Escape closes things, and sign-in through the achievements button. About builds the main menu
 * with an About button wired to a menu and a hidden About panel, then runs it briefly so tests can
 * tap it at once.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : World
{
	/// <summary>
	/// Adds a SocialManager and a camera, all that the achievements test builds on.
	/// </summary>
	static void Menu()
	{
		Make("SocialManager").AddComponent<SocialManager>();
		MakeCamera();
	}

	static AboutButton About()
	{
		AboutButton about = null;
		Load("MainMenu", () =>
		{
			BuildMainMenu();
			about = MakeButton<AboutButton>("AboutButton", new Vector3(0, -3, 0));
			about.gameObject.AddComponent<Animator>();
			about.menu = Make("Menu");
			about.about = Make("About");
			about.about.SetActive(false);
		});
		Host.Run(0.1f);
		return about;
	}

	// Five app starts on one prefs folder, each with a trip to the category selector and back (by
	// its back button, then by Escape) and quit with Escape on the main menu: the fourth and fifth
	// show the start-app banner, unless paid.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AppStartsCountOverQuitsAndTheFourthAndFifthShowTheBanner(bool pro)
	{
		// A paid save is written before the loop, so every start sees it.
		if (pro)
			PlayerPrefs.SetString("PROGRESS", System.Convert.ToBase64String(LevelManager.BuildUserProgressBytes(new UserProgress { isProVersion = true })));
		// Writes the prefs before the first reset; the counter checked below grows by one per
		// start, so it survives each Host.Reset.
		PlayerPrefs.Save();
		for (int start = 1; start <= 5; start++)
		{
			Host.Reset();
			CategorySelectorBack back = null;
			Host.AddScene("CategorySelector", () => { MakeCamera(); back = MakeButton<CategorySelectorBack>("Back", Vector3.zero); });
			About();
			Tap(Object.FindObjectOfType<StartButton>());
			Assert.Equal("CategorySelector", Application.loadedLevelName);
			// Even starts leave the category selector by Escape, odd starts by its back button.
			if (start % 2 == 0)
				Press(KeyCode.Escape);
			else
				Tap(back);
			// The start counter stays 0 for a paid save; otherwise it equals the start number.
			Assert.Equal(pro ? 0 : start, PlayerPrefs.GetInt(EcomManager.AppStartCounterKey));
			// Only starts 4 and 5 of an unpaid save show the startup interstitial.
			Assert.Equal(start >= 4 && !pro ? new[] { "Interstitial Startup" } : new string[0], EcomManager.Instance.chartboost.shown);
			Press(KeyCode.Escape);
			Assert.True(Host.QuitRequested);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void AboutButtonOpensTheAboutPanelAndCreditsBackGoesToTheMainMenu()
	{
		AboutButton about = About();

		Tap(about);

		Assert.False(about.menu.activeSelf);
		Assert.True(about.about.activeSelf);
		// The last trigger sent to the Animator is expected to be Open.
		Assert.Equal("Open", about.GetComponent<Animator>().triggers.Last());
		Assert.Contains(GA_Queue.Events, e => e.Name == "User:Credits");
		// Opening About reports the achievement at 100 percent.
		Assert.Equal(100, ((PlayGamesPlatform)Social.Active).ReportedProgress[SocialManager.Instance.AchievementNowYouKnow]);
		CreditsBack back = null;
		Load("Credits", () => { MakeCamera(); back = MakeButton<CreditsBack>("CreditsBack", Vector3.zero); });
		Tap(back);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void EscapeClosesTheStoreThenTheAboutPanelThenQuits()
	{
		AboutButton about = About();
		Tap(about);
		Object.Instantiate(Resources.Load("Store"));
		Host.Step();

		// Escape closes the store first, then the About panel, and quits only once nothing else is
		// open.
		Press(KeyCode.Escape);
		Assert.True(Object.FindObjectOfType<StoreUI>() == null);
		Assert.True(about.about.activeSelf);
		Press(KeyCode.Escape);
		Assert.True(about.menu.activeSelf);
		Assert.False(about.about.activeSelf);
		Assert.False(Host.QuitRequested);
		Press(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void AchievementsButtonSignsInFirstThenShowsTheAchievements()
	{
		PlayGamesPlatform.RefuseSignIn = true;
		AchievementsButton button = null;
		Load("MainMenu", () =>
		{
			Menu();
			button = MakeButton<AchievementsButton>("AchievementsButton", Vector3.zero);
			button.gplaySprite = new Sprite();
			button.gobletSprite = new Sprite();
		});
		Host.Run(0.1f);
		SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();
		// Signed out, the button shows gplaySprite; after a tap that signs in, the achievements UI
		// opens once and gobletSprite replaces it.
		Assert.Same(button.gplaySprite, sprite.sprite);

		PlayGamesPlatform.RefuseSignIn = false;
		Tap(button);

		Assert.Equal(1, ((PlayGamesPlatform)Social.Active).AchievementsUIShown);
		Assert.Same(button.gobletSprite, sprite.sprite);
	}
}
