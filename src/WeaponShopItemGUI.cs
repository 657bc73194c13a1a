/*
 * Shop card for buying ammo: Set fills it from an AmmoShopItem and its weapon sprite, and BuyAmmo
 * asks DataManager to spend the coins.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WeaponShopItemGUI : MonoBehaviour
{
	public Text title;
	public Text ammoAmount;
	public Text priceCoins;
	public Image weapon;
	public Button buy;
	public Image bone;
	public Text buttonName;
	public Image panelItem;
	public Text description;
	
	AmmoShopItem _ammo;
	
	public event Action evtNoEnoghCoins;
	
	public void Set(AmmoShopItem ammo)
	{
		WeaponSprites si = SpriteManager.Instance.weaponsSprites.Find(k => k.type == ammo.ammoType);
		_ammo = ammo;
		// Without a sprite entry for the type, the texts keep their prefab values but the item is
		// still stored for buying.
		if (si != null)
		{
			bone.gameObject.SetActive(true);
			buttonName.text = " Buy Ammo";
			panelItem.color = Color.white;
			title.text = si.name + " Ammo";
			weapon.sprite = si.sprite;
			if (ammo.amountOfAmmo < 0)
			{
				ammoAmount.text = "∞";
			}
			else
			{
				// Amounts of 1000 or more are shown in thousands with at most one decimal. For
				// example, 1500 becomes "1.5K", 2000 becomes "2K" and 999 stays "999".
				ammoAmount.text = ammo.amountOfAmmo > 999 ? String.Format("{0:0.#}K", ammo.amountOfAmmo / 1000f) : ammo.amountOfAmmo.ToString();
			}
			priceCoins.text = ammo.coinsPrice.ToString();
			description.text = ammo.description;
		}
	}

	public void BuyAmmo()
	{
		// A false result from DataManager raises the not-enough-coins event, if anything listens.
		if (!DataManager.Instance.BuyAmmo(_ammo.ammoType, _ammo.coinsPrice, _ammo.amountOfAmmo))
		{
			if(evtNoEnoghCoins != null) evtNoEnoghCoins();
		}
	}
}
