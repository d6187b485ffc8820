/*
 * Activates the background whose array slot matches the current category's position in the
 * category list; an out-of-range index or null slot activates nothing.
 */
using UnityEngine;

public class BackgroundChooser : MonoBehaviour {
	
	public  GameObject[]  bg_list;
	
	  void  Awake (){
		
		var  categoryID=LevelManager.currentCategoryID;
		var  category=LevelManager.Instance.GetCategory(categoryID);
		var  index=LevelManager.Instance.Categories.IndexOf(category);
		
		if(index>=0  &&  index<bg_list.Length)
		{
			var  go=bg_list[index];
			if(go!=null)
			{
				go.SetActive(true);
			}
		}
	}
}
