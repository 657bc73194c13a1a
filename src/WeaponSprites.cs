/*
 * Serializable weapon-type entry with sprite, name and weapon, used by SpriteManager.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

[System.Serializable]
public class WeaponSprites
{
	public Weapon.Type type;
	public Sprite sprite;
	public string name;
	public Weapon weapon;
}
