/*
 * A button of the store screen: registered ahead of the StoreUI, which claims every touch, it hands
 * its press to the store's handler named by action (OnFreeClick, OnBuyClick, OnRestoreClick or
 * OnCloseClick).
 */
using UnityEngine;

public class StoreButton : Button {
	public StoreUI store;
	public string action;

	protected override void OnButtonPressed(){
		base.OnButtonPressed();
		store.SendMessage(action);
	}
}
