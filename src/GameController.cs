/*
 * Runs one play session of a level. Touches move a gravity point, while collected and dead blot
 * counts feed user progress and achievements. The first accepted touch creates the
 * MainGravityPoint, adds it to gravitySources and starts the timer, so level time is measured from
 * that touch. Setting blotCollected moves state to GotRequiredBlot and then to a finished state.
 * That saves level progress, sends analytics and shows the victory animators created in Awake.
 * StateExtensions decides which states accept touches and which count as finished.
 */
using UnityEngine;

public class GameController : AbstractGameController, ITouchTargetedDelegate
{
	public enum State
	{
		Normal,
		Paused,
		GotRequiredBlot,
		FinishedPerfect,
		FinishedSuperPerfect
	}

	public int blotRequired = 1;

	public int blotPerfect = 1;

	public float perfectTime = 1f;

	private LevelSolution _solution;

	private GameObject perfectPrefab;

	private GameObject superPerfectPrefab;

	public State state;

	[System.NonSerialized]
	public MainGravityPoint mainPoint;

	private State beforePause;

	private int _blotCollected;

	/// <summary>
	/// -1 means "not frozen yet". It is set once, when the perfect count is reached.
	/// </summary>
	private float _levelTimePlayed = -1f;

	/// <summary>
	/// -1 until InitTimer runs on the first accepted touch.
	/// </summary>
	private float _timeTracker = -1f;

	private int _blotDead;

	private static GameController _instance;

	public LevelSolution Solution
	{
		get
		{
			if (_solution == null)
			{
				_solution = GetComponent<LevelSolution>();
			}
			return _solution;
		}
	}

	public void Pause()
	{
		beforePause = state;
		state = State.Paused;
	}

	public void Resume()
	{
		state = beforePause;
	}

	public override int blotCollected
	{
		get
		{
			return _blotCollected;
		}
		set
		{
			// Only the difference from the previous value is added to the stored total, so setting
			// the same value twice adds nothing.
			LevelManager.Instance.GetUserProgress().collectedBlots += value - _blotCollected;
			Singleton<SocialManager>.Instance.ProgressAchievementSaviour(LevelManager.Instance.GetUserProgress().collectedBlots);
			_blotCollected = value;
			// These are exact equality checks, so each branch fires only on the assignment that
			// lands on that count. If blotRequired equals blotPerfect, both run in the same set
			// and the finished state is the one that remains.
			if (_blotCollected == blotRequired)
			{
				state = State.GotRequiredBlot;
				ProcessComplition();
			}
			if (_blotCollected == blotPerfect)
			{
				// Time is frozen here, so the getter on the next line returns it. For example, a
				// first touch at 2.0s and the last blot at 2.8s give 0.8, which is super perfect
				// when perfectTime is 1.
				_levelTimePlayed = Time.timeSinceLevelLoad - _timeTracker;
				state = levelTimePlayed <= perfectTime ? State.FinishedSuperPerfect : State.FinishedPerfect;
				if (Solution != null)
				{
					Solution.Stop();
				}
				ProcessVictory();
			}
		}
	}

	public float levelTimePlayed
	{
		get
		{
			// Returns the frozen time after the perfect count, the live elapsed time while
			// playing, and 0 before the first touch.
			if (_levelTimePlayed > 0f)
			{
				return _levelTimePlayed;
			}
			if (_timeTracker > 0f)
			{
				return Time.timeSinceLevelLoad - _timeTracker;
			}
			return 0f;
		}
	}

	public override int blotDead
	{
		get
		{
			return _blotDead;
		}
		set
		{
			// The check reads the stored total before the increment below, so the first-death
			// achievement fires only while that total is still 0.
			if (LevelManager.Instance.GetUserProgress().deadBlots == 0)
			{
				Singleton<SocialManager>.Instance.UnlockAchievementFirstBlood();
			}
			LevelManager.Instance.GetUserProgress().deadBlots += value - _blotDead;
			_blotDead = value;
		}
	}

	public static GameController Instance
	{
		get
		{
			// Unity's bool conversion also treats a destroyed controller as missing, so a stale
			// reference is looked up again.
			if (!_instance)
			{
				_instance = Object.FindObjectOfType<GameController>();
			}
			return _instance;
		}
	}

	public void Awake()
	{
		Singleton<TouchDispatcher>.Instance.addTargetedDelegate(this, 6000, false);
		// Both animators are created hidden. PlayVitoryAnimation later finds the RateMe child
		// through the "(Clone)" name Unity gives this instance.
		perfectPrefab = Object.Instantiate(Resources.Load("PerfectAnimator")) as GameObject;
		perfectPrefab.SetActive(false);
		superPerfectPrefab = Object.Instantiate(Resources.Load("SuperPerfectAnimator")) as GameObject;
		superPerfectPrefab.SetActive(false);
	}

	public void Start()
	{
		if (!Solution.isPlay)
		{
			Singleton<EcomManager>.Instance.TryShowStartLevelBanner(null);
		}
	}

	private void InitTimer()
	{
		_timeTracker = Time.timeSinceLevelLoad;
	}

	private void OnDestroy()
	{
		if (Singleton<TouchDispatcher>.Instance != null)
		{
			Singleton<TouchDispatcher>.Instance.removeDelegate(this);
		}
	}

	public bool TouchBegan(Vector2 position, int fingerId)
	{
		// Screen coordinates are converted to world space before the shared world handlers run.
		position = Utils.ToWorldVector2(position);
		return TouchWorldBegin(position);
	}

	public void TouchMoved(Vector2 position, int fingerId)
	{
		position = Utils.ToWorldVector2(position);
		TouchWorldMoved(position);
	}

	public void TouchEnded(Vector2 position, int fingerId)
	{
		position = Utils.ToWorldVector2(position);
		TouchWorldEnd(position);
	}

	public void TouchCanceled(Vector2 position, int fingerId)
	{
		TouchEnded(position, fingerId);
	}

	public bool IsMultiTouchSupported()
	{
		return false;
	}

	public bool TouchWorldBegin(Vector2 position)
	{
		// Paused and finished states reject the touch. In a finished state, the touch advances to
		// the next level instead.
		if (!state.IsTouchEnabledState())
		{
			if (state.IsPerfectState())
			{
				GoToNextLevel();
			}
			return false;
		}
		// Runs on the first accepted touch only: the point is created once, made a gravity source
		// and the level timer starts.
		if (!mainPoint)
		{
			GameObject point = Object.Instantiate(Resources.Load("MainGravityPoint")) as GameObject;
			point.name = "MainGravityPoint";
			mainPoint = point.GetComponent<MainGravityPoint>();
			gravitySources.Add(mainPoint);
			InitTimer();
		}
		mainPoint.TeleportTo(new Vector2(position.x, position.y));
		mainPoint.gameObject.SetActive(true);
		return true;
	}

	/// <summary>
	/// Dereferences mainPoint, which exists only after TouchWorldBegin has accepted a touch.
	/// </summary>
	public void TouchWorldMoved(Vector2 position)
	{
		mainPoint.setState(MainGravityPoint.State.Moving);
		mainPoint.setTargetPosition(position);
	}

	public void TouchWorldEnd(Vector2 position)
	{
		mainPoint.setState(MainGravityPoint.State.Idle);
	}

	public void LeaveLevel()
	{
		Application.LoadLevel("LevelSelector");
	}

	public void RestartLevel()
	{
		SettingsManager instance = SettingsManager.Instance;
		GA.API.Design.NewEvent(BuildLevelResultTimeEvent(instance.AnalyticsRestartEvent), levelTimePlayed);
		GA.API.Design.NewEvent(BuildLevelResultBlotsEvent(instance.AnalyticsRestartEvent), blotCollected);
		GA.API.Design.NewEvent(BuildSceneResultTimeEvent(instance.AnalyticsRestartEvent), levelTimePlayed);
		GA.API.Design.NewEvent(BuildSceneResultBlotsEvent(instance.AnalyticsRestartEvent), blotCollected);
		Application.LoadLevel(Application.loadedLevel);
	}

	public void GoToNextLevel()
	{
		// Logs the "complete" result only for a level cleared above blotRequired but below
		// blotPerfect, because perfect results were already logged in ProcessVictory. For example,
		// with required 3, perfect 5 and 4 collected, this branch logs.
		if (blotCollected >= blotRequired && blotCollected < blotPerfect && !state.IsPerfectState())
		{
			SettingsManager instance = SettingsManager.Instance;
			GA.API.Design.NewEvent(BuildLevelResultTimeEvent(instance.AnalyticsCompleteEvent), levelTimePlayed);
			GA.API.Design.NewEvent(BuildLevelResultBlotsEvent(instance.AnalyticsCompleteEvent), blotCollected);
			GA.API.Design.NewEvent(BuildSceneResultTimeEvent(instance.AnalyticsCompleteEvent), levelTimePlayed);
			GA.API.Design.NewEvent(BuildSceneResultBlotsEvent(instance.AnalyticsCompleteEvent), blotCollected);
		}
		LevelManager.Instance.GoToNextLevel();
	}

	public void ProcessComplition()
	{
		LevelProgress levelInfo = new LevelProgress
		{
			isComplete = true,
			isOpen = true
		};
		LevelManager.Instance.UpdateLevelProgress(LevelManager.currentLevelID, levelInfo);
	}

	public void ProcessVictory()
	{
		LevelProgress levelInfo = new LevelProgress
		{
			isComplete = true,
			isOpen = true,
			isPerfect = true,
			isTimePerfect = (state == State.FinishedSuperPerfect)
		};
		// Each result sends four design events: level-wide and per-scene, each for time and blot
		// count.
		if (state == State.FinishedSuperPerfect)
		{
			SettingsManager instance = SettingsManager.Instance;
			GA.API.Design.NewEvent(BuildLevelResultTimeEvent(instance.AnalyticsSuperPerfectEvent), levelTimePlayed);
			GA.API.Design.NewEvent(BuildLevelResultBlotsEvent(instance.AnalyticsSuperPerfectEvent), blotCollected);
			GA.API.Design.NewEvent(BuildSceneResultTimeEvent(instance.AnalyticsSuperPerfectEvent), levelTimePlayed);
			GA.API.Design.NewEvent(BuildSceneResultBlotsEvent(instance.AnalyticsSuperPerfectEvent), blotCollected);
		}
		else if (state == State.FinishedPerfect)
		{
			SettingsManager instance = SettingsManager.Instance;
			GA.API.Design.NewEvent(BuildLevelResultTimeEvent(instance.AnalyticsPerfectEvent), levelTimePlayed);
			GA.API.Design.NewEvent(BuildLevelResultBlotsEvent(instance.AnalyticsPerfectEvent), blotCollected);
			GA.API.Design.NewEvent(BuildSceneResultTimeEvent(instance.AnalyticsPerfectEvent), levelTimePlayed);
			GA.API.Design.NewEvent(BuildSceneResultBlotsEvent(instance.AnalyticsPerfectEvent), blotCollected);
		}
		int cat;
		LevelManager.Instance.GetCategory(LevelManager.currentCategoryID, out cat);
		// The rate prompt is shown when the value GetCategory writes to cat exceeds 2 and the user
		// has not rated yet.
		if (cat > 2 && !LevelManager.Instance.GetUserProgress().wasRated)
		{
			PlayVitoryAnimation(levelInfo.isTimePerfect, rateMe: true);
		}
		else
		{
			PlayVitoryAnimation(levelInfo.isTimePerfect, rateMe: false);
		}
		LevelManager.Instance.UpdateLevelProgress(LevelManager.currentLevelID, levelInfo);
		// Counts are read after UpdateLevelProgress, so they include this level's result.
		int perfects = LevelManager.Instance.GetUserProgress().GetPerfects();
		int superPerfects = LevelManager.Instance.GetUserProgress().GetSuperPerfects();
		Singleton<SocialManager>.Instance.ProgressAchievementPerfectionism(perfects);
		Singleton<SocialManager>.Instance.ProgressAchievementHaste(superPerfects);
	}

	public void PlayVitoryAnimation(bool superPerfect, bool rateMe)
	{
		perfectPrefab.SetActive(true);
		// The path depends on the clone created in Awake and its RateMe child being present.
		GameObject.Find("/PerfectAnimator(Clone)/RateMe").SetActive(rateMe);
		if (superPerfect)
		{
			superPerfectPrefab.SetActive(true);
		}
		Object.FindObjectOfType<MenuButton>().EnabledBeat = false;
	}

	public string BuildLevelResultTimeEvent(string resultString)
	{
		SettingsManager instance = SettingsManager.Instance;
		// Produces "level:time:result" from the SettingsManager strings.
		return string.Format("{0}:{1}:{2}", instance.AnalyticsLevelEvent, instance.AnalyticsResultTimeEvent, resultString);
	}

	public string BuildLevelResultBlotsEvent(string resultString)
	{
		SettingsManager instance = SettingsManager.Instance;
		return string.Format("{0}:{1}:{2}", instance.AnalyticsLevelEvent, instance.AnalyticsResultBlotsEvent, resultString);
	}

	public string BuildSceneResultTimeEvent(string resultString)
	{
		SettingsManager instance = SettingsManager.Instance;
		// Inserts currentLevelID, giving "scenes:levelId:time:result".
		return string.Format("{0}:{1}:{2}:{3}", instance.AnalyticsScenesEvent, LevelManager.currentLevelID, instance.AnalyticsResultTimeEvent, resultString);
	}

	public string BuildSceneResultBlotsEvent(string resultString)
	{
		SettingsManager instance = SettingsManager.Instance;
		return string.Format("{0}:{1}:{2}:{3}", instance.AnalyticsScenesEvent, LevelManager.currentLevelID, instance.AnalyticsResultBlotsEvent, resultString);
	}
}

public static class StateExtensions
{
	/// <summary>
	/// Only Normal and GotRequiredBlot accept touches, so play continues after the required count
	/// until the perfect count.
	/// </summary>
	public static bool IsTouchEnabledState(this GameController.State state)
	{
		return state == GameController.State.Normal || state == GameController.State.GotRequiredBlot;
	}

	public static bool IsPerfectState(this GameController.State state)
	{
		return state == GameController.State.FinishedPerfect || state == GameController.State.FinishedSuperPerfect;
	}
}
