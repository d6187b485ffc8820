/*
 * Sets world Z rotation to elapsed seconds times speed, in degrees.
 */
using UnityEngine;

[AddComponentMenu("SuperAnimators/SimpleRotator")]
public class SimpleRotator : MonoBehaviour
{
	public float speed = 50.0f;
	public bool startFromEnable;
	private float start;
	public bool randomOffset;
	
	void Awake(){
		// With speed 50 the start falls in 0–7.2 s, an offset of up to 360°. startFromEnable
		// overrides it.
		if(randomOffset) start = Random.Range(0.0f , 360.0f / speed) ;
	}
	void OnEnable(){
		if(startFromEnable) start = Time.timeSinceLevelLoad ;
	}
	void Update () {
		float t = (Time.timeSinceLevelLoad - start) * speed;
		transform.rotation = Quaternion.Euler(0.0f , 0.0f , t);
	}
}
