/*
 * One row of the coin shop. Set fills in the name, store price and coin amount from a CoinsPack.
 * BuyCoins passes that pack's product id and coin count to DataManager.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CoinItemGUI : MonoBehaviour
{
    public Text packName;

    public Text price;

    public Text coins;

    private CoinsPack _coinsPack;

    public void Set(CoinsPack coinsPack)
    {
        _coinsPack = coinsPack;
        packName.text = _coinsPack.packName;
        price.text = PersistentSingleton<ShopManager>.Instance.GetPrice(_coinsPack.productId);
        coins.text = _coinsPack.coins.ToString();
    }

    /// <summary>
    /// Set must have been called first, or _coinsPack is still null.
    /// </summary>
    public void BuyCoins()
    {
        PersistentSingleton<DataManager>.Instance.BuyCoins(_coinsPack.productId, _coinsPack.coins);
    }
}
