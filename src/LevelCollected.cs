using System.Collections.Generic;

// What was picked up in the level being played; lost on game over.
[System.Serializable]
public class LevelCollected {
    public List<SpecialPower> specialPowers = new List<SpecialPower>();
    public List<DataManager.AmmoPackage> ammo = new List<DataManager.AmmoPackage>();
    public int coins;
    public int bonusBones;
}
