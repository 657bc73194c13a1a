/// <summary>
/// Serializable start and end values of one power type, in LevelAnalytics.
/// </summary>
[System.Serializable]
public class SpecialPowerAnalytics {
    public SpecialPowersType type;
    public int start;
    public int end;
}
