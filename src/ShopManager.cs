using System;
using MoreMountains.Tools;

/// <summary>
/// In-app purchases through the store; the success callback runs only for a paid answer.
/// </summary>
public class ShopManager : PersistentSingleton<ShopManager>
{
	public event Action evtPurchaseStarted;
	public event Action evtPurchaseEnded;

	public string GetPrice(string productId)
	{
		return UM_Store.GetPrice(productId);
	}

	public void Purchase(string productId, Action<string, object, UM_PurchaseResult> onSuccess, object data)
	{
		if (evtPurchaseStarted != null)
			evtPurchaseStarted();
		UM_Store.Purchase(productId, result =>
		{
			if (evtPurchaseEnded != null)
				evtPurchaseEnded();
			if (result.isSuccess)
				onSuccess(productId, data, result);
		});
	}
}
