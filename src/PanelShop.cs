/*
 * Shop panel that rebuilds its list of purchase cards each time it is shown and again whenever
 * DataManager reports a purchase. The list starts with one power-up package card, then ammo cards
 * for owned weapons, then unlock cards for weapons not yet owned. Weapon cards raise a
 * not-enough-coins event, which this panel answers by showing the coins panel. The subscription to
 * purchases lasts only while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelShop : Panel
{
	public Transform shopItemsContainer;
	public WeaponShopItemGUI weaponShopItemGUIPrefab;
	public WeaponUnlockShopItemGUI weaponUnlockShopItemGUIPrefab;
	public PowerUpShopItemGUI powerUpShoItemGUIPrefab;
	public Panel panelCoins;
	
	public override void OnEnable()
	{
		base.OnEnable();
		// Each purchase rebuilds the whole list, so the cards reflect new ownership and prices at
		// once.
		DataManager.Instance.evtSomethingPurchased += PopulateShopPanel;
	}

	void OnDisable()
	{
		// Unsubscribes only while a DataManager instance still exists, so disabling during
		// teardown does not reach into a missing singleton.
		if(!DataManager.IsNull)
		{
			DataManager.Instance.evtSomethingPurchased -= PopulateShopPanel;
		}
	}

	public override void Show()
	{
		base.Show();
		PopulateShopPanel();
		
		DataManager.Instance.SceneVisited("ShopPanel");
		Debug.Log("PanelShop:G");
	}
	
	public void ShowShopPanel()
	{
		GUIManager.Instance.ShowPanel(this);
	}

	public void HideShopPanel()
	{
		GUIManager.Instance.HidePanel(this);
	}

	void PopulateShopPanel()
	{
		Debug.Log("PanelShop:A");
		//Destroy container
		if (shopItemsContainer != null)
		{
			// Walks the children from last to first while destroying them. Destroy takes effect at
			// the end of the frame, so childCount does not shrink during the loop.
			for (int i = shopItemsContainer.childCount - 1; i >= 0 ; i--)
			{
				if (shopItemsContainer.GetChild(i) != null)
				{
					Destroy(shopItemsContainer.GetChild(i).gameObject);
				}
			}
		}
		
		// The power-up package card is the first card in the container.
		GameObject powerUpGo = Instantiate(powerUpShoItemGUIPrefab.gameObject, shopItemsContainer);
		powerUpGo.transform.localScale = new Vector3(1f, 1f, 1f);
		PowerUpShopItemGUI powerUpItem = powerUpGo.GetComponent<PowerUpShopItemGUI>();
		if (powerUpItem != null)
		{
			powerUpItem.Set(DataManager.Instance.DataPersistent.powerUpsPackage);
		}
		Debug.Log("PanelShop:C");
		// First pass: each ammShopItems entry whose ammoType the player owns gets an ammo purchase
		// card, in list order.
		DataManager.Instance.DataPersistent.ammShopItems.ForEach(y =>
		{
			if(DataManager.Instance.DataProgress.weaponsOwned.Exists(k => k == y.ammoType))
			{
				GameObject go = Instantiate(weaponShopItemGUIPrefab.gameObject, shopItemsContainer.position, shopItemsContainer.rotation);
				go.transform.SetParent(shopItemsContainer);
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				WeaponShopItemGUI item = go.GetComponent<WeaponShopItemGUI>();
				if (item != null)
				{
					item.Set(y);
					// A failed purchase on this card opens the coins panel.
					item.evtNoEnoghCoins += ShowCoinsPanel;
				}
			}
		});
		Debug.Log("PanelShop:D");
		
		// Second pass: ammShopItems entries for weapons the player does not own become unlock
		// cards built from the ammo entry's data.
		DataManager.Instance.DataPersistent.ammShopItems.ForEach(y =>
		{
			if (!DataManager.Instance.DataProgress.weaponsOwned.Exists(k => k == y.ammoType))
			{
				GameObject go = Instantiate(weaponUnlockShopItemGUIPrefab.gameObject, shopItemsContainer.position, shopItemsContainer.rotation);
				go.transform.SetParent(shopItemsContainer);
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				WeaponUnlockShopItemGUI item = go.GetComponent<WeaponUnlockShopItemGUI>();
				if (item != null)
				{
					// Find returns the first entry with this ammoType. That is y itself unless an
					// earlier entry shares the type.
					AmmoShopItem ammo = DataManager.Instance.DataPersistent.ammShopItems.Find(a => a.ammoType == y.ammoType);
					if (ammo != null)
					{
						WeaponUnlockItem newWeapon = new WeaponUnlockItem(y.ammoType, DataManager.UNLOCK_WEAPON, ammo.amountOfAmmo, ammo.description);
						// colorLerp is set right after Instantiate and before the card's Start
						// runs. Start then tints the card halfway between its normal and important
						// colours.
						item.colorLerp = 0.5f;
						item.Set(newWeapon);
						item.evtNoEnoghCoins += ShowCoinsPanel;
					}
				}
			}
		});
		Debug.Log("PanelShop:E");
		// Third pass: the weaponUnlockItem entries for weapons not owned get full-important-colour
		// cards. A type that is not owned and appears in both lists gets one card from each pass.
		DataManager.Instance.DataPersistent.weaponUnlockItem.ForEach(y =>
		{
			if (!DataManager.Instance.DataProgress.weaponsOwned.Exists(k => k == y.ammoType))
			{
				GameObject go = Instantiate(weaponUnlockShopItemGUIPrefab.gameObject, shopItemsContainer.position, shopItemsContainer.rotation);
				go.transform.SetParent(shopItemsContainer);
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				WeaponUnlockShopItemGUI item = go.GetComponent<WeaponUnlockShopItemGUI>();
				if (item != null)
				{
					item.colorLerp = 1f;
					item.Set(y);
					item.evtNoEnoghCoins += ShowCoinsPanel;
				}
			}
		});
		Debug.Log("PanelShop:F");
	}

	void ShowCoinsPanel()
	{
		GUIManager.Instance.ShowPanel(panelCoins);
	}
}
