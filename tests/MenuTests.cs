using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : World
{
	static void Menu()
	{
		Make("SocialManager").AddComponent<SocialManager>();
		MakeCamera();
	}

	static StartButton MainMenu()
	{
		Load("MainMenu", BuildMainMenu);
		Host.Run(0.1f);
		return Object.FindObjectOfType<StartButton>();
	}

	static AboutButton About()
	{
		AboutButton about = null;
		Load("MainMenu", () =>
		{
			Menu();
			about = MakeButton<AboutButton>("AboutButton", new Vector3(0, -3, 0));
			about.gameObject.AddComponent<Animator>();
			about.menu = Make("Menu");
			about.about = Make("About");
			about.about.SetActive(false);
		});
		Host.Run(0.1f);
		return about;
	}

	[Fact]
	public void StartButtonLoadsTheCategorySelectorAndTheFourthAppStartShowsTheBanner()
	{
		PlayerPrefs.SetInt(EcomManager.AppStartCounterKey, 3);
		StartButton start = MainMenu();

		Assert.Equal(4, PlayerPrefs.GetInt(EcomManager.AppStartCounterKey));
		Assert.Equal(new[] { "Interstitial Startup" }, EcomManager.Instance.chartboost.shown);
		Tap(start);
		Assert.Equal("CategorySelector", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(2, false)]
	[InlineData(9, true)]
	public void NoStartBannerBeforeTheFourthStartOrForPro(int saved, bool pro)
	{
		PlayerPrefs.SetInt(EcomManager.AppStartCounterKey, saved);
		if (pro)
			PlayerPrefs.SetString("PROGRESS", System.Convert.ToBase64String(LevelManager.BuildUserProgressBytes(new UserProgress { isProVersion = true })));
		MainMenu();
		Assert.Empty(EcomManager.Instance.chartboost.shown);
	}

	[Fact]
	public void AboutButtonOpensTheAboutPanelAndCreditsBackGoesToTheMainMenu()
	{
		AboutButton about = About();

		Tap(about);

		Assert.False(about.menu.activeSelf);
		Assert.True(about.about.activeSelf);
		Assert.Equal("Open", about.GetComponent<Animator>().triggers.Last());
		Assert.Contains(GA_Queue.Events, e => e.Name == "User:Credits");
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
		Assert.Same(button.gplaySprite, sprite.sprite);

		PlayGamesPlatform.RefuseSignIn = false;
		Tap(button);

		Assert.Equal(1, ((PlayGamesPlatform)Social.Active).AchievementsUIShown);
		Assert.Same(button.gobletSprite, sprite.sprite);
	}
}
