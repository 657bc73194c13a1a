/// <summary>
/// Serializable pairing of a dog type with a name, listed in SpriteManager.dogSprites.
/// </summary>
[System.Serializable]
public class DogSprite
{
	public DogType dogType;
	public string name;
}
