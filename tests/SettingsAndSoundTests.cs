/*
 * Checks that the UserSettings switches survive a reload of prefs from disk, and how SoundManager
 * plays its tracklist: the delayed start, the move to another track, and switches saved before
 * start. Restart simulates a relaunch without rebuilding the singletons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsAndSoundTests : World
{
	static void Restart()
	{
		Host.PersistentDataPath = Host.PersistentDataPath; // prefs in memory dropped, read again from the folder
	}

	[Fact]
	public void UserSettingsAreOnByDefaultAndTheirSwitchesPersist()
	{
		UserSettings settings = Singleton<UserSettings>.Instance;
		Assert.True(settings.IsSoundEnable() && settings.IsMusicEnable() && settings.IsGameCenterAllowed());

		settings.SetSoundEnable(false);
		settings.SetMusicEnable(false);
		settings.SetIsGameCenterAllowed(false);
		Restart();
		Assert.False(settings.IsSoundEnable() || settings.IsMusicEnable() || settings.IsGameCenterAllowed());
		settings.SetMusicEnable(true);
		Restart();
		Assert.True(settings.IsMusicEnable());
	}

	[Fact]
	public void MusicStartsAfterItsDelayAndPlaysTheNextTrackWhenOneEnds()
	{
		// A fixed seed makes the tracklist order repeatable: track_2, track_1, track_3, with
		// track_1 played first.
		Random.seed = 1;
		SoundManager sound = SoundManager.Instance;
		AudioSource audio = sound.audio;
		Assert.Equal(new[] { "track_2", "track_1", "track_3" }, sound.tracklist.Select(c => c.name));
		// The music starts between 1.9 and 2.1 seconds in.
		Host.Run(1.9f);
		Assert.False(audio.isPlaying);
		Host.Run(0.2f);
		Assert.True(audio.isPlaying);
		Assert.Equal("track_1", audio.clip.name);

		// One second later another track is playing, and currentTrack points at it.
		Host.Run(1f);
		Assert.True(audio.isPlaying);
		Assert.Same(sound.tracklist[sound.currentTrack], audio.clip);
		Assert.NotEqual("track_1", audio.clip.name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SavedSwitchesApplyAtStartAndSoundOffHoldsTheMusic()
	{
		Singleton<UserSettings>.Instance.SetSoundEnable(false);
		Singleton<UserSettings>.Instance.SetMusicEnable(false);
		SoundManager sound = SoundManager.Instance;
		// With sound off, the AudioListener is paused at start, and with music off, the source is
		// muted.
		Assert.True(AudioListener.pause);
		Assert.True(sound.audio.mute);

		// Five seconds in, track_1 is still the clip, so the next track comes only after the
		// switches turn back on.
		Host.Run(5f);
		Assert.Equal("track_1", sound.audio.clip.name);
		sound.SetSoundEnable(true);
		sound.SetMusicEnable(true);
		Host.Run(1.1f);
		Assert.False(AudioListener.pause || sound.audio.mute);
		Assert.NotEqual("track_1", sound.audio.clip.name);
	}
}
