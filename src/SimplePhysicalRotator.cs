/*
 * In FixedUpdate, sets world Z rotation to elapsed seconds plus Offset, times speed, in degrees.
 */
using UnityEngine;

[AddComponentMenu("SuperAnimators/SimplePhysicalRotator")]
public class SimplePhysicalRotator : MonoBehaviour
{
	public float speed = 50.0f;
	public bool startFromEnable;
	public bool startFromLast;
	private float start;
	private float stop;
	public bool randomOffset;
	public float Offset;
	
	void Awake(){
		// The start falls in [0, 360/speed) seconds, which is at most one turn. OnEnable runs
		// after Awake, so startFromEnable overrides it.
		if(randomOffset) start = Random.Range(0.0f , 360.0f / speed) ;
	}
	void OnEnable(){
		if(startFromEnable) start = Time.timeSinceLevelLoad ;
	}
	void OnDisable(){
		// stop accumulates the time run before each disable, so a later run continues from that
		// angle.
		if(startFromLast) stop += Time.timeSinceLevelLoad - start;
	}
	void FixedUpdate () {
		float t = (Time.timeSinceLevelLoad - start + stop + Offset) * speed;
		transform.rotation = Quaternion.Euler(0.0f , 0.0f , t);
	}
}
