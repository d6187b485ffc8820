/*
 * Scales the object's X and Y in a double beat: after period seconds one pulse plays, then after
 * pause seconds a second pulse plays, and the cycle repeats.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SuperAnimators/HeartbeatPulse")]
public class HeartbeatPulse : MonoBehaviour {

	public float maxScale;

	public float speed = 1.0f;
	public float period = 1.0f;
	public float pause = 0.2f;

	private bool pulse = false;
	private float t = 0;

	private Vector3 t_scale;


	void Awake() {
		InitAnim();
	}
	void OnEnable(){
		InitAnim();
	}

	void OnDisable(){
		transform.localScale = new Vector3(1.0f , 1.0f , 1.0f);
	}
	void InitAnim () {
		t_scale = new Vector3(1 , 1 , 1);
		t = 0;
		pulse = false;
		StartCoroutine(RandomDelay());
	}
	/// <summary>
	/// Hands each pulse to Update through the pulse flag and waits each frame until Update clears
	/// it. enabled is checked once per double beat.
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
		// The first half of t grows the scale from 1 to maxScale and the second half shrinks it
		// back. For example, t = 0.25 gives the midpoint of 1 and maxScale.
		if(t < 0.5){
			t_scale.x = t_scale.y = Mathf.Lerp(1 , maxScale , t * 2);
		} else {
			t_scale.x = t_scale.y = Mathf.Lerp(maxScale , 1 , (t - 0.5f) * 2);
		}
		transform.localScale = t_scale;
	}

	void Update () {
		if(pulse){
			t += speed * Time.deltaTime;
			if(t > 1){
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
