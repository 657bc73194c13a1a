using MoreMountains.CorgiEngine;

// A weapon bought through the store; a negative amountOfAmmo gives unlimited ammo.
[System.Serializable]
public class WeaponUnlockItem {
    public Weapon.Type ammoType;
    public string productId;
    public int amountOfAmmo;
    public string description;

    public WeaponUnlockItem() {
    }

    public WeaponUnlockItem(Weapon.Type ammoType, string productId, int amountOfAmmo, string description) {
        this.ammoType = ammoType;
        this.productId = productId;
        this.amountOfAmmo = amountOfAmmo;
        this.description = description;
    }
}
