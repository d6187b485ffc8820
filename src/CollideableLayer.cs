/*
 * Forwards a blot collision reported on a child layer to its parent object; nothing happens if the
 * parent has no receiver.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(AlwaysSelectMyParent))]
public class CollideableLayer : MonoBehaviour, ICollideable
{
	public void ColliderWithBlot (BlotColliderResult param)
	{
		transform.parent.SendMessage ("ColliderWithBlot", param, SendMessageOptions.DontRequireReceiver);		
	}
}
