/*
 * Each physics step, sets every OneSide child to color A while Target's position lies inside this
 * object's 2D collider, and to B otherwise.
 */
using UnityEngine;

public class ColorSwitch : MonoBehaviour
{
    public LogicColor A;
    public LogicColor B;
    public GameObject Target;

    private OneSide[] _cachedChildren;
    private LogicColor _current;

    public LogicColor Current
    {
        get { return _current; }
        set
        {
            // The equality check skips the child loop on steps where the overlap result is
            // unchanged.
            if (value != _current)
            {
                _current = value;
                // Cached on the first change, so children added afterwards keep their old color.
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
        var value = collider2D.OverlapPoint(Target.transform.position);
        Current = value ? A : B;
    }
}
