/*
 * Serializable designer values for one level, listed in DataLevelDesigner.levelsDesignData.
 */
using UnityEngine;

// One level's designer values; PanelDesigner makes a row for each int field and a spacer for each header.
[System.Serializable]
public class LevelDesignData {
    /// <summary>
    /// HideInInspector keeps levelId out of the inspector, but the copy constructor still carries
    /// it.
    /// </summary>
    [HideInInspector]
    public int levelId;
    [Header("SpecialPowers")]
    public int minSpecialPowersPerLevel;
    public int maxSpecialPowersPerLevel;
    [Header("Ammo")]
    public int minAmmoPerLevel;
    public int maxAmmoPerLevel;
    public int damageWithBulletsPerRange;
    [Header("Coins")]
    public int minCoinsPerLevel;
    public int maxCoinsPerLevel;
    [Header("Cats")]
    public int catsCumulatedHealth;

    public LevelDesignData() {
    }

    /// <summary>
    /// Copies all nine fields one by one, so later edits to the copy leave the source unchanged. A
    /// field added to this class must be added here too, or copies keep 0 for it. A null source
    /// throws.
    /// </summary>
    public LevelDesignData(LevelDesignData other) {
        levelId = other.levelId;
        minSpecialPowersPerLevel = other.minSpecialPowersPerLevel;
        maxSpecialPowersPerLevel = other.maxSpecialPowersPerLevel;
        minAmmoPerLevel = other.minAmmoPerLevel;
        maxAmmoPerLevel = other.maxAmmoPerLevel;
        damageWithBulletsPerRange = other.damageWithBulletsPerRange;
        minCoinsPerLevel = other.minCoinsPerLevel;
        maxCoinsPerLevel = other.maxCoinsPerLevel;
        catsCumulatedHealth = other.catsCumulatedHealth;
    }
}
