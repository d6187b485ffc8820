/*
 * Each physics step, maps the master object's rotation or x position through CurveA onto this
 * object's position, rotation or Follow offset. LinkType selects the mapping, and the position
 * modes measure from where this object started.
 */
using System;
using UnityEngine;

public class DependencyLinker : MonoBehaviour
{
    public enum Type
    {
        RotationToPositionX,
        RotationToPositionY,
        PositionXToRotation,
        RotationToRotation,
        RotationToFollower
    }

    private Vector3 _pos;

    public AnimationCurve CurveA;
    public AnimationCurve CurveB;
    public AnimationCurve CurveC;
    public GameObject master;
    public Type LinkType;

    // Use this for initialization
    void Awake()
    {
        // Position modes add the curve output to this starting point, so the offset does not build
        // up from one step to the next.
        _pos = transform.position;
    }

    void FixedUpdate()
    {
        var position = transform.position;

        switch (LinkType)
        {
            case Type.RotationToPositionX:
                // World z angle lies in 0 to 360; e.g. master at 90° with CurveA(90)=2 puts x at
                // start x plus 2, while y and z stay as they are.
                position.x = _pos.x + CurveA.Evaluate(master.transform.rotation.eulerAngles.z);
                transform.position = position;
                break;
            case Type.RotationToPositionY:
                position.y = _pos.y + CurveA.Evaluate(master.transform.rotation.eulerAngles.z);
                transform.position = position;
                break;
            case Type.PositionXToRotation:
                // Rotation modes replace only the local z angle and keep x and y.
                var angles = transform.localEulerAngles;
                angles.z = CurveA.Evaluate(master.transform.position.x);
                transform.localEulerAngles = angles;
                break;
            case Type.RotationToRotation:
                var rotation = transform.localEulerAngles;
                // Reads master's local z angle, while the position modes read its world rotation.
                rotation.z = CurveA.Evaluate(master.transform.localEulerAngles.z);
                transform.localEulerAngles = rotation;

                break;
            case Type.RotationToFollower:
                // Needs a Follow component on this object, which is looked up again on every step.
                GetComponent<Follow>().offset = CurveA.Evaluate(master.transform.localEulerAngles.z);
                break;
            default:
                // Reached only when LinkType holds a value that is not one of the enum's named
                // members.
                throw new ArgumentOutOfRangeException();
        }
    }
}
