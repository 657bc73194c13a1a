/// <summary>
/// Serializable death count for one level, kept in DataProgress.deaths.
/// </summary>
[System.Serializable]
public class LevelInt {
    public int levelId;
    public int deaths;
}
