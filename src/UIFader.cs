/*
 * Fades the UI in by driving the "_Phase" float on fade_mats from 1 down to 0. Start blocks touch
 * input and hides the next arrow. Update advances t at fadeSpeed per second and brings both back
 * once t passes 0.75. OnDestroy restores the shaders cached in Awake and resets the phase.
 */
using UnityEngine;

public class UIFader : MonoBehaviour
{
	public Material[] fade_mats;

	public Shader no_fade;

	public float fadeSpeed = 1f;

	private Shader[] _fadeMatsShaders;

	private float t;

	private GameObject arrow;

	private int _phasePropertyId;

	private bool enabledTouch;

	public float GetFaderDelay()
	{
		return 1f / fadeSpeed;
	}

	private void Awake()
	{
		_phasePropertyId = Shader.PropertyToID("_Phase");
		arrow = GameObject.Find("UI_Next/NextButton/NextButtonFill");
		_fadeMatsShaders = new Shader[fade_mats.Length];
		for (int i = 0; i < fade_mats.Length; i++)
		{
			_fadeMatsShaders[i] = fade_mats[i].shader;
		}
	}

	private void Start()
	{
		Time.timeScale = 1f;
		Singleton<TouchDispatcher>.Instance.enabled = false;
		if (arrow != null)
		{
			arrow.SetActive(false);
		}
	}

	private void Update()
	{
		// A full fade takes 1 / fadeSpeed seconds, the same value GetFaderDelay returns. With
		// fadeSpeed 2, input returns after 0.375s and the fade ends after 0.5s.
		t += fadeSpeed * Time.deltaTime;
		if (t > 0.75 && !enabledTouch)
		{
			if (arrow != null)
			{
				arrow.SetActive(true);
			}
			Singleton<TouchDispatcher>.Instance.enabled = true;
			enabledTouch = true;
		}
		// The component disables itself, but UpdateFade still runs in this frame, so the final
		// phase can be slightly below 0.
		if (t > 1f)
		{
			enabled = false;
		}
		UpdateFade();
	}

	private void UpdateFade()
	{
		foreach (Material mat in fade_mats)
		{
			mat.SetFloat(_phasePropertyId, 1f - t);
		}
	}

	private void AfterFade()
	{
		foreach (Material mat in fade_mats)
		{
			mat.SetFloat(_phasePropertyId, 0f);
			mat.shader = no_fade;
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < fade_mats.Length; i++)
		{
			fade_mats[i].shader = _fadeMatsShaders[i];
		}
		t = 1f;
		UpdateFade();
	}
}
