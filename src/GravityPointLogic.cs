/*
 * Computes the pull this point exerts on a normal blot, using distance bands, and keeps itself in
 * the game controller's gravitySources list from Awake until destroy. Inside nearRadius the pull
 * is nearForce, inside gravityRadius it is force, and beyond that it is zero.
 */
using UnityEngine;

public class GravityPointLogic : MonoBehaviour, IGravitySource {
	public float force = 2;
	public float gravityRadius = 3;

	public float nearForce = 3.5f;
	public float nearRadius = 2;
	public float danceRadius = 1;
	public float danceVilocityVariation = 3;

	public virtual Vector2 GravitationalInfluence(BlotLogic blot) {
		if(!blot.state.isNormal()) return Vector2.zero;

		Vector2 direction = transform.position - blot.transform.position;
		// Bands are compared as squared distances. For example, at distance 1.5 with the defaults,
		// 2.25 < 4, so nearForce 3.5 applies.
		if(direction.sqrMagnitude < nearRadius*nearRadius) {
			if(direction.sqrMagnitude < danceRadius*danceRadius) {
				// Inside danceRadius the blot also gets a random velocity kick of up to
				// ±danceVilocityVariation per axis on every call, on top of the returned pull.
				Vector2 danceShot = new Vector2(Random.Range(-danceVilocityVariation, danceVilocityVariation), Random.Range(-danceVilocityVariation, danceVilocityVariation));
				blot.rigidbody2D.velocity += danceShot;
			}
			direction = direction.normalized;
			direction *= nearForce;
		} else if(direction.sqrMagnitude < gravityRadius*gravityRadius || gravityRadius < 0) {
			direction = direction.normalized;
			direction *= force;

		} else {
			direction = Vector2.zero;
		}
		return direction;
	}

	public virtual void Awake() {
		AbstractGameController.Instance.gravitySources.Add(this);
	}
	public virtual void OnDestroy() {
		if(AbstractGameController.Instance){
			AbstractGameController.Instance.gravitySources.Remove(this);
		}
	}

	public virtual void OnDrawGizmos() {
		Utils.DrawCircleGizmo(transform, Color.black, gravityRadius);
		Utils.DrawCircleGizmo(transform, Color.black, nearRadius);
	}
}
