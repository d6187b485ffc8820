/*
 * Switches every OneSide child between colors A and B on a repeating timer, and pushes a color to
 * the children only when it changes.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    [Range(0.01f, 10)] public float Period;
    [Range(0, 10)] public float Phase;
    public LogicColor A;
    public LogicColor B;

    private LogicColor _current;
    private OneSide[] _cachedChildren;

    public LogicColor Current
    {
        get { return _current; }
        set
        {
            if (value != _current)
            {
                _current = value;
                // Children are looked up once, on the first change, so OneSide children added
                // later are not updated.
                if (_cachedChildren == null)
                    _cachedChildren = GetComponentsInChildren<OneSide>();
                foreach (var oneSide in _cachedChildren)
                {
                    oneSide.logicColor = _current;
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Even rounded counts pick A and odd ones pick B; e.g. Period 2, Phase 0, 3 s in gives
        // RoundToInt(1.5)=2, so A.
        var value = Mathf.RoundToInt(Time.timeSinceLevelLoad/Period + Phase)%2 == 0;
        Current = value ? A : B;
    }

}
