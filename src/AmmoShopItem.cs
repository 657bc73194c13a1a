/*
 * Serializable shop offer in DataPersistent.ammShopItems: ammo type, amount, coin price and text.
 */
using MoreMountains.CorgiEngine;

[System.Serializable]
public class AmmoShopItem {
    public Weapon.Type ammoType;
    public int amountOfAmmo;
    public int coinsPrice;
    public string description;
}
