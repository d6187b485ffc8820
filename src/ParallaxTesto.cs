/*
 * Offsets the object from its starting position by device tilt. Accelerometer readings are
 * smoothed with a moving average over the last 24 physics steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParallaxTesto : MonoBehaviour {
	public float sensitivity = 1;
	public float smoothSpeed = 0.5f;
	Vector3 targetPos = Vector3.zero;
	Vector3 originalPos = Vector3.zero;

	float xTilt = 0f;
	float yTilt = 0f;
	private List<float> xBuffer;
	private List<float> yBuffer;
	private int WindowSize = 24;

	// Use this for initialization
	void Start () {
		originalPos = gameObject.transform.position;
		xBuffer = new List<float>(WindowSize);
		yBuffer = new List<float>(WindowSize);
	}

	void FixedUpdate () {
		float curX = Input.acceleration.x;
		float curY = -Input.acceleration.y;

		xBuffer.Add(curX);
		yBuffer.Add(curY);

		// Buffers fill to WindowSize and then drop the oldest sample. A sample is always added
		// first, so Average never sees an empty list.
		if (yBuffer.Count>WindowSize){
			yBuffer.RemoveAt(0);
		}
		if (xBuffer.Count > WindowSize) {
			xBuffer.RemoveAt(0);		
		}

		xTilt = xBuffer.Average();
		yTilt = yBuffer.Average();

		targetPos = new Vector3(originalPos.x + xTilt*sensitivity, originalPos.y + yTilt*sensitivity, originalPos.z);

		// Interpolates from the original position rather than the current one. With smoothSpeed
		// 0.5, sensitivity 1 and an averaged tilt of 0.2, the offset is 0.1.
		gameObject.transform.position = Vector3.Lerp(originalPos, targetPos, smoothSpeed);
	}
}
