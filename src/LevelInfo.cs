/// <summary>
/// Serializable level entry that holds only its scene name, empty by default.
/// </summary>
[System.Serializable]
public class LevelInfo {
    public string Scene = string.Empty;
}
