/*
 * Spins up to three hands about Z from one cycle value t in [0,1), which is timeMapping applied to
 * scaled level time and then shifted by start_time.
 */
using UnityEngine;

[AddComponentMenu("SuperAnimators/ClockRotator")]
public class ClockRotator : MonoBehaviour {

	public GameObject second;
	public GameObject min;
	public GameObject hour;

	[Range(0.0f,1.0f)]
	public float start_time = 0;

	public AnimationCurve timeMapping;
	public bool RandomizeTime = true;
	public bool RandomizeSpeed = true;
	[Range(0.0f,1.0f)]
	public float speed = 0.1f;

	void Start () {
		// Randomizing overwrites the inspector values: speed becomes a value in 0.04–0.18 and
		// start_time a value in 0–1.
		if(RandomizeSpeed)
			speed = Random.Range (0.04f, 0.18f);
		if(RandomizeTime)
			start_time = Random.Range (0.0f, 1.0f);
	}
	
	void Update () {
		SetObjectsRotation((timeMapping.Evaluate(Time.timeSinceLevelLoad * speed) + start_time) % 1);
	}
	/// <summary>
	/// Over one cycle the hour hand turns 3 times, the minute hand 12 and the second hand 3600.
	/// Each count is whole, so wrapping t from 1 back to 0 shows no jump.
	/// </summary>
	private void SetObjectsRotation(float t){
		if(hour) hour.transform.localRotation =  Quaternion.Euler(0, 0, t * 360 * 3);
		if(min) min.transform.localRotation = Quaternion.Euler(0, 0, t * 360 * 12);
		if(second) second.transform.localRotation = Quaternion.Euler(0, 0, t * 360 * 3600);
	}
}
