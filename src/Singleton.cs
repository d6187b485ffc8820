/*
 * Keeps one component per type T. Instance returns the one found in the scene or creates a game
 * object, kept across scene loads, to hold it. Awake keeps the first one across loads and destroys
 * the whole game object of any later copy.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	private static object _lock = new object();

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				lock (_lock)
				{
					if (_instance == null)
					{
						_instance = FindObjectOfType(typeof(T)) as T;
						if (_instance == null)
						{
							var singleton = new GameObject("(singleton) " + typeof(T));
							_instance = singleton.AddComponent<T>();
							DontDestroyOnLoad(singleton);
						}
					}
				}
			}
			return _instance;
		}
	}

	public virtual void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this as T;
		DontDestroyOnLoad(gameObject);
	}
}
