/*
 * After delay seconds, fades the alpha of this object's TextMesh from `from` to `to` over 1/speed
 * seconds, then disables itself. Enabling it again restarts the fade.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SuperAnimators/Fader")]
public class Fader : MonoBehaviour {

	public float from = 0;
	public float to = 0.8f;

	public float speed = 1.0f;
	public float delay = 0.2f;

	private bool fade = false;
	private float t = 0;

	private TextMesh sr;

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
		if(!sr) sr = GetComponent<TextMesh>();
		t = 0;
		fade = false;
		// The alpha snaps to `from` at once, before the delay runs.
		UpdateAnimaiton ();
		StartCoroutine(Delay());
	}
	IEnumerator Delay () {
		yield return new WaitForSeconds(delay);
		t = 0;
		fade = true;
	}
	
	void UpdateAnimaiton (){
		Color c = sr.color;
		c.a = Mathf.Lerp(from, to, t);
		sr.color = c;
	}

	void Update () {
		if(fade){
			t += speed * Time.deltaTime;
			// t is clamped so the last frame sets alpha to exactly `to`.
			if(t > 1){
				t = 1;
				UpdateAnimaiton();
				t = 0;
				fade = false;
				enabled = false;
			}else {
				UpdateAnimaiton();
			}
		}
	}
}
