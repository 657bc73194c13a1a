/*
 * Serializable start and end ammo for one weapon type, listed in LevelAnalytics.ammo.
 */
using MoreMountains.CorgiEngine;

[System.Serializable]
public class AmmoAnalytics {
    public Weapon.Type type;
    public int start;
    public int end;
}
