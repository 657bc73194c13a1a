/*
 * Displays one special power's sprite and amount, looked up once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialPowerGUI : MonoBehaviour
{
	private SpecialPower specialPower;

	public SpecialPower SpecialPower
	{
		get
		{
			return specialPower;
		}
		set
		{
			specialPower = value;
		}
	}
	
	public Text amount;
	public Image sprite;

	void Start()
	{
		// SpecialPower must be assigned before Start runs. The sprite is left unchanged when no
		// sprite entry matches the type.
		SpecialPowerSprite si = SpriteManager.Instance.specialPowersSprites.Find(y => y.type == specialPower.type);
		if (si != null)
		{
			sprite.sprite = si.sprite;
		}
		amount.text = specialPower.amount.ToString();
	}


	// Update is called once per frame
	void Update()
	{
	}
}
