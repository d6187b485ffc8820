/*
 * Each frame sets the local position to (0, curve value, 0), sampling the curve at time since
 * level load times speed.
 */
using UnityEngine;
public class SimpleOffsetter : MonoBehaviour {



	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 0);
	public float speed = 1;

	Vector3 pos = Vector3.zero;

	void Update ()
	{
		float time = Time.timeSinceLevelLoad * speed;
		pos.y = curve.Evaluate(time);
		transform.localPosition = pos;
	}
}
