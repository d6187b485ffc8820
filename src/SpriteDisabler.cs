/*
 * Turns the listed GameObjects and Behaviours off when this renderer leaves every camera's view
 * and back on when it reappears. It can also start them hidden.
 */
using UnityEngine;

public class SpriteDisabler : MonoBehaviour {

	public GameObject[] targets;
	
	public Behaviour[] components;
	
	public bool InitiallyVisible = true;

	// Use this for initialization
	void Start () {
		if(!InitiallyVisible) SetAllActive(false);
	}
	
	// called when object goes out of frame
	void OnBecameInvisible()
	{
		SetAllActive(false);
	}
	
	// called when object comes into frame
	void OnBecameVisible()
	{
		SetAllActive(true);
	}
	
	/// <summary>
	/// Null or destroyed entries in either array are skipped.
	/// </summary>
	void SetAllActive(bool isActive)
	{
		foreach(GameObject target in targets)
			if (target) {
				target.SetActive(isActive);
		}
		
		foreach(Behaviour component in components)
			if (component) {
				component.enabled = isActive;
		}
	}
}
