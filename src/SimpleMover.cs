/*
 * Sets local X and Y from two curves sampled at elapsed time times speed, and keeps Z.
 */
using UnityEngine;

[AddComponentMenu("SuperAnimators/SimpleMover")]
public class SimpleMover : MonoBehaviour
{
	public AnimationCurve curveX= AnimationCurve.Linear(0.0f , 0.0f , 1.0f , 0.0f);
	public AnimationCurve curveY = AnimationCurve.Linear(0.0f , 0.0f , 1.0f , 0.0f);
	public float speed = 1.0f;

	public bool startFromEnable;

	private float start;

	private Transform _cachedTr;
	
	void OnEnable(){
		// Without startFromEnable, start stays 0 and time counts from level load.
		if(startFromEnable) start = Time.timeSinceLevelLoad ;
	}
	private void Awake(){
		_cachedTr = transform;
	}
	
	void Update () {
		float t = (Time.timeSinceLevelLoad - start) * speed;
		_cachedTr.localPosition = new Vector3(curveX.Evaluate(t) , curveY.Evaluate(t) , _cachedTr.localPosition.z);
	}
}
