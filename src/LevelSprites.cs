/*
 * Serializable id-keyed level image and dog sprite, listed in SpriteManager.levelSprites.
 */
using UnityEngine;

[System.Serializable]
public class LevelSprites
{
	public int id;
	public Sprite levelImageSprite;
	public Sprite dogSprite;
}
