// A special level, played after the level whose position is insertAfterId.
[System.Serializable]
public class SpecialLevelInfo {
    public int insertAfterId;
    public int specialLevelId;
}
