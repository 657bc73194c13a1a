using System.Collections.Generic;

// The level designer's overrides; a negative cumulated health means unset.
[System.Serializable]
public class DataLevelDesigner {
    public List<LevelDesignData> levelsDesignData = new List<LevelDesignData>();
    public int firstLevelCumulatedHealth = -1;
    public int lastLevelCumulatedHealth = -1;
}
