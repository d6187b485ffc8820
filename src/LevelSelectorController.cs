/*
 * Builds the level grid for the current category and opens a level when an unlocked button is
 * clicked. Awake loads the category and the user's progress for it and passes both to initButtons.
 * That method shows one button per level, sets each button's state from its progress entry, and
 * gives exactly one button a heartbeat pulse when a candidate exists.
 */
using System.Linq;
using UnityEngine;

public class LevelSelectorController : MonoBehaviour
{
	public LevelButton[] LevelButtons;

	private Category currentCategory;

	private CategoryProgress currentCategoryProgress;

	public void Awake()
	{
		currentCategory = LevelManager.Instance.GetCategory(LevelManager.currentCategoryID);
		currentCategoryProgress = LevelManager.Instance.GetUserProgress().GetCategory(currentCategory.Id);
		initButtons(currentCategory, currentCategoryProgress);
	}

	public void OnLevelButtonClicked(LevelButton button)
	{
		Debug.Log("Level button " + button.number + " clicked");
		// button.number is 1-based. The count check keeps index number - 1 inside the progress
		// list, and a level with no entry yet stays closed.
		if (currentCategoryProgress.LevelProgresses.Count >= button.number && currentCategoryProgress.LevelProgresses[button.number - 1].isOpen)
		{
			LevelManager.currentLevelID = currentCategory.Levels[button.number - 1].Scene;
			Application.LoadLevel(currentCategory.Levels[button.number - 1].Scene);
		}
	}

	private void initButtons(Category category, CategoryProgress categoryProgress)
	{
		for (int i = 0; i < LevelButtons.Length; i++)
		{
			LevelButtons[i].gameObject.SetActive(false);
		}
		bool pulsing = false;
		// When the category has more levels than progress entries, the button for the last entry
		// pulses. For example, 10 levels with 4 entries pulses button 4.
		if (categoryProgress != null && category.Levels.Count > categoryProgress.LevelProgresses.Count)
		{
			LevelButtons[categoryProgress.LevelProgresses.Count - 1].GetComponent<HeartbeatPulse>().enabled = true;
			pulsing = true;
		}
		for (int i = 0; i < category.Levels.Count && i < LevelButtons.Length; i++)
		{
			LevelButtons[i].number = i + 1;
			LevelButtons[i].gameObject.SetActive(true);
			if (categoryProgress != null && categoryProgress.LevelProgresses.Count > i)
			{
				LevelButtons[i].State = LevelInfoToButtonState(categoryProgress.LevelProgresses[i]);
				// Otherwise the first Open button pulses, and the pulsing flag stops any later
				// button from pulsing too.
				if (!pulsing && LevelButtons[i].enabled && LevelButtons[i].State == LevelButton.ButtonState.Open)
				{
					LevelButtons[i].GetComponent<HeartbeatPulse>().enabled = true;
					pulsing = true;
				}
			}
			else
			{
				LevelButtons[i].State = LevelInfoToButtonState(null);
			}
		}
		if (pulsing)
		{
			return;
		}
		// Fallback when nothing is open: pulse the first Perfect button. SuperPerfect buttons are
		// never picked.
		for (int j = 0; j < category.Levels.Count && j < LevelButtons.Length; j++)
		{
			if (LevelButtons[j].enabled && LevelButtons[j].State == LevelButton.ButtonState.Perfect)
			{
				LevelButtons[j].GetComponent<HeartbeatPulse>().enabled = true;
				break;
			}
		}
	}

	public static LevelButton.ButtonState LevelInfoToButtonState(LevelProgress progress)
	{
		// A null entry or one not open is Closed. For an open entry, isPerfect with isTimePerfect
		// gives SuperPerfect, isPerfect alone gives Perfect, and otherwise it is Open.
		if (progress != null && progress.isOpen)
		{
			if (progress.isPerfect)
			{
				if (progress.isTimePerfect)
				{
					return LevelButton.ButtonState.SuperPerfect;
				}
				return LevelButton.ButtonState.Perfect;
			}
			return LevelButton.ButtonState.Open;
		}
		return LevelButton.ButtonState.Closed;
	}
}
