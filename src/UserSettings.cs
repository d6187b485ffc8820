/*
 * Stores the sound, music and Game Center switches in PlayerPrefs as 1 or 0 and saves right after
 * each change. Each getter treats a missing key as on, so a fresh install starts with all three
 * enabled.
 */
using UnityEngine;

public class UserSettings : Singleton<UserSettings>
{
	private const string SOUND_KEY = "IS_SOUND_ON";
	private const string MUSIC_KEY = "IS_MUSIC_ON";
	private const string ALLOW_GAME_CENTER_KEY = "ALLOW_GAME_CENTER";

	public override void Awake()
	{
		base.Awake ();
	}

	public void SetSoundEnable(bool enable)
	{
		PlayerPrefs.SetInt(SOUND_KEY, enable ? 1 : 0);
		PlayerPrefs.Save();
	}

	public bool IsSoundEnable()
	{
		// Any stored value other than 1 reads as off.
		return PlayerPrefs.GetInt(SOUND_KEY, 1) == 1;
	}

	public void SetMusicEnable(bool enable)
	{
		PlayerPrefs.SetInt(MUSIC_KEY, enable ? 1 : 0);
		PlayerPrefs.Save();
	}

	public bool IsMusicEnable()
	{
		return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1;
	}

	public bool IsGameCenterAllowed()
	{
		return PlayerPrefs.GetInt(ALLOW_GAME_CENTER_KEY, 1) == 1;
	}

	public void SetIsGameCenterAllowed(bool allowed)
	{
		PlayerPrefs.SetInt(ALLOW_GAME_CENTER_KEY, allowed ? 1 : 0);
		PlayerPrefs.Save();
	}
}
