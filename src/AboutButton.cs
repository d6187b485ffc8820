/*
 * Toggles between the menu and the about panel on each press, unlocking an achievement every time
 * and logging a design event only when opening; the escape key closes an open store first,
 * otherwise closes the about panel or quits.
 */
using UnityEngine;
using GA.API;

public class AboutButton :Button {
	
	bool  isOn = false;
	public  GameObject  menu;
	public  GameObject  about;

	protected override  void OnButtonPressed(){
				base.OnButtonPressed();
				SocialManager.Instance.UnlockAchievementNowYouKnow();
				
				 isOn = !isOn;
				
				if(isOn)
				{
					menu.SetActive(false);
					about.SetActive(true);
					GetComponent<Animator>().SetTrigger("Open");
					Design.NewEvent(SettingsManager.Instance.UserEvent+":"+SettingsManager.Instance.CreditsEvent);
				}
				else
				{
					menu.SetActive(true);
					about.SetActive(false);
					GetComponent<Animator>().SetTrigger("Close");
				}
	}
	
	  void  Update (){
		if(Input.GetKeyDown(KeyCode.Escape))
		 {
			StoreUI store=GameObject.FindObjectOfType<StoreUI>();
			if(store)
			{
				store.OnCloseClick();
			}
			else
			{
				if(isOn)
				{
					// Reuses the toggle so the back key also restores the menu and plays the Close
					// trigger.
					OnButtonPressed();
				}
				else
					{
						Application.Quit();
					}
			}
	
		}
  	 }
}
