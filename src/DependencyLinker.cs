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
        _pos = transform.position;
    }

    void FixedUpdate()
    {
        var tmp = transform.position;

        switch (LinkType)
        {
            case Type.RotationToPositionX:
                tmp.x = _pos.x + CurveA.Evaluate(master.transform.rotation.eulerAngles.z);
                transform.position = tmp;
                break;
            case Type.RotationToPositionY:
                tmp.y = _pos.y + CurveA.Evaluate(master.transform.rotation.eulerAngles.z);
                transform.position = tmp;
                break;
            case Type.PositionXToRotation:
                var tmp1 = transform.localEulerAngles;
                tmp1.z = CurveA.Evaluate(master.transform.position.x);
                transform.localEulerAngles = tmp1;
                break;
            case Type.RotationToRotation:
                var tmp2 = transform.localEulerAngles;
                tmp2.z = CurveA.Evaluate(master.transform.localEulerAngles.z);
                transform.localEulerAngles = tmp2;

                break;
            case Type.RotationToFollower:
                GetComponent<Follow>().offset = CurveA.Evaluate(master.transform.localEulerAngles.z);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
