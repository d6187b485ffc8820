/*
 * Back button, also triggered by Escape, that loads the category selector scene without calling
 * the base press handler.
 */
using UnityEngine;

public class LevelSelectorBack : Button
{
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnButtonPressed();
        }
    }

    protected override void OnButtonPressed()
    {
        Application.LoadLevel("CategorySelector");
    }
}
