/// <summary>
/// Serializable level entry in DataPersistent.levels: ids, lock flag, texts and tutorial flag.
/// </summary>
[System.Serializable]
public class LevelInfo {
    public int id;
    public int levelId;
    public int specialLevelId;
    public bool isLocked;
    public string name;
    public string caption;
    public bool isTutorial;
}
