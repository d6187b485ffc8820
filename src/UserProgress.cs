/*
 * Holds the player's whole save: counters, flags, hint count and a per-category progress list
 * looked up by ID. Categories and levels open on demand, and levels are only appended at the end,
 * which keeps each list index equal to its level number. Merge folds another save into this one,
 * keeping the higher counters and the lower version. The JSON methods write the save and read it
 * back, resetting any field they cannot read to its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserProgress
{
	/// <summary>
	/// New saves get this value, and Merge parses it with System.Version, so it must stay in a
	/// major.minor form.
	/// </summary>
	public const string LatestVersion = "2.0";
	public const int DefaultHintsCount = 5;

	public string version = LatestVersion;
	public int collectedBlots = 0;
	public int deadBlots = 0;
	public bool wasRated = false;
	public bool isProVersion = false;
	public int avaliableHintCount = DefaultHintsCount;
	public List<CategoryProgress> CategoryProgessList = new List<CategoryProgress>();

	public CategoryProgress GetCategory(string categoryId)
	{
		// This is a linear search on the exact ID, so the first match wins if IDs repeat. Null
		// means the category is not in the list.
		int index = CategoryProgessList.FindIndex(c => c.categoryID == categoryId);
		return index != -1
			? CategoryProgessList[index]
			: null;
	}

	/// <summary>
	/// Returns true only when a new category is created. An existing category with no levels gets
	/// its first open level but still returns false.
	/// </summary>
	public bool OpenCategory(string categoryId)
	{
		CategoryProgress category = GetCategory(categoryId);
		if (category != null)
		{
			if (category.LevelProgresses.Count == 0)
			{
				category.LevelProgresses.Add(new LevelProgress{isOpen = true});
			}
			return false;
		}

		category = new CategoryProgress ();
		category.categoryID = categoryId;
		category.LevelProgresses.Add(new LevelProgress{isOpen = true});
		CategoryProgessList.Add(category);
		return true;
	}

	/// <summary>
	/// Appends only when levelNumber equals the current count, which is the next level. With 3
	/// levels, OpenLevel(id, 3) adds level 3, while OpenLevel(id, 5) or an unknown ID does nothing.
	/// </summary>
	public void OpenLevel(string categoryId, int levelNumber)
	{
		CategoryProgress category = GetCategory(categoryId);
		if (category != null && category.LevelProgresses.Count == levelNumber)
		{
			category.LevelProgresses.Add(new LevelProgress{isOpen = true});
		}
	}

	/// <summary>
	/// Unlike CategoryProgress.updateLevelProgress, this never opens the next level, and a level
	/// number out of range is ignored.
	/// </summary>
	public void UpdateProgressLevel(string categoryId, int levelNumber, LevelProgress progress)
	{
		CategoryProgress category = GetCategory(categoryId);
		if (category != null && category.LevelProgresses.Count > levelNumber)
		{
			category.LevelProgresses[levelNumber].Merge(progress);
		}
	}

	public int GetPerfects()
	{
		int result = 0;
		foreach (var category in CategoryProgessList)
		{
			foreach (var progress in category.LevelProgresses)
			{
				result += progress.isPerfect ? 1 : 0;
			}
		}
		return result;
	}

	public int GetSuperPerfects()
	{
		int result = 0;
		foreach (var category in CategoryProgessList)
		{
			foreach (var progress in category.LevelProgresses)
			{
				result += (progress.isTimePerfect && progress.isPerfect) ? 1 : 0;
			}
		}
		return result;
	}
	/// <summary>
	/// Null, "1" and "0" are treated as 1.0 before comparing, and any other string must parse as
	/// System.Version or the constructor throws. The lower version is kept, so 2.0 merged with "1"
	/// gives "1.0". wasRated, isProVersion and avaliableHintCount keep this object's values.
	/// Categories found only in the other save are added as the same instances.
	/// </summary>
	public void Merge(UserProgress progress)
	{
		var thisVersion = ParseVersion(version);
		var otherVersion = ParseVersion(progress.version);
		this.version = otherVersion > thisVersion ? thisVersion.ToString() : otherVersion.ToString();
		this.deadBlots = Math.Max(this.deadBlots, progress.deadBlots);
		this.collectedBlots = Math.Max(this.collectedBlots, progress.collectedBlots);
		if(progress.CategoryProgessList != null) {
			foreach(var category in progress.CategoryProgessList) {
				var thisCategory = GetCategory(category.categoryID);
				if(thisCategory == null) {
					this.CategoryProgessList.Add(category);
				} else {
					thisCategory.Merge(category);
				}
			}
		}
	}

	private static Version ParseVersion(string version)
	{
		return (version == null || version == "1" || version == "0")
			? new Version(1, 0)
			: new Version(version);
	}

	public JSONObject ToJSONObject()
	{
		var result = new JSONObject(JSONObject.Type.OBJECT);
		var categories = new JSONObject(JSONObject.Type.ARRAY);
		foreach (CategoryProgress category in CategoryProgessList) {
			categories.Add(category.ToJSONObject());
		}

		result.AddField("version", version);
		result.AddField("blots_collected", collectedBlots);
		result.AddField("blots_dead", deadBlots);
		result.AddField("was_rated", wasRated);
		result.AddField("categories", categories);
		result.AddField("is_pro", isProVersion);
		result.AddField("avaliable_hint_count", avaliableHintCount);
		return result;
	}

	public static UserProgress FromJObject(JSONObject jObject)
	{
		UserProgress result = new UserProgress();
		// Each lambda is the callback GetField takes for a field it cannot read, and it puts the
		// field back to the value a new save starts with.
		jObject.GetField(ref result.version, "version", name =>  result.version = LatestVersion);
		jObject.GetField(ref result.collectedBlots, "blots_collected", name =>  result.collectedBlots = 0);
		jObject.GetField(ref result.deadBlots, "blots_dead", name =>  result.deadBlots = 0);
		jObject.GetField(ref result.wasRated, "was_rated", name =>  result.wasRated = false);
		jObject.GetField(ref result.isProVersion, "is_pro", name =>  result.isProVersion = false);
		jObject.GetField(ref result.avaliableHintCount, "avaliable_hint_count", name =>  result.avaliableHintCount = DefaultHintsCount);
		// If there are no categories, the list stays empty.
		var jCategories = jObject["categories"];
		if(jCategories != null) {
			foreach (JSONObject jCategory in jCategories.list)
			{
				result.CategoryProgessList.Add(CategoryProgress.FromJSONObject(jCategory));
			}
		}
		return result;
	}
}
