/*
 * On Awake, sets the configured sorting layer ID and order on this object's renderer, if it has
 * one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetRendererLayer : MonoBehaviour
{
	public int LayerIndex;
	public int LayerOrder;

	// Use this for initialization
	void Awake ()
	{
		if (renderer)
		{
			renderer.sortingLayerID = LayerIndex;
			renderer.sortingOrder = LayerOrder;
		}
	}
}
