/*
 * Serializable player state in one object: inventory, unlocks, the level being played, counters,
 * options, sign-in and analytics. Every list and nested object is created up front, so a new
 * instance starts empty with zero coins.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;

[System.Serializable]
public class DataProgress {
    public List<DataManager.Ammo> ammo = new List<DataManager.Ammo>();
    public List<Weapon.Type> weaponsOwned = new List<Weapon.Type>();
    public Weapon.Type currentWeapon;
    public int coins;
    public LevelCollected currentLevel = new LevelCollected();
    public List<int> idsLevelsUnlocked = new List<int>();
    public List<int> idsSpecialLevelsUnlocked = new List<int>();
    public int currentLevelId;
    public int currentSpecialLevelId;
    public bool isSpecialLevel;
    public List<SpecialPower> specialPowers = new List<SpecialPower>();
    public List<DogType> dogsOwned = new List<DogType>();
    public int enemiesKilled;
    public int gameTime;
    public Options options = new Options();
    /// <summary>
    /// While false, AllSceneManager.GoToLevelSelector sends the player to the story scene instead
    /// of the level selector.
    /// </summary>
    public bool storyModeSeen;
    public bool hasReceivedGift;
    public bool isFBLoggedIn;
    public string FBEmail = "";
    public bool isGoldenShotgunAwarded;
    public bool launchEventGoldenShotgun;
    public string launchedFromUrl = "";
    /// <summary>
    /// A default BundleIdentifier is not valid, so IsThisOlderThan answers false on it until a
    /// parsed version is stored here.
    /// </summary>
    public BundleIdentifier serverBundleIndetifier = new BundleIdentifier();
    public AdsActivity adsActivity = new AdsActivity();
    public List<LevelInt> deaths = new List<LevelInt>();
    public List<SceneVisited> scenesVisited = new List<SceneVisited>();
    public List<LevelAnalytics> levelsAnalytics = new List<LevelAnalytics>();

    // Banked coins plus the coins picked up in the level being played.
    public int GetAllCoins {
        // For example, 120 banked coins and 15 picked up in the level give 135.
        get { return coins + currentLevel.coins; }
    }
}
