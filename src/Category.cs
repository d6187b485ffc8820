/*
 * Serializable level category holding a name, an id and its ordered levels, none of them null by
 * default.
 */
using System.Collections.Generic;

[System.Serializable]
public class Category {
    public string Name = string.Empty;
    public string Id = string.Empty;
    public List<LevelInfo> Levels = new List<LevelInfo>();
}
