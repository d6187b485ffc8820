/*
 * Holds only an unserialized isPlay flag, which Stop clears.
 */
using UnityEngine;

public class LevelSolution : MonoBehaviour
{
	[System.NonSerialized]
	public bool isPlay;

	public void Stop()
	{
		isPlay = false;
	}
}
