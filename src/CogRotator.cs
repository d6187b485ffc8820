/*
 * Each frame, sets this object's z rotation to the linked cog's world z angle times Rate, negated
 * when Inverse is set, plus Offset.
 */
using UnityEngine;

public class CogRotator : MonoBehaviour
{
    public GameObject LinkedCog;
    public bool Inverse;
    [Range(0, 360)] public float Offset;
    [Range(0, 20)] public float Rate = 1;

    void Update()
    {
        transform.rotation = Quaternion.Euler(0, 0, (Inverse ? -1 : 1) * LinkedCog.transform.rotation.eulerAngles.z * Rate + Offset);
    }
}
