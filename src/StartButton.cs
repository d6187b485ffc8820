/*
 * A button that scales the popper up and then spins it while held, resets it on release, and loads
 * the CategorySelector scene when pressed. On start it also asks EcomManager for a banner.
 */
using System.Collections;
using UnityEngine;

public class StartButton : Button
{
	// maximum number the object will be scaled to
	public float popped_value = 1.2f;

	// time the object should take to scale
	public float popped_time = 0.3f;

	// rotate speed
	public float popped_speed = 0.5f;

	// object that will be scaled and rotated
	public GameObject popper;

	public override void Start()
	{
		base.Start ();
		Singleton<EcomManager>.Instance.TryShowStartAppBanner (null);
	}

	protected override void OnButtonPressed()
	{
		base.OnButtonPressed();
		Application.LoadLevel("CategorySelector");
	}
	
	protected override void OnButtonDown()
	{
		base.OnButtonDown();
		// The coroutine is started by name so that StopCoroutine with the same name can end it on
		// release.
		StartCoroutine("PopOutAndRotate");
	}

	protected override void OnButtonUp()
	{
		base.OnButtonUp();
		StopCoroutine("PopOutAndRotate");
		Utils.ResetTransform(popper.transform);
	}

	private IEnumerator PopOutAndRotate()
	{
		Debug.Log("Started");
		// The scale-up takes 17 steps (0 through 16), each waiting popped_time / 16. With the
		// defaults, scale goes from 1 to 1.2 in waits of about 0.019 s.
		float fstp = popped_time / 16;

		for (int i = 0; i <= 16; i++)
		{ 
			float s = Mathf.Lerp(1, popped_value, i / 16f);
			popper.transform.localScale = new Vector3(s, s, s);
			yield return new WaitForSeconds(fstp);
		}
		
		yield return new WaitForSeconds(0.4f);
		while(true)
		{
			popper.transform.Rotate(0, 0, Time.fixedDeltaTime * popped_speed);
			yield return new WaitForFixedUpdate();
		}
	}
}
