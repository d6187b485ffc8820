// Stand-in for the Chartboost SDK (ChartboostSDK): blank ads whose callbacks arrive on a later frame from the Chartboost object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Startup = new CBLocation("Startup");
		public static readonly CBLocation LevelStart = new CBLocation("LevelStart");
		public static readonly CBLocation IAPStore = new CBLocation("IAPStore");

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// Only one value here; the SDK's error enum has many more.
	/// </summary>
	public enum CBImpressionError
	{
		Internal
	}

	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToRecordClick;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		// Record for tests: each ad displayed, e.g. "Interstitial Startup", "RewardedVideo IAPStore".
		public List<string> shown = new List<string>();

		private static Chartboost instance;
		private HashSet<CBLocation> cached = new HashSet<CBLocation>();
		private List<Action> queued = new List<Action>();
		private List<Action> due = new List<Action>();

		// As the SDK, one instance: a later one (a scene loaded again) leaves the first in place.
		void Awake()
		{
			if (instance == null)
				instance = this;
		}

		// What was asked before the last Update is answered now: always on a later frame than the call.
		void Update()
		{
			List<Action> run = due;
			due = queued;
			queued = new List<Action>();
			foreach (Action a in run)
				a();
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return instance != null && instance.cached.Contains(location);
		}

		public static void cacheInterstitial(CBLocation location)
		{
			Later("cache interstitial", location, cb =>
			{
				cb.cached.Add(location);
				Raise(didCacheInterstitial, location);
			});
		}

		public static void showInterstitial(CBLocation location)
		{
			Later("show interstitial", location, cb =>
			{
				if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location))
					return;
				cb.cached.Remove(location);
				cb.shown.Add("Interstitial " + location);
				Raise(didDisplayInterstitial, location);
				// Display, close and dismiss all come at once here, with no viewer action; the SDK
				// raises close and dismiss only when the ad is closed.
				Raise(didCloseInterstitial, location);
				Raise(didDismissInterstitial, location);
			});
		}

		public static void showRewardedVideo(CBLocation location)
		{
			Later("show rewarded video", location, cb =>
			{
				if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location))
					return;
				cb.shown.Add("RewardedVideo " + location);
				Raise(didDisplayRewardedVideo, location);
				// The reward count is always 1 here; the SDK passes the amount configured for the
				// rewarded video.
				if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
				Raise(didCloseRewardedVideo, location);
				Raise(didDismissRewardedVideo, location);
			});
		}

		private static void Later(string what, CBLocation location, Action<Chartboost> answer)
		{
			Debug.Log("Chartboost: " + what + " at " + location);
			Chartboost cb = instance;
			if (cb != null)
				cb.queued.Add(() => answer(cb));
		}

		private static void Raise(Action<CBLocation> callback, CBLocation location)
		{
			if (callback != null) callback(location);
		}
	}
}
