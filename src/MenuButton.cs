/*
 * In-game menu button that opens the pause menu. It starts pulsing as a hint once the same level
 * has been reloaded three times in a row. Static fields keep the last loaded scene index and the
 * restart count across scene loads.
 */
using UnityEngine;

public class MenuButton : Button
{
    public const int RestartsToShowHint = 3;

    public MonoBehaviour[] Pulse;

    private static int _lastLoaded;
    private static int _restarts;

    public bool EnabledBeat
    {
        set
        {
            foreach (MonoBehaviour item in Pulse)
            {
                item.enabled = value;
            }
        }
    }

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();
        EnabledBeat = false;
        FindObjectOfType<InGameMenu>().OnMenuButtonClick();
    }

    public override void Awake()
    {
        base.Awake();

        // A scene with a CinemaEffect object resets the count and never pulses.
        if (GameObject.Find("CinemaEffect"))
        {
            _restarts = 0;
            return;
        }

        if (_lastLoaded == Application.loadedLevel)
        {
            _restarts++;
            // The count rises once per reload of the same level: reloads one and two give 1 and 2,
            // and the third gives 3, which turns the pulse on.
            if (_restarts >= RestartsToShowHint)
            {
                EnabledBeat = true;
            }
        }
        else
        {
            _restarts = 0;
        }

        _lastLoaded = Application.loadedLevel;
    }
}
