/*
 * Sets local X and Y scale from two curves sampled at elapsed time times speed; Z stays 1.
 */
using UnityEngine;

[AddComponentMenu("SuperAnimators/SimpleScaler")]
public class SimpleScaler : MonoBehaviour
{
	public AnimationCurve curveX = AnimationCurve.Linear(0.0f , 0.0f , 1.0f , 0.0f);
	public AnimationCurve curveY = AnimationCurve.Linear(0.0f , 0.0f , 1.0f , 0.0f);
	public float speed = 1.0f;
	public bool Uniform;
	public bool startFromEnable;
	private float start;
	
	void OnEnable(){
		if(startFromEnable) start = Time.timeSinceLevelLoad ;
	}
	void Update () {
		float t = (Time.timeSinceLevelLoad - start) * speed;
		float x = (curveX.Evaluate(t));
		// Uniform reuses curveX for Y and ignores curveY.
		float y = Uniform? x :curveY.Evaluate(t);
		transform.localScale = new Vector3(x , y , 1.0f);
	}
}
