using UnityEngine;

public class SoundButton : Button
{
    public GameObject cross;
    public MusicButton musicButton;

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();

        bool isOn = SoundManager.Instance.IsSoundEnable();

        if (isOn && musicButton)
        {
            musicButton.SetValue(!isOn);
        }

        SetValue(!isOn);
    }

    public override void Awake()
    {
        base.Awake();

        renderer.material.SetFloat("_Phase", 1.0f);
    }

    public override void OnDestroy()
    {
        DestroyImmediate(renderer.material);
        base.OnDestroy();
    }

    public override void Start()
    {
        base.Start();

        cross.renderer.sharedMaterial = renderer.material;
        SetValue(SoundManager.Instance.IsSoundEnable());
    }

    public void SetValue(bool isOn)
    {
        SoundManager.Instance.SetSoundEnable(isOn);
        cross.SetActive(!isOn);
    }
}
