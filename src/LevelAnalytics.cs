/*
 * Serializable analytics entry for one level, kept in DataProgress.levelsAnalytics. The
 * three-argument constructor sets only which level the entry describes, leaving time and bones at
 * zero and the ammo and power lists empty.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelAnalytics {
    public int id;
    public int specialId;
    public bool isSpecial;
    public float timeSpentOnLevel;
    public int bonesStart;
    public int bonesEnd;
    public List<AmmoAnalytics> ammo = new List<AmmoAnalytics>();
    public List<SpecialPowerAnalytics> specialPowers = new List<SpecialPowerAnalytics>();

    public LevelAnalytics() {
    }

    public LevelAnalytics(int id, int specialId, bool isSpecial) {
        this.id = id;
        this.specialId = specialId;
        this.isSpecial = isSpecial;
    }
}
