/*
 * Plain holder with no behaviour of its own. Every list and the power-ups package are created up
 * front, so a new instance can be read before anything fills it.
 */
using System.Collections.Generic;
using UnityEngine;

// The game's authored data: levels, shop offers and music.
[System.Serializable]
public class DataPersistent {
    public List<LevelInfo> levels = new List<LevelInfo>();
    public List<SpecialLevelInfo> specialLevels = new List<SpecialLevelInfo>();
    public List<CoinsPack> coinsPacks = new List<CoinsPack>();
    public List<AmmoShopItem> ammShopItems = new List<AmmoShopItem>();
    public List<WeaponUnlockItem> weaponUnlockItem = new List<WeaponUnlockItem>();
    public PowerUpsPackage powerUpsPackage = new PowerUpsPackage();
    /// <summary>
    /// Ordinary and boss levels draw their music from these two separate lists.
    /// </summary>
    public List<AudioClip> backgroundMusicLevel = new List<AudioClip>();
    public List<AudioClip> backgroundMusicBoss = new List<AudioClip>();
}
