/*
 * Shop card for the power-up package: it fills in the pack size and the store price, and its buy
 * action passes the package to DataManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpShopItemGUI : MonoBehaviour
{
	public Text textReplaceNumber;
	public Text price;

	private PowerUpsPackage _powerUpsPackage;

	public event Action evtNoEnoghCoins;

	public void Set(PowerUpsPackage powerUpsPackage)
	{
		_powerUpsPackage = powerUpsPackage;
		// Replaces the "#REPLACE" token in the label's current text. After the first Set the token
		// is gone, so later calls leave the number unchanged.
		textReplaceNumber.text = textReplaceNumber.text.Replace("#REPLACE", powerUpsPackage.numberOfPowerUpsX.ToString());
		price.text = ShopManager.Instance.GetPrice(_powerUpsPackage.productId);
	}

	public void BuyPowerUp()
	{
		DataManager.Instance.BuyPowerUps(_powerUpsPackage);
	}
}
