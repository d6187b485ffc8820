/*
 * A gravity point that can be teleported directly. While in the Moving state it is pushed each
 * physics step toward the target position, with a force equal to the remaining offset.
 */
using UnityEngine;

public class MainGravityPoint : GravityPointLogic {
    public enum State{ Idle, Moving }
    private State state = State.Idle;
    private Vector2 position = new Vector2();

    private void Update() {
    }

	private void FixedUpdate () {
        if(state == State.Moving) {
            Vector2 direction = position - Utils.ToVector2(gameObject.transform.position);
			// The force shrinks as the point nears the target. At 2 units away it is 2, and at the
			// target it is zero.
			gameObject.rigidbody2D.AddForce(direction);
        }
	}

    public void TeleportTo(Vector2 position) {
		gameObject.transform.position = position;
    }

    public void setTargetPosition(Vector2 position) {
        this.position = position;
    }

    public void setState(State state) {
        this.state = state;
    }
}
