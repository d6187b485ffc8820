/*
 * Checks the store, rewarded video and banner rules by building scenes in the test host, tapping
 * buttons or calling store and EcomManager methods, stepping frames, and reading the outcome.
 * Results come from the hint count and pro flag in LevelManager's progress, the saved PlayerPrefs
 * "PROGRESS" string, and the list of ads that EcomManager's chartboost object records as shown.
 */
using System.Collections.Generic;
using ChartboostSDK;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreTests : World
{
	/// <summary>
	/// Assigned in MainMenu; OpenStore taps it, so MainMenu must run first in each test that uses
	/// it.
	/// </summary>
	CartButton cart;

	static UserProgress Progress { get { return LevelManager.Instance.GetUserProgress(); } }
	/// <summary>
	/// Entries read "type location", e.g. "RewardedVideo IAPStore"; tests check both their order
	/// and their count.
	/// </summary>
	static List<string> Shown { get { return EcomManager.Instance.chartboost.shown; } }

	void MainMenu()
	{
		Load("MainMenu", () =>
		{
			Make("SocialManager").AddComponent<SocialManager>();
			Make("EcomManager").AddComponent<EcomManager>();
			MakeCamera();
			cart = MakeButton<CartButton>("CartButton", new Vector3(4, -8, 0));
			cart.sprite = Make("Sprite", cart.transform.position, cart.transform);
		});
		Host.Run(0.2f);
	}

	StoreUI OpenStore()
	{
		Tap(cart);
		return Object.FindObjectOfType<StoreUI>();
	}

	[Fact]
	public void CartOpensTheStoreWhereFreeBuyRestoreAndCloseWork()
	{
		MainMenu();
		StoreUI store = OpenStore();
		Assert.True(store);
		int purchases = 0;
		StoreEvents.OnMarketPurchaseStarted += item => purchases++;
		Tap(store.Free.transform);
		// The reward lands one frame after the tap: the count is still 5 here and becomes 6 after
		// Host.Step.
		Assert.Equal(5, Progress.avaliableHintCount);
		Host.Step();
		Assert.Equal(6, Progress.avaliableHintCount);
		Assert.Equal(new[] { "RewardedVideo IAPStore" }, Shown);
		Assert.Equal("Free", store.Free.GetComponentInChildren<TextMesh>().text);

		Tap(store.Buy.transform);
		Host.Step();
		Assert.Equal(1, purchases);
		// A purchase that the market never answers only raises the started event: there is no pro
		// and the store stays open.
		Assert.False(Progress.isProVersion);
		Assert.True(store);

		// A touch beside the store's buttons, on the cart under the store, presses nothing.
		Tap(cart);
		Assert.Single(Object.FindObjectsOfType<StoreUI>());
		Assert.Single(Shown);
		Assert.Equal(1, purchases);

		store.OnRestoreClick();
		Host.Step();
		Host.Step();
		// Restore needs two frames to close the store; Assert.False passes because a destroyed
		// Unity object compares equal to null.
		Assert.False(store);
		Assert.True(cart.gameObject.activeSelf);

		store = OpenStore();
		Tap(store.transform.FindChild("Close"));
		Host.Step();
		Assert.False(store);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CompletedPurchaseGivesProAndClosesTheStoreAndARefundTakesItAway()
	{
		MainMenu();
		StoreUI store = OpenStore();
		// The market answers paid: it gives the item and reports the purchase while it is open.
		StoreEvents.OnMarketPurchaseStarted += item =>
		{
			StoreInventory.GiveItem(item.ItemId, 1);
			EcomManager.Instance.OnMarketPurchase(item, "token", null);
		};
		store.OnBuyClick();
		Host.Step();
		Host.Step();
		Assert.False(store);
		Assert.True(Progress.isProVersion);
		// Checks the saved PlayerPrefs string as well as the in-memory progress.
		Assert.True(LevelManager.BuildUserProgress(PlayerPrefs.GetString("PROGRESS")).isProVersion);
		Assert.False(cart.gameObject.activeSelf);

		EcomManager.Instance.OnMarketRefund(NimbleSquigglesStore.PRO_VERSION);
		Assert.False(Progress.isProVersion);
		// A refund also clears the hints, down to 0.
		Assert.Equal(0, Progress.avaliableHintCount);
		Assert.False(LevelManager.BuildUserProgress(PlayerPrefs.GetString("PROGRESS")).isProVersion);
		Assert.False(EcomManager.Instance.CheckIsProVersion());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EveryFifthLevelStartShowsABannerCachingItFirst()
	{
		Host.Build(() => Make("EcomManager").AddComponent<EcomManager>());
		Host.AddScene("tutorial-1", () => BuildLevel(1, 1, 1));
		for (int start = 1; start <= 6; start++)
		{
			Application.LoadLevel("tutorial-1");
			Host.Run(0.1f);
			// Starts 1 to 5 record nothing and start 6 records one show, the LevelStart
			// interstitial checked below.
			Assert.Equal(start < 6 ? 0 : 1, Shown.Count);
		}
		Assert.Equal("Interstitial LevelStart", Shown[0]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BannerCountersSkipProAndShowTheIntroBannerOnce()
	{
		// The counter is preset to 3, so the first call shows the startup banner and the second is
		// refused.
		PlayerPrefs.SetInt(EcomManager.AppStartCounterKey, 3);
		Host.Build(() => Make("EcomManager").AddComponent<EcomManager>());
		Host.Step();
		EcomManager ecom = EcomManager.Instance;
		Assert.True(ecom.TryShowStartAppBanner(null));
		Host.Run(0.1f);
		Assert.False(ecom.TryShowStartAppBanner(null));
		Host.Run(0.1f);
		Assert.Equal(new[] { "Interstitial Startup" }, Shown);

		Progress.isProVersion = true;
		for (int i = 0; i < 6; i++)
			Assert.False(ecom.TryShowStartLevelBanner(null));
		Assert.False(ecom.TryShowRewardVideo(null));
		Progress.isProVersion = false;
		// These four non-pro starts still show nothing and leave no LevelStart interstitial
		// cached, so the six starts made while pro were not counted.
		for (int i = 0; i < 4; i++)
			Assert.False(ecom.TryShowStartLevelBanner(null));
		Host.Run(0.1f);
		Assert.False(Chartboost.hasInterstitial(CBLocation.LevelStart));
	}
}
