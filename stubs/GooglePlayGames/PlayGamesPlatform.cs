// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): a plain local sign-in and cloud-save stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
		void OnStateLoaded(bool success, int slot, byte[] data);
		byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
		void OnStateSaved(bool success, int slot);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		// For tests: when true, sign-in is refused.
		public static bool RefuseSignIn;
		// The cloud: bytes kept per slot, across app starts.
		public static readonly Dictionary<int, byte[]> CloudSlots = new Dictionary<int, byte[]>();

		// Records: progress reported per achievement, and how often the achievements UI was shown.
		public readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();
		public int AchievementsUIShown;

		private bool authenticated;

		public static void Activate()
		{
			Social.Active = new PlayGamesPlatform();
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			authenticated = !RefuseSignIn;
			Debug.Log("PlayGames: sign-in " + (authenticated ? "ok" : "refused"));
			callback(authenticated);
		}

		public bool IsAuthenticated()
		{
			return authenticated;
		}

		public void LoadState(int slot, OnStateLoadedListener listener)
		{
			byte[] data;
			CloudSlots.TryGetValue(slot, out data);
			listener.OnStateLoaded(true, slot, data);
		}

		public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
		{
			CloudSlots[slot] = data;
			listener.OnStateSaved(true, slot);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (authenticated)
				ReportedProgress[achievementID] = progress;
			callback(authenticated);
		}

		public void ShowAchievementsUI()
		{
			AchievementsUIShown++;
		}
	}
}
