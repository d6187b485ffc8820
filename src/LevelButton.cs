/*
 * Level selection button whose state chooses which child objects, sprites and label colour are
 * shown. Closed shows a faded label and the decorative circle, open shows a solid circle, and the
 * perfect states add one or two stamps with their own circle sprites. Presses are ignored while
 * closed and otherwise passed to the level selector controller. The label grows while the button
 * is held, and Pulsing turns a heartbeat animation component on and off.
 */
using System;
using UnityEngine;

public class LevelButton : Button
{
    public enum ButtonState
    {
        Closed,
        Open,
        Perfect,
        SuperPerfect
    }

    public GameObject SolidCircleChild;
    public GameObject DecoCircleChild;
    public GameObject DecoCrossChild;
    public GameObject TextLabelChild;
    public GameObject PefectStampChild;
    public GameObject SuperPerfectStampChild;

    public Sprite perfectSprite;
    public Sprite normalSprite;
    public Sprite perfectTimeSprite;

    /// <summary>
    /// Serialized but hidden from the Inspector; change it through State so the child objects stay
    /// in step with it.
    /// </summary>
    [SerializeField]
    [HideInInspector] private ButtonState _state = ButtonState.Closed;

    [SerializeField]
    [HideInInspector] private bool _pulsing = false;

    public ButtonState State
    {
        get
        {
            return _state;
        }
        set
        {
            // An unchanged value skips all child updates, so assigning Closed while the field is
            // still at its Closed default leaves the children as they are.
            if (value != _state)
            {
                switch (value)
                {
                    case ButtonState.Closed:
                        // Alpha 0.2 dims the number label of a locked level.
                        TextLabelChild.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0.2f);
                        SolidCircleChild.SetActive(false);
                        PefectStampChild.SetActive(false);
                        SuperPerfectStampChild.SetActive(false);
                        DecoCircleChild.SetActive(true);
                        break;
                    case ButtonState.Open:
                        TextLabelChild.GetComponent<TextMesh>().color = new Color(0, 0, 0);
                        SolidCircleChild.SetActive(true);
                        SolidCircleChild.GetComponent<SpriteRenderer>().sprite = normalSprite;
                        // The inherited spriteNormal is given the same sprite as the solid circle.
                        spriteNormal = normalSprite;
                        PefectStampChild.SetActive(false);
                        SuperPerfectStampChild.SetActive(false);
                        DecoCircleChild.SetActive(false);
                        break;
                    case ButtonState.Perfect:
                        // Perfect levels get a lighter label, alpha 0.4, with the stamp shown over
                        // it.
                        TextLabelChild.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0.4f);
                        SolidCircleChild.SetActive(true);
                        SolidCircleChild.GetComponent<SpriteRenderer>().sprite = perfectSprite;
                        spriteNormal = perfectSprite;
                        PefectStampChild.SetActive(true);
                        SuperPerfectStampChild.SetActive(false);
                        DecoCircleChild.SetActive(false);
                        break;
                    case ButtonState.SuperPerfect:
                        TextLabelChild.GetComponent<TextMesh>().color = new Color(0, 0, 0, 0.4f);
                        SolidCircleChild.SetActive(true);
                        SolidCircleChild.GetComponent<SpriteRenderer>().sprite = perfectTimeSprite;
                        spriteNormal = perfectTimeSprite;
                        PefectStampChild.SetActive(true);
                        // Super perfect shows both stamps together.
                        SuperPerfectStampChild.SetActive(true);
                        DecoCircleChild.SetActive(false);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
                _state = value;
            }
        }
    }

    public bool Pulsing
    {
        get
        {
            return _pulsing;
        }
        set
        {
            if (value != _pulsing)
            {
                _pulsing = value;
                // Needs a HeartbeatPulse on the same object, which runs only while pulsing.
                GetComponent<HeartbeatPulse>().enabled = value;
            }
        }
    }

    [HideInInspector]
    public int number = 1;

    /// <summary>
    /// Scale applied to the label on press and reset to 1 on release.
    /// </summary>
    public float TextDownScale = 1.2f;

    public override void Awake()
    {
        base.Awake();

        // Random decorative rotations: the circle gets any angle from -180 to 180 degrees, and the
        // cross gets -180, -90, 0 or 90 degrees, because Range(0, 4) returns 0 to 3.
        DecoCircleChild.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-180f, 180f));
        DecoCrossChild.transform.rotation = Quaternion.Euler(0, 0, (UnityEngine.Random.Range(0, 4) - 2) * 90);
    }

    protected override void OnButtonPressed()
    {
        // Locked levels ignore the press entirely, including the base handler.
        if (State != ButtonState.Closed)
        {
            base.OnButtonPressed();
            FindObjectOfType<LevelSelectorController>().OnLevelButtonClicked(this);
        }
    }

    protected override void OnButtonDown()
    {
        base.OnButtonDown();
        // The label grows on every press, even on a closed button, because this override does not
        // check State.
        TextLabelChild.transform.localScale = new Vector3(TextDownScale, TextDownScale);
    }

    protected override void OnButtonUp()
    {
        base.OnButtonUp();
        TextLabelChild.transform.localScale = new Vector3(1, 1);
    }
}
