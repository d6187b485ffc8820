/*
 * Plays the background music from tracklist in an endless cycle and applies the sound and music
 * switches, storing them through UserSettings. Awake keeps one persistent instance and applies the
 * stored switches. It then shuffles tracklist so the track chosen in the inspector still plays
 * first, and starts playback after backgroundDelay. From then on, Update moves to the next track
 * whenever the current one stops. Instance uses the same find-or-spawn pattern as LevelManager.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
#region Fields
    private const string prefabPath = "SoundManager";

    private static SoundManager _instance;

    private static object _lock = new object();

    private static bool applicationIsQuitting = false;

    /// <summary>
    /// Index into tracklist of the current clip; set in the inspector to choose the first track and
    /// remapped in Awake after the shuffle.
    /// </summary>
    public int currentTrack;

    public AudioClip[] tracklist;

    /// <summary>
    /// Seconds before the first track plays; the source stays disabled until then, so Update does
    /// not start a track early.
    /// </summary>
    public float backgroundDelay = 2f;
#endregion Fields

#region Methods
    private void Update()
    {
        // Advances only while the source is enabled and idle and the listener is not paused; with
        // four tracks, index 3 wraps to 0.
        if (audio.enabled && !audio.isPlaying && !AudioListener.pause)
        {
            currentTrack = (currentTrack + 1) % tracklist.Length;
            audio.clip = tracklist[currentTrack];
            audio.Play();
        }
    }

    public void SetSoundEnable(bool enable)
    {
        // The sound switch pauses the global AudioListener, affecting every source, while the
        // music switch only mutes this source.
        AudioListener.pause = !enable;

        Singleton<UserSettings>.Instance.SetSoundEnable(enable);
    }

    public bool IsSoundEnable()
    {
        return Singleton<UserSettings>.Instance.IsSoundEnable();
    }

    public void SetMusicEnable(bool enable)
    {
        audio.mute = !enable;
        Singleton<UserSettings>.Instance.SetMusicEnable(enable);
    }

    public bool IsMusicEnable()
    {
        return Singleton<UserSettings>.Instance.IsMusicEnable();
    }
#endregion Methods

#region Singletone implementation
    public static SoundManager Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                Debug.LogWarning("[Singleton] Instance '" + typeof(SoundManager) +
                    "' already destroyed on application quit." +
                    " Won't create again - returning null.");
                return null;
            }

            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

                        if (FindObjectsOfType(typeof(SoundManager)).Length > 1)
                        {
                            Debug.LogError("[Singleton] Something went really wrong " +
                                " - there should never be more than 1 singleton!" +
                                " Reopenning the scene might fix it.");
                        }
                        else if (_instance == null)
                        {
                            UnityEngine.Object prefab = Resources.Load(prefabPath);

                            var singleton = Instantiate(prefab) as GameObject;
                            DontDestroyOnLoad(singleton);

                            singleton.name = "(singleton) " + typeof(SoundManager).ToString();

                            Debug.Log("[Singleton] An instance of " + typeof(SoundManager) +
                                " is needed in the scene, so '" + singleton +
                                "' was created with DontDestroyOnLoad.");
                        }
                        else
                        {
                            DontDestroyOnLoad(_instance.transform.root.gameObject);
                        }
                    }
                    else
                    {
                        Debug.Log("[Singleton] Using instance already created: " +
                            _instance.gameObject.name);
                    }
                }
            }

            return _instance;
        }
    }

    public void Awake()
    {
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject); // immediate needed for new loading level settings
            return;
        }

        _instance = this;
        DontDestroyOnLoad(_instance.gameObject);

        // Disabled first so that Update leaves the clip alone until WaitAndPlay enables it.
        audio.enabled = false;
        SetSoundEnable(Singleton<UserSettings>.Instance.IsSoundEnable());
        SetMusicEnable(Singleton<UserSettings>.Instance.IsMusicEnable());

        var firstClip = tracklist[currentTrack];
        // OrderBy draws one random key per clip and sorts by it. The clip that was at the
        // inspector index is then located again, so it stays the starting track.
        tracklist = tracklist.OrderBy(c => UnityEngine.Random.Range(0, int.MaxValue)).ToArray();
        currentTrack = Utils.FirstIndex(tracklist, clip => clip == firstClip);

        audio.clip = tracklist[currentTrack];

        StartCoroutine(WaitAndPlay(backgroundDelay));
    }

    public virtual void OnDestroy()
    {
        // Only the kept instance sets the flag, because duplicates destroyed in Awake are not
        // _instance. After that, Instance returns null instead of spawning a new object.
        if (this == _instance)
            SoundManager.applicationIsQuitting = true;
    }

    private IEnumerator WaitAndPlay(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Enabling the source here also lets Update begin cycling tracks once this first clip
        // ends.
        audio.enabled = true;
        audio.Play();
    }
#endregion Singletone implementation
}
