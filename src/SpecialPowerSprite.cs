/*
 * Serializable pairing of a power type with a sprite, listed in
 * SpriteManager.specialPowersSprites.
 */
using UnityEngine;

[System.Serializable]
public class SpecialPowerSprite
{
	public SpecialPowersType type;
	public Sprite sprite;
}
