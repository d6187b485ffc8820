/*
 * Keeps one category's per-level flags, where the index in LevelProgresses is the level number.
 * Updating the last known level appends a new open level, so the list grows one level at a time.
 * Merge ORs the flags for shared indices and takes any extra levels from the other side. The JSON
 * methods round-trip the list as a named array.
 */
using System.Collections.Generic;

public class CategoryProgress
{
	public string categoryID;
	public List<LevelProgress> LevelProgresses = new List<LevelProgress>();

	/// <summary>
	/// Flags only ever turn on, because each is OR-ed in. levelNumber must be below Count or the
	/// indexer throws. For example, with 3 levels, updating level 2 (the last one) appends an open
	/// level 3.
	/// </summary>
	public void updateLevelProgress(int levelNumber, LevelProgress progress)
	{
		LevelProgresses[levelNumber].isOpen |= progress.isOpen;
		LevelProgresses[levelNumber].isComplete |= progress.isComplete;
		LevelProgresses[levelNumber].isPerfect |= progress.isPerfect;
		LevelProgresses[levelNumber].isTimePerfect |= progress.isTimePerfect;
		if (levelNumber + 1 == LevelProgresses.Count)
		{
			OpenNextLevel();
		}
	}
	public void OpenNextLevel()
	{
		LevelProgress nextLevel = new LevelProgress();
		nextLevel.isOpen = true;
		LevelProgresses.Add(nextLevel);
	}
	
	public int GetPerfectResultCount()
	{
		int result = 0;
		foreach (var item in LevelProgresses)
		{
			result += (item.isPerfect ? 1 : 0);
		}

		return result;
	}

	public int GetSuperPerfectResultCount()
	{
		int result = 0;
		foreach (var item in LevelProgresses)
		{
			result += (item.isPerfect && item.isTimePerfect ?  1 : 0);
		}
		
		return result;
	}

	/// <summary>
	/// The loop merges only the shared prefix, and break is reached only when the other list is
	/// shorter. If this list has 2 levels and the other has 4, indices 0 and 1 are merged and
	/// indices 2 and 3 are appended. The appended entries are the other list's own instances, so
	/// both lists share them.
	/// </summary>
	public void Merge(CategoryProgress progress)
	{
		for (int i = 0; i < LevelProgresses.Count; i++)
		{
			if (progress.LevelProgresses.Count > i)
			{
				LevelProgresses[i].Merge(progress.LevelProgresses[i]);
			}
			else
				break;
		}
		if(progress.LevelProgresses.Count > LevelProgresses.Count)
		{
			for (int i = LevelProgresses.Count; i < progress.LevelProgresses.Count; i++)
			{
				LevelProgresses.Add(progress.LevelProgresses[i]);
			}
		}
	}

	public JSONObject ToJSONObject()
	{
		var result = new JSONObject(JSONObject.Type.OBJECT);
		var category = new JSONObject(JSONObject.Type.ARRAY);
		foreach (LevelProgress level in LevelProgresses) {
			category.Add(level.ToJSONObject());
		}
		
		result.AddField("name", categoryID);
		result.AddField("levels", category);
		return result;
	}

	/// <summary>
	/// Array order becomes level order, so element 0 is level 0.
	/// </summary>
	public static CategoryProgress FromJSONObject(JSONObject jObject)
	{
		CategoryProgress result = new CategoryProgress();
		result.categoryID = jObject["name"].str;
		var jLevels = jObject["levels"];
		foreach (var jLevel in jLevels.list) {
			result.LevelProgresses.Add(LevelProgress.FromJSONObject(jLevel));
		}
		return result;
	}
}
