/*
 * Goes to the next level only once the collected blot count has reached the required count;
 * earlier presses are ignored and get no base press feedback.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class NextButton : Button
{
    protected override void OnButtonPressed()
    {
        int required = GameController.Instance.blotRequired;
        int collected = GameController.Instance.blotCollected;

        if (collected >= required)
        {
            base.OnButtonPressed();

            GameController.Instance.GoToNextLevel();
        }
    }
}
