/*
 * Loops a sprite's scale and alpha from their minimum to their maximum, then jumps back. t
 * advances by speed each second and wraps into 0..1, and phase shifts the cycle.
 */
using UnityEngine;

public class PulseCircle : MonoBehaviour
{
	public float speed = 0.1f;
	public float phase;

	public float max_scale = 1f;
	public float min_scale;

	public float max_alpha = 1f;
	public float min_alpha;

	private float t = 0;
	private SpriteRenderer sr;

	private void Start ()
	{
		this.sr = GetComponent<SpriteRenderer> ();
	}
	
	private void Update ()
	{
		t += speed * Time.deltaTime;
		if (t > 1)
		{
			t %= 1;
		}

		// For example, t 0.8 with phase 0.5 gives 0.3.
		float phasedTime = (t + phase) % 1;

		float scale = Mathf.Lerp (min_scale, max_scale, phasedTime);
		transform.localScale = new Vector3 (scale, scale, 1);

		Color color = sr.color;
		color.a = Mathf.Lerp (min_alpha, max_alpha, phasedTime);
		sr.color = color;
	}
}
