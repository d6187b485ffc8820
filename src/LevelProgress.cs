/// <summary>
/// Four independent flags for one level. Merge combines them with logical OR, so a flag that is set
/// stays set, and the JSON methods store them under the fixed keys open, complete, perfect and
/// time_perfect.
/// </summary>
public class LevelProgress
{	
	public bool isOpen;
	public bool isComplete;
	public bool isPerfect;
	public bool isTimePerfect;
	
	public void Merge(LevelProgress progress)
	{
		isOpen = isOpen || progress.isOpen;
		isComplete = isComplete || progress.isComplete;
		isPerfect = isPerfect || progress.isPerfect;
		isTimePerfect = isTimePerfect || progress.isTimePerfect;
	}

	public JSONObject ToJSONObject()
	{
		var result = new JSONObject();
		result.AddField("open", isOpen);
		result.AddField("complete", isComplete);
		result.AddField("perfect", isPerfect);
		result.AddField("time_perfect", isTimePerfect);
		return result;
	}

	public static LevelProgress FromJSONObject(JSONObject jObject)
	{
		return new LevelProgress 
		{
			isOpen = jObject["open"].b,
			isComplete = jObject["complete"].b,
			isPerfect = jObject["perfect"].b,
			isTimePerfect = jObject["time_perfect"].b 
		};
	}
}
