/*
 * Draws a magenta sphere of radius rad at this object's position in the Scene view, whether or not
 * the object is selected.
 */
using UnityEngine;

public class DrawEnder : MonoBehaviour
{
    public float rad = 0.12f;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;

        Gizmos.DrawSphere(transform.position, rad);
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;

        Gizmos.DrawSphere(transform.position, rad);
    }
}
