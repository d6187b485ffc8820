/*
 * Runs the same double-beat cycle, but each pulse samples scaleCurve for X and Y scale and
 * alphaCurve for the SpriteRenderer's alpha at t from 0 to 1.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SuperAnimators/RingWavePulse")]
public class RingWavePulse : MonoBehaviour {

	private SpriteRenderer sr;

	public AnimationCurve scaleCurve;
	public AnimationCurve alphaCurve;

	public float speed = 1.0f;
	public float period = 1.0f;
	public float pause = 0.2f;

	private bool pulse = false;
	private float t = 0;
	
	void Awake() {
		if(!sr){
			sr = GetComponent<SpriteRenderer>();
		}
		InitAnim();
	}
	void OnEnable(){
		InitAnim();
	}

	void OnDisable(){
		transform.localScale = new Vector3(1.0f , 1.0f , 1.0f);
	}
	void InitAnim () {
		t = 0;
		pulse = false;
		StartCoroutine(RandomDelay());
	}
	/// <summary>
	/// Each pulse lasts 1/speed seconds. The pause only starts once Update has cleared pulse.
	/// </summary>
	IEnumerator RandomDelay () {
		while(enabled){
			yield return new WaitForSeconds(period);
			t = 0;
			pulse = true;
			while(pulse){
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(pause);
			t = 0;
			pulse = true;
			while(pulse){
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	void UpdateAnimaiton (){
		float s = scaleCurve.Evaluate(t);
		transform.localScale = new Vector3(s , s , 1.0f);

		Color c = sr.color;
		c.a = alphaCurve.Evaluate(t);
		sr.color = c;
	}

	void Update () {
		if(pulse){
			// smoothDeltaTime evens out the step between frames.
			t += speed * Time.smoothDeltaTime;
			if(t > 1){
				// The curves are sampled at exactly 1 on the last frame, so each pulse ends on
				// their final values.
				t = 1;
				UpdateAnimaiton();
				t = 0;
				pulse = false;
			}else {
				UpdateAnimaiton();
			}
		}
	}
}
