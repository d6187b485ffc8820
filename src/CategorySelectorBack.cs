/*
 * Back button for the category selector. With indx at -1 it returns to the main menu scene, and
 * the Escape key does the same. Any other indx scrolls the selector to that page instead.
 */
using UnityEngine;

public class CategorySelectorBack : Button
{
    public int indx = -1;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (indx == -1)
            {
                OnButtonPressed();
            }
        }
    }

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();
        if (indx == -1)
        {
            Application.LoadLevel("MainMenu");
        }
        else
        {
            FindObjectOfType<CategorySelectorController>().GotoPageAnimated(indx);
        }
    }
}
