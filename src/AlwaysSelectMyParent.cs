/*
 * An empty component, listed under Select Parent in the component menu.
 */
using UnityEngine;

[AddComponentMenu("Select Parent/Always Select My Parent")]
public class AlwaysSelectMyParent : MonoBehaviour {
}
