/*
 * Plays a level-complete effect. Start hides the sprite by setting alpha 0, shows the menu
 * background and starts the coroutine. The coroutine waits delayTime, enables the particles and
 * plays a random clip. It then zooms the main orthographic camera in by zoomInDelta over about
 * zoomInTime, reveals the sprite and zooms back out over zoomOutTime.
 */
using UnityEngine;
using System.Collections;

public class PerfectLevelAnimator : MonoBehaviour {
	public float zoomInDelta = 8f;
	public float zoomInTime = 0.35f;
	public float zoomOutTime = 0.35f;

	public float delayTime;

	public AudioClip[] soundsList;
	public GameObject Particles;
	
	// Use this for initialization
	void Start () {
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
		FindObjectOfType<InGameMenu>().background.SetActive(true);
		StartCoroutine("PerfectAnimator");
	}
	
	public IEnumerator PerfectAnimator(){
		yield return new WaitForSeconds(delayTime);
		Particles.SetActive(true);
		// Random.Range with ints excludes its upper bound, so any index is valid; soundsList must
		// not be empty.
		audio.PlayOneShot(soundsList[Random.Range(0, soundsList.Length)]);

		Camera cam = Camera.main;
		float sizeNormalValue = cam.orthographicSize;
		// Speed is in size units per second: 8 units over 0.35 s is about 22.9 per second.
		float changeSpeed = zoomInDelta / zoomInTime;

		while (cam.orthographicSize > sizeNormalValue - zoomInDelta){
			cam.orthographicSize -= changeSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);
		
		changeSpeed = zoomInDelta / zoomOutTime;
		while (cam.orthographicSize < (sizeNormalValue)){
			cam.orthographicSize += changeSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// The loop can overshoot by up to one frame's step, so the size is snapped back to the
		// starting value.
		cam.orthographicSize = sizeNormalValue;
	}
}
