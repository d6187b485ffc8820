/*
 * Opens the achievements list on press, swaps its icon every frame by whether the social service
 * is ready, and grows by a tenth while held.
 */
using UnityEngine;

public class AchievementsButton : Button {

	 public  Sprite gplaySprite;
	 public  Sprite gobletSprite;
	
		
	protected override  void OnButtonPressed(){
		base.OnButtonPressed();
		SocialManager.Instance.ShowAchievementsList();
	}
	  void  Update (){
			if(SocialManager.Instance.isServiceReady)
			{
				 	GetComponent<SpriteRenderer>().sprite=gobletSprite;
			}
			else
				{
					GetComponent<SpriteRenderer>().sprite=gplaySprite;
				}
	}
	protected override  void OnButtonDown(){
		base.OnButtonDown();
		this.transform.localScale=new Vector3(1.1f,1.1f,1.1f);
	}
	protected override  void OnButtonUp(){
		base.OnButtonUp();
		this.transform.localScale=Vector3.one;
	}
}
