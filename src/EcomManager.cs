/*
 * Handles in-app purchases through the Soomla store and interstitial and rewarded-video ads
 * through the Chartboost SDK, as a singleton kept across scene loads. A caller starts an action
 * with a Try, Buy or Restore method, which stores the caller's dispatcher in one slot per kind.
 * Static SDK events subscribed in `OnEnable` forward to that slot, and failure, dismissal or
 * finish events clear it. Pro status is read from `LevelManager`'s saved user progress; it blocks
 * every ad path and is set by purchase events and cleared by refund events. Ad frequency is
 * limited by an app-start counter saved in `PlayerPrefs` and an in-memory level-start counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using Soomla;

public class EcomManager : Singleton<EcomManager> {
	/// <summary>
	/// `PlayerPrefs` key under which `appStartCounter` survives between launches.
	/// </summary>
	public const string AppStartCounterKey = "app_start_counter";

	/// <summary>
	/// Startup interstitials are allowed once the saved launch count reaches this value, i.e. from
	/// the fourth non-pro launch on.
	/// </summary>
	public const int StartAppBannerPeriod = 4;
	/// <summary>
	/// Number of `TryShowStartLevelBanner` calls that must accumulate before a level-start
	/// interstitial is attempted.
	/// </summary>
	public const int StartLevelBannerPeriod = 5;

	/// <summary>
	/// These SDK objects can be assigned in the scene; otherwise `Awake` instantiates them from
	/// `Resources`.
	/// </summary>
	public StoreEvents storeEvents;
	public CoreEvents coreEvents;
	public ChartboostSDK.Chartboost chartboost;
	
	/// <summary>
	/// Set only when a Startup interstitial is actually displayed, and held for this session only.
	/// </summary>
	private bool wasIntroBannerShown = false;
	private int startLevelCounter = 0;
	private int appStartCounter = 0;
	/// <summary>
	/// Each slot holds at most one dispatcher; starting a second action of the same kind before the
	/// first ends replaces the earlier one, which then gets no further events.
	/// </summary>
	private IBannerDispatcher bannerDispatcher = null;
	private IRewardVideoDispatcher rewardDispatcher = null;
	private IMarketPurchesDispatcher purchesDispatcher = null;
	private ITransactionRestoreDispatcher restoreDispatcher = null;

	public override void Awake()
	{
		base.Awake();
		// The SDK objects are parented below, so keeping this object alive across scene loads
		// keeps them alive too.
		DontDestroyOnLoad(gameObject);
		if (!storeEvents)
		{
			GameObject instance = Instantiate(Resources.Load("StoreEvents")) as GameObject;
			storeEvents = instance.GetComponent<StoreEvents>();
			storeEvents.transform.parent = this.transform;
		}
		if (!coreEvents)
		{
			GameObject instance = Instantiate(Resources.Load("CoreEvents")) as GameObject;
			coreEvents = instance.GetComponent<CoreEvents>();
			coreEvents.transform.parent = this.transform;
		}
		if (!chartboost)
		{
			GameObject instance = Instantiate(Resources.Load("Chartboost")) as GameObject;
			chartboost = instance.GetComponent<ChartboostSDK.Chartboost>();
			chartboost.transform.parent = this.transform;
		}
	}

	public void Start()
	{
		Debug.Log("initialized Soomla");
		SoomlaStore.Initialize(new NimbleSquigglesStore());

		// Pro users never have their launches counted, so their stored count stays unchanged.
		if (!IsProVersion())
		{
			// Load before incrementing so the count grows across launches, e.g. stored 3 becomes
			// 4, which meets `StartAppBannerPeriod`.
			LoadUserData();
			++appStartCounter;
			SaveUserData();
		}
	}

	/// <summary>
	/// Tries to show banner.
	/// </summary>
	/// <param name="dispatcher">Dispatcher.</param>
	/// <returns>True if banner will be shown, false otherwise</returns>
	public bool TryShowStartAppBanner(IBannerDispatcher dispatcher)
	{
		// Three gates in order: pro status, whether a Startup interstitial already displayed this
		// session, and the launch count.
		if (IsProVersion()) {
			Debug.Log("Don't show StartApp banner on pro version");
			return false;
		}
		if (wasIntroBannerShown) {
			Debug.Log("Don't show StartApp banner for second time");
			return false;
		}
		if (appStartCounter < StartAppBannerPeriod)
		{
							Debug.Log(string.Format("Too early to show StartApp banner. Counter {0} of {1}", appStartCounter, StartAppBannerPeriod));
			return false; 
		}
		
		Debug.Log("Show StartApp banner.");
		// Unlike the level-start path, this does not check for a cached ad. Returning true means
		// only that a show was requested; a load failure reaches the dispatcher through
		// `didFailToLoadInterstitial`. Because `wasIntroBannerShown` is set only on display, a
		// failed show lets a later call try again.
		bannerDispatcher = dispatcher;
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Startup);

		return true;
	}

	/// <summary>
	/// Tries to show the start level banner. Return true if banner will be shown.
	/// </summary>
	/// <param name="dispatcher">Dispatcher.</param>
	/// <returns>True if banner will be shown, false otherwise</returns>
	public bool TryShowStartLevelBanner(IBannerDispatcher dispatcher)
	{
		if (IsProVersion()) {
			return false;
		}
		// The counter increases on every non-pro call, including calls that return false.
		++startLevelCounter;
		// With a period of 5, calls 1 to 4 return false and call 5 attempts a show.
		if (startLevelCounter < StartLevelBannerPeriod)
		{
					Debug.Log(string.Format("Don't show LevelStart. Counter is {0} of {1}", startLevelCounter, StartLevelBannerPeriod));			
			return false; 
		}
		if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.LevelStart))
		{
			Debug.Log("Show LevelStart banner");				
			
			bannerDispatcher = dispatcher;				
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.LevelStart);	
			// The counter resets only after a show is requested, so an uncached call 5 leaves it
			// at 5, and call 6 checks the cache again.
			startLevelCounter = 0;
			return true;
		} else {
			Debug.Log("LevelStart banner is not cached. Caching...");
			// Asks the SDK to load the ad so that a later call can find it in the cache.
			ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.LevelStart);
			return false;
		}
	}

	/// <summary>
	/// Tries to show reward video.
	/// </summary>
	/// <param name="dispatcher">Dispatcher.</param>
	/// <returns>True if reward video will be shown, false otherwise</returns>
	public bool TryShowRewardVideo(IRewardVideoDispatcher dispatcher)
	{		
		if (IsProVersion()) {
			// pro version doesn't require reward video
			Debug.Log("Don't show reward video for pro version.");
			return false;
		}
		Debug.Log("Show reward video.");
		// The outcome, including the granted reward, arrives through the rewarded-video events
		// below, all of which use this one slot.
		rewardDispatcher = dispatcher;		
		ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.IAPStore);

		return true;
	}

	/// <summary>
	/// Reads the store balance, whereas `IsProVersion` reads the saved progress flag.
	/// `GiveProVersion` changes only the balance, so the two can differ.
	/// </summary>
	public bool CheckIsProVersion() {
		return StoreInventory.GetItemBalance("com.melvifen.squiggle.pro_version") > 0;
	}

	public bool IsProVersion() {
		// Every ad gate and the should-display callbacks rely on this saved flag.
		return LevelManager.Instance.GetUserProgress().isProVersion;
	}

	public void GiveProVersion() {
		Debug.Log ("Give PRO version to user");
		StoreInventory.GiveItem("com.melvifen.squiggle.pro_version", 1);
		// The event string is built by joining `SettingsManager` names with colons, e.g. "A:B".
		GA.API.Design.NewEvent(string.Format("{0}:{1}", SettingsManager.Instance.EcomEvent, SettingsManager.Instance.UpgradeToProEvent));
	}

	public void BuyProVersion(IMarketPurchesDispatcher dispatcher) {
		// The result reaches this dispatcher through the `OnMarket*` handlers.
		purchesDispatcher = dispatcher;
		StoreInventory.BuyItem("com.melvifen.squiggle.pro_version");		
	}

	public MarketItem GetProVersionInfo() {
		// Any exception, such as the item being absent or its purchase type not being a market
		// purchase, yields null, so callers must handle a null result.
		try {
			PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId("com.melvifen.squiggle.pro_version");
			PurchaseWithMarket market = ((item.PurchaseType as PurchaseWithMarket));
			MarketItem marketItem = market.MarketItem;
			return marketItem;
		} catch (Exception) {
			return null;
		}
	}

	public bool AreTransactionsRestored() {
		// Delegates to `SoomlaStore.TransactionsAlreadyRestored`.
		return SoomlaStore.TransactionsAlreadyRestored();
	}

	public void DropStartAppCounter()
	{
		// Resets only the in-memory value; `PlayerPrefs` keeps the stored count until the next
		// `SaveUserData`.
		appStartCounter = 0;
	}

	public void DropStartLevelCounter()
	{
		startLevelCounter = 0;
	}

	#region monobehaviour
	
	/// <summary>
	/// The SDK events are static and keep a reference to this object, so each `+=` here needs the
	/// matching `-=` in `OnDisable`.
	/// </summary>
	void OnEnable() { 
		StoreEvents.OnSoomlaStoreInitialized += new StoreEvents.Action(OnSoomlaStoreInitialized);
		StoreEvents.OnMarketRefund             += OnMarketRefund;
		StoreEvents.OnMarketPurchase           += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled  += OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchaseStarted    += OnMarketPurchaseStarted;
		StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;	
		ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;	
		ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
		ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;			
		ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
		ChartboostSDK.Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;			
		ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;		
		
		ChartboostSDK.Chartboost.didFailToRecordClick += didFailToRecordClick;
		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;			
	}
	
	void OnDisable() {
		// Removing a newly created delegate works because delegates compare equal when they share
		// a target and method.
		StoreEvents.OnSoomlaStoreInitialized -= new StoreEvents.Action(OnSoomlaStoreInitialized);
		StoreEvents.OnMarketRefund             -= OnMarketRefund;
		StoreEvents.OnMarketPurchase           -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled  -= OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchaseStarted    -= OnMarketPurchaseStarted;
		StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
		ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;	
		ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;	
		ChartboostSDK.Chartboost.didCloseInterstitial -= didCloseInterstitial;
		ChartboostSDK.Chartboost.didClickInterstitial -= didClickInterstitial;			
		ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
		ChartboostSDK.Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;			
		ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;		
		
		ChartboostSDK.Chartboost.didFailToRecordClick -= didFailToRecordClick;
		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		ChartboostSDK.Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		ChartboostSDK.Chartboost.shouldDisplayRewardedVideo-= shouldDisplayRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;		
	}
	
	#endregion
	
	#region Store stuff
	public void OnSoomlaStoreInitialized() {
		Debug.Log ("Soomla store initialized");
		LevelManager lvl = LevelManager.Instance;
	}

	public void OnMarketPurchaseCancelled(PurchasableVirtualItem item) {
		Debug.Log ("Purchase cancelled: " + item.ItemId);
		// Cancellation ends the purchase, so the slot is cleared after forwarding.
		if (purchesDispatcher != null) {
			purchesDispatcher.OnMarketPurchaseCancelled(item);
		}
		purchesDispatcher = null;
	}

	public void OnMarketPurchaseStarted(PurchasableVirtualItem item) {
		Debug.Log ("Purchase started: " + item.ItemId);
		// A started purchase leaves the slot set, so the final event still reaches the same
		// dispatcher.
		if (purchesDispatcher != null) {
			purchesDispatcher.OnMarketPurchaseStarted(item);
		}
	}

	public void OnMarketRefund(PurchasableVirtualItem item) {
		Debug.Log ("Purchase refund: " + item.ItemId);
		if (purchesDispatcher != null) {
			purchesDispatcher.OnMarketRefund(item);
		}

		// A refund of the pro item revokes the pro flag and also zeroes the hint count, then saves
		// before the store balance is adjusted.
		if (item.ItemId == "com.melvifen.squiggle.pro_version") {
			LevelManager.Instance.GetUserProgress().isProVersion = false;
			LevelManager.Instance.GetUserProgress().avaliableHintCount = 0;
			LevelManager.Instance.SaveUserProgress();
			// reset storage for PRO version
			if (StoreInventory.GetItemBalance("com.melvifen.squiggle.pro_version") != 0) {
				StoreInventory.TakeItem("com.melvifen.squiggle.pro_version", 1);
			}
		}
		purchesDispatcher = null;
		// Every refund, whatever the item, is reported with the fail event.
		GA.API.Design.NewEvent(string.Format("{0}:{1}:{2}", SettingsManager.Instance.EcomEvent, SettingsManager.Instance.BuyProEvent, SettingsManager.Instance.FailEvent));
	}

	public void OnMarketPurchase(PurchasableVirtualItem item, string token, Dictionary<string, string> aditionaldata) {
		Debug.Log ("Purchase complete: " + item.ItemId);
		if (purchesDispatcher != null) {
			purchesDispatcher.OnMarketPurchase(item, token, aditionaldata);
		}

		// Only the pro item changes saved progress; other items are just forwarded.
		if (item.ItemId == "com.melvifen.squiggle.pro_version") {
			LevelManager.Instance.GetUserProgress().isProVersion = true;
			LevelManager.Instance.SaveUserProgress();
		}
		purchesDispatcher = null;
		// The success event is sent for every completed purchase, not only the pro item.
		GA.API.Design.NewEvent(string.Format("{0}:{1}:{2}", SettingsManager.Instance.EcomEvent, SettingsManager.Instance.BuyProEvent, SettingsManager.Instance.SuccessEvent));
	}

	void OnRestoreTransactionsFinished(bool success) {
		Debug.Log("Restore finished: " + success);
		if (restoreDispatcher != null) {
			restoreDispatcher.OnRestoreTransactionsFinished(success);
		}
		// Sent whether `success` is true or false.
		GA.API.Design.NewEvent(string.Format("{0}:{1}", SettingsManager.Instance.EcomEvent, SettingsManager.Instance.RestoreEvent));
		restoreDispatcher = null;
	}

	void OnRestoreTransactionsStarted() {
		Debug.Log ("Start restore.");
		if (restoreDispatcher != null) {
			restoreDispatcher.OnRestoreTransactionsStarted();
		}
	}

	public void RestoreTransactions(ITransactionRestoreDispatcher dispatcher) {
		// Set before calling the store so that the started and finished events can find the
		// dispatcher.
		restoreDispatcher = dispatcher;
		SoomlaStore.RestoreTransactions();
	}

	#endregion


	#region Ads stuff
	private void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		Debug.Log( string.Format("didFailToLoadInterstitial: {0} at location {1}", error , location));

		if (bannerDispatcher != null) {
			bannerDispatcher.OnFail(location, error);
		}
		// A failed load ends the interstitial, so the slot is cleared.
		bannerDispatcher = null;
	}

	private void didDismissInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didDismissInterstitial: " + location);

		if (bannerDispatcher != null) {
			bannerDispatcher.OnDissmised(location);
		}
		bannerDispatcher = null;
	}

	private void didCloseInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didCloseInterstitial: " + location);

		// Close leaves the slot set; only dismissal or failure clears it.
		if (bannerDispatcher != null) {
			bannerDispatcher.OnClose(location);
		}
	}

	private void didClickInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didClickInterstitial: " + location);

		if (bannerDispatcher != null) {
			bannerDispatcher.OnClick(location);
		}
	}

	private void didCacheInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didCacheInterstitial: " + location);
	}

	private bool shouldDisplayInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "shouldDisplayInterstitial: " + location);
		// Second guard: even a show requested elsewhere is refused for pro users.
		return !IsProVersion();
	}

	private void didDisplayInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didDisplayInterstitial: " + location);
		// This is where the Startup interstitial is marked as shown, which blocks further
		// `TryShowStartAppBanner` calls this session.
		if (location == ChartboostSDK.CBLocation.Startup)
			wasIntroBannerShown = true;
		if (bannerDispatcher != null) {
			bannerDispatcher.OnShow(location);
		}
	}
	#endregion

	#region Video Ads stuff
	private void didFailToRecordClick(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		Debug.Log( string.Format("didFailToRecordClick: {0} at location: {1}", error, location));
	}

	private void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		Debug.Log( string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
		if (rewardDispatcher != null) {
			// The fail event is sent only when a dispatcher was waiting.
			rewardDispatcher.OnFail(location, error);
			GA.API.Design.NewEvent(string.Format("{0}:{1}:{2}", SettingsManager.Instance.EcomEvent, SettingsManager.Instance.GetFreeHintEvent, SettingsManager.Instance.FailEvent));
		}
		rewardDispatcher = null;
	}	

	private void didDismissRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didDismissRewardedVideo: " + location);
		if (rewardDispatcher != null) {
			rewardDispatcher.OnDissmised(location);
		}
		rewardDispatcher = null;
	}	

	private void didCloseRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didCloseRewardedVideo: " + location);
		if (rewardDispatcher != null) {
			rewardDispatcher.OnClose(location);
		}
		rewardDispatcher = null;
	}	

	private void didClickRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didClickRewardedVideo: " + location);
		if (rewardDispatcher != null) {
			rewardDispatcher.OnClick(location);
		}
	}

	private void didCacheRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "didCacheRewardedVideo: " + location);
	}

	private bool shouldDisplayRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log( "shouldDisplayRewardedVideo: " + location);
		// Refuses display for pro users, like `shouldDisplayInterstitial`.
		return !IsProVersion();
	}

	private void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
	{
		Debug.Log( string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
		if (IsProVersion()) {
			// if for some reason (hacking?!) we got into this place with PRO version, consume reward anyway
			LevelManager.Instance.GetUserProgress().avaliableHintCount = 0;
		} else {
			// Adds the SDK's reward to the saved hints, e.g. 2 hints plus a reward of 1 gives 3.
			LevelManager.Instance.GetUserProgress().avaliableHintCount += reward;
		}
		// Saving before notifying means the dispatcher sees the updated hint count. The slot stays
		// set until a close or dismiss event arrives.
		LevelManager.Instance.SaveUserProgress();
		if (rewardDispatcher != null) {
			rewardDispatcher.OnCompleted(location, reward);
		}	
		GA.API.Design.NewEvent(string.Format("{0}:{1}:{2}", SettingsManager.Instance.EcomEvent, SettingsManager.Instance.GetFreeHintEvent, SettingsManager.Instance.CompletedEvent));
	}

	private void didDisplayRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didDisplayRewardedVideo: " + location);
		if (rewardDispatcher != null) {
			rewardDispatcher.OnShow(location);
		}
		// Sent on every display, whether or not a dispatcher is waiting.
		GA.API.Design.NewEvent(string.Format("{0}:{1}:{2}", SettingsManager.Instance.EcomEvent, SettingsManager.Instance.GetFreeHintEvent, SettingsManager.Instance.SuccessEvent));
	}
	#endregion

	#region IO
	private void LoadUserData()
	{
		// Defaults to 0 on the first launch, when no value has been stored.
		appStartCounter = PlayerPrefs.GetInt(AppStartCounterKey, 0);
	}

	private void SaveUserData()
	{		
		PlayerPrefs.SetInt(AppStartCounterKey, appStartCounter);
	}
	#endregion
}
