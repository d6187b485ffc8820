/*
 * Music toggle that changes anything only while sound is enabled, and shows a cross while music is
 * off. Each button gets its own material instance with _Phase set to 1. The cross shares that
 * material, and it is destroyed together with the button.
 */
using UnityEngine;

public class MusicButton : Button
{
    public GameObject cross;

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();

        bool music = SoundManager.Instance.IsMusicEnable();
        bool sound = SoundManager.Instance.IsSoundEnable();

        if (sound)
        {
            SetValue(!music);
        }
    }

    public override void Awake()
    {
        base.Awake();

        renderer.material.SetFloat("_Phase", 1.0f);
    }

	public override void OnDestroy () 
    {
        DestroyImmediate(renderer.material);
        base.OnDestroy();
	}

    public override void Start()
    {
        base.Start();

        cross.renderer.sharedMaterial = renderer.material;
        // At start, music counts as on only when both music and sound are enabled; otherwise music
        // is saved as off.
        SetValue(SoundManager.Instance.IsMusicEnable() && SoundManager.Instance.IsSoundEnable());
    }

    public void SetValue(bool isOn)
    {
        SoundManager.Instance.SetMusicEnable(isOn);
        cross.SetActive(!isOn);
    }
}
