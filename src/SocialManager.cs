/*
 * Connects the game to Google Play Games and Upsight for sign-in, cloud saves of player progress,
 * achievements and content requests. Start makes Play Games the active social platform, tries a
 * silent sign-in and, on success, loads the default save slot. The platform then calls back
 * OnStateLoaded, OnStateConflict or OnStateSaved on this object. Loaded data is merged into
 * LevelManager, and conflicting local and server copies are merged into one before being returned.
 * Achievements are reported complete only once a count reaches a threshold, and nothing is
 * reported while the user is signed out.
 */
using System;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class SocialManager : Singleton<SocialManager>, OnStateLoadedListener
{
    /// <summary>
    /// The Progress methods check their counts against these thresholds, and reaching one reports
    /// the matching achievement as complete.
    /// </summary>
    public const int Perfectionism_I = 10;
    public const int Perfectionism_II = 25;
    public const int Perfectionism_III = 50;
    public const int Haste_I = 10;
    public const int Haste_II = 25;
    public const int Haste_III = 50;
    public const int Nimble_Master_Count = 60;
    public const int Saviour_I = 100;
    public const int Saviour_II = 250;
    public const int Saviour_III = 500;
    public const int Saviour_IV = 1000;

	/// <summary>
	/// The cloud slot loaded after sign-in, the only slot OnStateLoaded accepts and the slot
	/// SaveProgress writes.
	/// </summary>
	public static int DefaultSaveSlot = 0;

    public string playhavenAndroidAppToken;
    public string playhavenAndroidAppSecret;
    public string playhavenIosAppToken;
    public string playhavenIosAppSecret;

	
	//User Achievement IDs
	public string AchievementNowYouKnow = "ACHIEVEMENT_ID_NOW_YOU_KNOW";
	public string AchievementFirstBlood = "ACHIEVEMENT_ID_FIRST_BLOOD";
	public string AchievementPerfectionismI = "ACHIEVEMENT_ID_PERFECTIONISM_I";
	public string AchievementPerfectionismII = "ACHIEVEMENT_ID_PERFECTIONISM_II";
	public string AchievementPerfectionismIII = "ACHIEVEMENT_ID_PERFECTIONISM_III";
	public string AchievementHasteI = "ACHIEVEMENT_ID_HASTE_I";
	public string AchievementHasteII = "ACHIEVEMENT_ID_HASTE_II";
	public string AchievementHasteIII = "ACHIEVEMENT_ID_HASTE_III";
	public string AchievementSaviourI = "ACHIEVEMENT_ID_SAVIOUR_I";
	public string AchievementSaviourII = "ACHIEVEMENT_ID_SAVIOUR_II";
	public string AchievementSaviourIII = "ACHIEVEMENT_ID_SAVIOUR_III";
    public string AchievementSaviourIV = "ACHIEVEMENT_ID_SAVIOUR_IV";
    public string AchievementNimbleMaster = "ACHIEVEMENT_ID_NIMBLE_MASTER";

    /// <summary>
    /// True only while Play Games reports a signed-in user. Every report and save checks it first.
    /// </summary>
    public bool isServiceReady
    {
        get
        {
            return PlayPlatform.IsAuthenticated();
        }
    }

    /// <summary>
    /// Casts Social.Active, so it only works after PlayGamesPlatform.Activate in Start has made
    /// Play Games the active platform.
    /// </summary>
    public PlayGamesPlatform PlayPlatform
    {
        get
        {
            return (PlayGamesPlatform) Social.Active;
        }
    }
	
	/// <summary>
	/// Kept alive across scene loads, so the sign-in state and the listeners stay on one instance.
	/// </summary>
	public override void Awake ()
	{
		base.Awake();
        DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		PlayGamesPlatform.Activate();

        Upsight.init(playhavenAndroidAppToken, playhavenAndroidAppSecret, null);

        // Signs in silently (second argument true), so no prompt appears at launch; a success then
        // loads the save slot.
        if (!isServiceReady)
        {
            PlayPlatform.Authenticate(SilentProcessAuthentication, true);
        }
        else
        {
            Debug.Log("Google Play Games is ready from start");
        }
        
        Upsight.requestAppOpen();

        UpsightManager.badgeCountRequestSucceededEvent += ShowNotificationBadgeCountMethod;
    }

    /// <summary>
    /// pauseStatus false means the app is resuming, so the app-open request and the badge count for
    /// the more_games placement are sent again.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            Upsight.requestAppOpen();
            Upsight.getContentBadgeNumber("more_games");
        }
    }

    /// <summary>
    /// Only a successful sign-in loads cloud state. The other branches just log whether the user
    /// setting allows sign-in and the network is reachable.
    /// </summary>
    private void SilentProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Google Play Games authenticated");
            ((PlayGamesPlatform) Social.Active).LoadState(DefaultSaveSlot, this);
        }
        else if (Singleton<UserSettings>.Instance.IsGameCenterAllowed() && Application.internetReachability != NetworkReachability.NotReachable)
        {
            Debug.Log("Init Google Play Games with popup");
        }
        else
        {
            Debug.Log("Google Play Games is not allowed to init");
        }
    }

    /// <summary>
    /// On failure, records in UserSettings that the service is not allowed.
    /// </summary>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Google Play Games authenticated");
            ((PlayGamesPlatform) Social.Active).LoadState(DefaultSaveSlot, this);
        }
        else
        {
            Debug.Log("Google Play Games failed to authenticate");
            Singleton<UserSettings>.Instance.SetIsGameCenterAllowed(false);
        }
    }

    /// <summary>
    /// Serialises the progress through LevelManager and logs the bytes as UTF-8 text. When the user
    /// is signed out, nothing is sent or kept for later.
    /// </summary>
    public void SaveProgress(UserProgress progress)
    {
        if (isServiceReady)
        {
            byte[] data = LevelManager.BuildUserProgressBytes(progress);
            Debug.Log("Save progress to cloud: " + Encoding.UTF8.GetString(data));
            ((PlayGamesPlatform) Social.Active).UpdateState(DefaultSaveSlot, data, this);
        }
    }

    public void UnlockAchievementNowYouKnow()
	{
		if (!isServiceReady) {
			return;
		}
        Debug.Log("Achievement unlock NowYouKnow");
        // A value of 100 reports the achievement as fully complete. The result callback is empty,
        // so the outcome is ignored.
        Social.ReportProgress(AchievementNowYouKnow, 100, (bool success) => { });
	}

    public void UnlockAchievementFirstBlood()
	{
		if (!isServiceReady) {
			return;
		}
        
        Debug.Log("Achievement unlock FirstBlood");
        Social.ReportProgress(AchievementFirstBlood, 100, (bool success) => { });
	}
	
	public void ProgressAchievementPerfectionism(int number)
	{
		if (!isServiceReady) {
			return;
		}
        Debug.Log("Progress Achievement Perfectionism");

        // Every tier is checked against the same count: a count of 30 completes the 10 and 25
        // tiers and leaves the 50 tier alone.
        ProgressAchievement(AchievementPerfectionismI, number, Perfectionism_I, (bool success) => { });
        ProgressAchievement(AchievementPerfectionismII, number, Perfectionism_II, (bool success) => { });
        ProgressAchievement(AchievementPerfectionismIII, number, Perfectionism_III, (bool success) => { });
	}
	
	public void ProgressAchievementHaste(int number)
	{
		if (!isServiceReady) {
			return;
		}
        Debug.Log("Progress Achievement Haste");

        ProgressAchievement(AchievementHasteI, number, Haste_I, (bool success) => { });
        ProgressAchievement(AchievementHasteII, number, Haste_II, (bool success) => { });
        ProgressAchievement(AchievementHasteIII, number, Haste_III, (bool success) => { });
        // Nimble Master uses the same count as Haste, with its own threshold of 60.
        ProgressAchievement(AchievementNimbleMaster, number, Nimble_Master_Count, (bool success) => { });
	}
	
	public void ProgressAchievementSaviour(int number)
	{
		if (!isServiceReady) {
			return;
		}

        Debug.Log("Progress Achievement Saviour");

        ProgressAchievement(AchievementSaviourI, number, Saviour_I, (bool success) => { });
        ProgressAchievement(AchievementSaviourII, number, Saviour_II, (bool success) => { });
        ProgressAchievement(AchievementSaviourIII, number, Saviour_III, (bool success) => { });
        ProgressAchievement(AchievementSaviourIV, number, Saviour_IV, (bool success) => { });
	}

    /// <summary>
    /// Sends no partial progress: below maxValue nothing is reported, and at or above it the
    /// achievement is reported as 100 percent, again on every later call.
    /// </summary>
    private void ProgressAchievement(string achievementID, int value, int maxValue, Action<bool> handler)
    {
        if (value >= maxValue)
        {
            Social.ReportProgress(achievementID, 100, handler);
        }
    }

    /// <summary>
    /// Uses only a successful, non-empty load of the default slot. Any exception from parsing or
    /// merging is caught and dropped.
    /// </summary>
    public void OnStateLoaded(bool success, int slot, byte[] data)
    {
        if (success && slot == DefaultSaveSlot && data != null && data.Length > 0)
        {
            Debug.Log("Load progress from cloud: " + Encoding.UTF8.GetString(data));
            try
            {
                LevelManager.Instance.MergeProgress(LevelManager.BuildUserProgress(data));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Returns the bytes the service should keep, and each case logs a design event tagged Type A
    /// to D. If both copies are null the result is null. If one is null, the other side is returned
    /// unchanged. If both exist, both are parsed, the server copy is merged into the local one, and
    /// the result is validated by LevelManager and serialised back.
    /// </summary>
    public byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData)
    {
        
        if (localData == null && serverData == null)
        {
            Debug.Log("Load progress from cloud conflict. Result null");
            GA.API.Design.NewEvent(SettingsManager.Instance.UserEvent + ":" + SettingsManager.Instance.CloudConflictEvent + ":Type A");

            return null;
        }
        if (localData == null)
        {
            Debug.Log("Load progress from cloud conflict. User Server data: " + Encoding.UTF8.GetString(serverData));
            GA.API.Design.NewEvent(SettingsManager.Instance.UserEvent + ":" + SettingsManager.Instance.CloudConflictEvent + ":Type B");
            return serverData;
        }
        if (serverData == null)
        {
            Debug.Log("Load progress from cloud conflict. Use Local data: " + Encoding.UTF8.GetString(localData));
            GA.API.Design.NewEvent(SettingsManager.Instance.UserEvent + ":" + SettingsManager.Instance.CloudConflictEvent + ":Type C");
            return localData;
        }
        Debug.Log("Load progress from cloud conflict. Local: " + Encoding.UTF8.GetString(localData) + " Server: " + Encoding.UTF8.GetString(serverData));
        GA.API.Design.NewEvent(SettingsManager.Instance.UserEvent + ":" + SettingsManager.Instance.CloudConflictEvent + ":Type D");
        UserProgress local = LevelManager.BuildUserProgress(localData);
        UserProgress server = LevelManager.BuildUserProgress(serverData);
        local.Merge(server);
	    return LevelManager.BuildUserProgressBytes(LevelManager.Instance.ValidateProgress(local));
    }

    public void OnStateSaved(bool success, int slot)
    {
        if (success)
        {
            Debug.Log("Save state to cloud");
        }
        else
        {
            Debug.Log("Faild to save state to cloud");
        }
    }

    #region Button Action

    void ShowNotificationBadgeCountMethod(int badgeCount)
    {
        Debug.Log("Show notification badge count " + badgeCount);
    }

    /// <summary>
    /// Always logs the design event. When signed in it shows the achievements UI at once. Otherwise
    /// it starts a non-silent sign-in (second argument false), and a success loads the save slot
    /// and then shows the UI.
    /// </summary>
    public void ShowAchievementsList()
    {
        GA.API.Design.NewEvent(SettingsManager.Instance.UserEvent + ":" + SettingsManager.Instance.AchivementsListEvent);
		if (isServiceReady) {
			Social.ShowAchievementsUI();
		} else {
			PlayPlatform.Authenticate((bool success) => {
                if (success)
                {
                    Debug.Log("Google Play Games authenticated");
                    ((PlayGamesPlatform) Social.Active).LoadState(DefaultSaveSlot, this);
                    Social.ShowAchievementsUI();
                }
                else
                {
                    Debug.Log("Google Play Games failed to authenticate");
                    Singleton<UserSettings>.Instance.SetIsGameCenterAllowed(false);
                }
                return;
			} , false);
		}
    }
    #endregion
}
