/*
 * An empty MonoBehaviour whose Awake and Update do nothing.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
