/*
 * Shop card for unlocking a weapon. Set fills it from a WeaponUnlockItem and its sprite, with the
 * price taken from ShopManager by product id. BuyUnlock hands the product to DataManager. Start
 * tints the card between two colours by colorLerp.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WeaponUnlockShopItemGUI : MonoBehaviour
{
	public Text weaponName;
	public Text ammoAmount;
	public Text priceCoins;
	public Image weapon;
	public Button buy;
	public Text description;
	public Color colorNormal;
	public Color colorImportant;
	public float colorLerp;

	public void Start()
	{
		// The tint is applied once, so colorLerp must be set before Start runs.
		var panelImage = GetComponent<Image>();
		if (panelImage != null)
		{
			panelImage.color = Color.Lerp(colorNormal, colorImportant, colorLerp);
		}
	}

	WeaponUnlockItem _unlockWeapon;
	public event Action evtNoEnoghCoins;

	public void Set(WeaponUnlockItem unlockWeapon)
	{
		_unlockWeapon = unlockWeapon;
		WeaponSprites si = SpriteManager.Instance.weaponsSprites.Find(k => k.type == _unlockWeapon.ammoType);
		if (si != null)
		{
			weapon.sprite = si.sprite;
			if (unlockWeapon.amountOfAmmo < 0)
			{
				ammoAmount.text = "∞";
			}
			else
			{
				// Amounts of 1000 or more are shown in thousands. For example, 12345 shows
				// "12.3K".
				ammoAmount.text = unlockWeapon.amountOfAmmo > 999? String.Format("{0:0.#}K", unlockWeapon.amountOfAmmo / 1000f) : unlockWeapon.amountOfAmmo.ToString();
			}
			// The price text comes from ShopManager for the product id rather than from a coin
			// amount.
			priceCoins.text = ShopManager.Instance.GetPrice(_unlockWeapon.productId);
			weaponName.text = si.name;
			description.text = unlockWeapon.description;

		}
	}

	public void BuyUnlock()
	{
		DataManager.Instance.BuyUnlock(_unlockWeapon.productId, _unlockWeapon);
	}
}
