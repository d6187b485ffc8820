/*
 * A one-shot trigger that fires on the first physics step in which any particle collider overlaps
 * its inner circle, then clones every normal blot inside a wider circle. Both radii scale with the
 * larger of the x and y local scale.
 */
using UnityEngine;

public class Multiplier : MonoBehaviour {
    public float radius = 0.5f;
    private float scaledRadius { get { return radius * Mathf.Max(gameObject.transform.localScale.x, gameObject.transform.localScale.y); } }

    public float multiRadius = 1f;
    private float scaledMultiRadius { get { return multiRadius * Mathf.Max(gameObject.transform.localScale.x, gameObject.transform.localScale.y); } }

    private bool shot = true;

    private void Start() {
		
    }

    private void FixedUpdate() {
        // shot is cleared before cloning, so the multiplier fires only once.
        if(shot) {
            Collider2D coll= Physics2D.OverlapCircle(gameObject.transform.position, scaledRadius, Utils.GetAllParticlesLayerMask());
            if(coll != null) {
                shot = false;
                MultyNearBlots();
            }
        }
    }

    private void MultyNearBlots() {
        // The overlap list is taken before any clone exists, so new clones are not themselves
        // cloned in this pass.
        Collider2D[] othColl = Physics2D.OverlapCircleAll(gameObject.transform.position, scaledMultiRadius, Utils.GetAllParticlesLayerMask());
        foreach(Collider2D coll in othColl) {
            BlotLogic blot = coll.gameObject.GetComponent<BlotLogic>();
			if(blot != null && blot.state.isNormal()) {
				// Each clone copies the source's position, rotation, color and velocity. The clone
				// and the original then get velocity changes of length 4 in opposite senses along
				// Utils.NormaleVector2 of their equal velocities.
				GameObject multiedBlot = Instantiate(blot.gameObject, blot.gameObject.transform.position, blot.gameObject.transform.rotation) as GameObject;
				multiedBlot.GetComponent<BlotLogic>().color = blot.color;
				multiedBlot.rigidbody2D.velocity = blot.gameObject.rigidbody2D.velocity;
				multiedBlot.rigidbody2D.velocity += Utils.NormaleVector2(multiedBlot.rigidbody2D.velocity).normalized*4;
				blot.gameObject.rigidbody2D.velocity -= Utils.NormaleVector2(blot.gameObject.rigidbody2D.velocity).normalized*4;
			}
        }
    }
	
	public virtual void OnDrawGizmos() {
		Utils.DrawCircleGizmo(transform, Color.green, scaledRadius);
		Utils.DrawCircleGizmo(transform, Color.white, scaledMultiRadius);
	}
}
