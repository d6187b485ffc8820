/*
 * Enables the ToEnable behaviours and disables the ToDisable ones while Target's position is
 * inside this object's 2D collider, and does the opposite otherwise; Reverse inverts the test, and
 * Trigger and Stupid change how the result is applied.
 */
using UnityEngine;

public class ComponentSwitch : MonoBehaviour
{
    public MonoBehaviour[] ToEnable;
    public MonoBehaviour[] ToDisable;
    public bool Reverse;
    public bool Trigger;
    public bool Stupid;
    public GameObject Target;

    private bool _isEnabled;
    private bool _triggered;

    public bool IsEnabled
    {
        get { return _isEnabled; }
        set
        {
            if (value != _isEnabled)
            {
                _isEnabled = value;
                foreach (var monoBehaviour in ToEnable)
                {
                    monoBehaviour.enabled = _isEnabled;
                }
                foreach (var monoBehaviour in ToDisable)
                {
                    monoBehaviour.enabled = !_isEnabled;
                }
            }
        }
    }

    void FixedUpdate()
    {
        // XOR inverts the overlap result when Reverse is set.
        var value = Reverse ^ collider2D.OverlapPoint(Target.transform.position);
        if (Stupid)
        {
            // Clearing _isEnabled first makes the setter reapply both lists on every step the
            // point is inside; leaving never undoes them.
            if (value)
            {
                _isEnabled = false;
                IsEnabled = true;
            }
        }
        else if (Trigger)
        {
            // Latches: the first true result enables once, and _triggered blocks every later
            // change, including disabling.
            if (!_triggered && value)
            {
                IsEnabled = true;
                _triggered = true;
            }
        }
        else
        {
            // Default mode: the lists follow the overlap state directly.
            IsEnabled = value;
        }
    }
}
