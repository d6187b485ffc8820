/*
 * Category selection button that reacts to presses only while open and drives its Animator when
 * its state changes. The selector controller assigns categoryNumber and State. Setting State to
 * Open fires the "Open" trigger at once, while AnimationOpen starts a coroutine that waits out the
 * screen fade before firing "AnimateOpen". An accepted press is passed to the controller, which
 * loads that category's level list.
 */
using System;
using System.Collections;
using UnityEngine;

public class CategoryButton : Button
{
    public enum ButtonState
    {
        Closed,
        Open,
        AnimationOpen
    }

    [HideInInspector]
    public int categoryNumber;

    private ButtonState _state;

    /// <summary>
    /// Stores Open directly without firing any animation trigger, unlike the State setter.
    /// </summary>
    public void SetOpenState()
    {
        _state = ButtonState.Open;
    }

    public ButtonState State
    {
        get
        {
            return _state;
        }
        set
        {
            // Assigning the current state again returns early, so triggers fire only on a real
            // change.
            if (value == _state) return;

            // Find animation component
            Animator animator = gameObject.GetComponent<Animator>();
            // Without an Animator no animation plays, but the new state is still stored below.
            if (animator)
            {
                switch (value)
                {
                    case ButtonState.Closed:
                        break;
                    case ButtonState.Open:
                        animator.SetTrigger("Open");
                        break;
                    case ButtonState.AnimationOpen:
                        StartCoroutine("WaitForFadeAndAnimate");
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
            }

            _state = value;
        }
    }

    protected override void OnButtonPressed()
    {
        if (_state == ButtonState.Open)
        {
            base.OnButtonPressed();
            FindObjectOfType<CategorySelectorController>().OnLevelButtonClicked(this);
        }
    }

    protected override void OnButtonUp()
    {
        if (targetSpriteRenderer)
        {
            // Clears the pressed sprite on release whatever the state, and does not call the base
            // handler.
            targetSpriteRenderer.sprite = null;
        }
    }

    protected override void OnButtonDown()
    {
        if (_state == ButtonState.Open)
        {
            base.OnButtonDown();
        }
    }

    IEnumerator WaitForFadeAndAnimate()
    {
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator)
        {
            UIFader fader = FindObjectOfType<UIFader>();
            // While the fader is active, the trigger waits for its delay plus 0.2 seconds so the
            // open animation plays after the fade.
            if (fader.enabled)
            {
                yield return new WaitForSeconds(fader.GetFaderDelay() + 0.2f);
            }
            animator.SetTrigger("AnimateOpen");
        }
    }
}
