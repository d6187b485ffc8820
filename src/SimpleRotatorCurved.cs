/*
 * Sets world Z rotation to curve sampled at elapsed time times speed, with the curve value taken
 * as degrees.
 */
using UnityEngine;

[AddComponentMenu("SuperAnimators/SimpleRotatorCurved")]
public class SimpleRotatorCurved : MonoBehaviour
{
	public AnimationCurve curve= AnimationCurve.Linear(0.0f , 0.0f , 1.0f , 0.0f);
	public float speed = 1.0f;
	public bool startFromEnable;
	private float start;
	
	void OnEnable(){
		// Without this flag, start stays 0 and time counts from level load.
		if(startFromEnable) start = Time.timeSinceLevelLoad ;
	}
	void Update () {
		float t = (Time.timeSinceLevelLoad - start) * speed;
		transform.rotation = Quaternion.Euler(0.0f , 0.0f , curve.Evaluate(t));
	}
}
