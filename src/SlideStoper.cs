/*
 * Once no blots remain, this turns off the joint motor and zeroes the velocity every frame.
 */
using UnityEngine;

public class SlideStoper : MonoBehaviour {

	void Update () {
		if (GameController.Instance.blots.Count == 0) {
			GetComponent<SliderJoint2D>().useMotor=false;
			rigidbody2D.velocity = Vector2.zero;
		}
	}
}
