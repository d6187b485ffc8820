/*
 * Opens the store by spawning the Store resource at the origin, and hides itself whenever the pro
 * version is owned, checked every frame; the child sprite is full size while held and 0.86 when
 * released.
 */
using UnityEngine;

public class CartButton : Button {
	public  GameObject  sprite;
	
	protected override  void OnButtonDown(){
		base.OnButtonDown();
		sprite.transform.localScale=new Vector3(1.0f,1.0f);
	}

	protected override  void OnButtonUp(){
		base.OnButtonUp();
		sprite.transform.localScale=new Vector3(0.86f,0.86f);
	}

	protected override  void OnButtonPressed(){
		base.OnButtonPressed();
		Instantiate(Resources.Load("Store"), Vector3.zero, Quaternion.identity);
		gameObject.SetActive(!EcomManager.Instance.IsProVersion());
	}
	  void  Update (){
		gameObject.SetActive(!EcomManager.Instance.IsProVersion());
	}
}
