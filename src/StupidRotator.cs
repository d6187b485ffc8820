/*
 * Repeatedly waits a random time, then turns the object about Z by -90°, 0° or +90° over 1/speed
 * seconds.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SuperAnimators/StupidRotator")]
public class StupidRotator : MonoBehaviour {

	public float speed = 0;
	public float delayFrom = 1;
	public float delayTo = 16;
	private Quaternion orig;
	private Quaternion dst;
	private bool rotating = false;
	private float t = 0;

	void Start () {
		WaitAndRot();
	}

	void WaitAndRot () {
		t = 0;
		rotating = false;
		orig = transform.rotation;
		// Random.Range(0, 3) returns 0, 1 or 2, so the step is -90, 0 or +90 degrees, applied in
		// the object's own frame.
		Quaternion rq = Quaternion.Euler(0, 0, (Random.Range(0, 3) - 1) * (90));
		dst = orig * rq;
		StartCoroutine(RandomDelay());
	}

	IEnumerator RandomDelay () {
		yield return new WaitForSeconds(Random.Range(delayFrom, delayTo));
		rotating = true;
	}
	

	void Update () {
		if(rotating){
			t += speed * Time.deltaTime;
			if(t > 1){
				t = 1;
				transform.rotation = Quaternion.Lerp( orig , dst, t);
				// After landing exactly on dst, it takes that rotation as the next origin and
				// schedules another turn.
				WaitAndRot () ;
			}else {
				transform.rotation = Quaternion.Lerp( orig , dst, t);
			}
		}
	}
}
