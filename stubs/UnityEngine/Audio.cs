// Stand-in for the Unity 4 engine (UnityEngine): AudioSource, AudioClip, AudioListener (silent; a clip plays for its length).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Placeholder clips are blank; their length may be set.
		public float length { get; set; } = 1f;
	}

	public static class AudioListener
	{
		static bool _pause;
		static float pausedAt, pausedTotal;

		public static bool pause
		{
			get { return _pause; }
			set
			{
				if (value == _pause) return;
				if (value) pausedAt = Time.unscaledTime; else pausedTotal += Time.unscaledTime - pausedAt;
				_pause = value;
			}
		}

		// Audio time: real (unscaled) time that stands still while the listener is paused.
		internal static float clock { get { return (_pause ? pausedAt : Time.unscaledTime) - pausedTotal; } }

		// Called by Host.Reset.
		internal static void Reset() { _pause = false; pausedAt = pausedTotal = 0; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		bool playing;
		float startedAt;

		public override bool enabled
		{
			get { return base.enabled; }
			set { if (!value) Stop(); base.enabled = value; }
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null || !enabled || !gameObject.activeInHierarchy) return false;
				return loop || AudioListener.clock - startedAt < clip.length;
			}
		}

		public void Play()
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			playing = true;
			startedAt = AudioListener.clock;
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { }

		// Like Unity: a "One shot audio" object that plays the clip and is destroyed after it.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
		}
	}
}
