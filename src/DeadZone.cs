/*
 * Marks a normal-state blot that enters this trigger as Dead, stops its rigidbody and adds one to
 * the controller's dead count.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        var script = other.gameObject.GetComponent<BlotLogic>();
        // Blots not in a normal state are skipped, so a dead blot is not counted again.
        if (script != null && script.state.isNormal())
        {
            script.state = BlotLogic.BlotState.Dead;
            script.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            AbstractGameController.Instance.blotDead++;
        }
    }
}
