/*
 * On wake, puts the renderer on a fixed sorting layer and order.
 */
using UnityEngine;

public class BackgroundQuad : MonoBehaviour {
	public int LevelName;

	void Awake () {
		GetComponent<Renderer>().sortingLayerID = 2;
		GetComponent<Renderer>().sortingOrder = 1;
		
	}
}
