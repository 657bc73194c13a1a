using System.Collections.Generic;
using MoreMountains.Tools;

/// <summary>
/// The game's sprite tables, filled in the inspector.
/// </summary>
public class SpriteManager : PersistentSingleton<SpriteManager>
{
	public List<WeaponSprites> weaponsSprites = new List<WeaponSprites>();
	public List<SpecialPowerSprite> specialPowersSprites = new List<SpecialPowerSprite>();
	public List<DogSprite> dogSprites = new List<DogSprite>();
	public List<LevelSprites> levelSprites = new List<LevelSprites>();
	public WeaponSprites goldenShotgun;
}
