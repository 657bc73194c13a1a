/*
 * Checks the shop and coins panels by pressing their item buttons and reading the player's
 * progress data afterwards. OpenShop registers one store product and builds the coins panel and
 * the shop with their containers and item prefabs, linking the shop to the coins panel. It also
 * adds a loading screen whose overlay starts hidden, runs a frame, then shows the shop. Each test
 * creates its DataManager first, so OpenShop and the purchases work on that data.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class ShopTests : PanelHostTest {
    PanelShop shop;
    PanelCoins coinsPanel;
    GameObject overlay;

    void OpenShop() {
        UM_Store.AddProduct(DataManager.BONES_PACK_1, "$0.99", 0.99f, "USD");
        coinsPanel = Panel<PanelCoins>(p => {
            p.coinItemsContainer = Make<CanvasGroup>("packs", p.canvas.transform).transform;
            // The three texts the prefab gets are bound in order to pack name, price and coin
            // count. The test later reads the price back as "$0.99".
            p.coinItemGUIPrefab = Prefab<CoinItemGUI>(3, (c, t) => { c.packName = t[0]; c.price = t[1]; c.coins = t[2]; });
        });
        shop = Panel<PanelShop>(p => {
            p.shopItemsContainer = Make<CanvasGroup>("items", p.canvas.transform).transform;
            p.weaponShopItemGUIPrefab = Prefab<WeaponShopItemGUI>();
            p.weaponUnlockShopItemGUIPrefab = Prefab<WeaponUnlockShopItemGUI>();
            // The count text starts as a "#REPLACE of each" template. The first test expects "3 of
            // each", so showing the shop must fill in the number.
            p.powerUpShoItemGUIPrefab = Prefab<PowerUpShopItemGUI>(2, (c, t) => { c.textReplaceNumber = t[0]; c.price = t[1]; t[0].text = "#REPLACE of each"; });
            p.panelCoins = coinsPanel;
        });
        // The loading screen is made inactive and its overlay is assigned before it is activated.
        // In Unity, Awake runs only on activation, so the field is set by the time it wakes.
        var loading = Make<PanelLoading>(active: false);
        loading.panel = overlay = new GameObject("overlay");
        overlay.SetActive(false);
        loading.gameObject.SetActive(true);
        Engine.Step();
        shop.ShowShopPanel();
    }

    [Fact]
    public void AmmoIsBoughtWithBonesAndTooFewBonesOpenTheCoinsPanel() {
        // 150 bones: the first ammo purchase leaves 50, so it costs 100 and grants 40 shotgun
        // ammo. The second purchase finds 50 < 100, leaves the bones unchanged and opens the coins
        // panel over a non-interactable shop.
        var dm = NewDataManager(d => d.DataProgress.coins = 150);
        OpenShop();
        var items = shop.shopItemsContainer;
        Assert.Equal(5, items.childCount); // power-ups, shotgun ammo, three weapons to unlock
        Assert.Equal("3 of each", items.GetComponentInChildren<PowerUpShopItemGUI>().textReplaceNumber.text);
        var ammo = items.GetComponentInChildren<WeaponShopItemGUI>();
        ammo.BuyAmmo();
        Assert.Equal(50, dm.DataProgress.coins);
        Assert.Equal(40, Shotgun(dm).quantity);

        ammo.BuyAmmo();
        Assert.Equal(50, dm.DataProgress.coins);
        Assert.Equal(1f, coinsPanel.canvas.alpha);
        Assert.False(shop.canvas.interactable);
        Assert.Equal(3, coinsPanel.coinItemsContainer.childCount);
        var pack = coinsPanel.coinItemsContainer.GetComponentInChildren<CoinItemGUI>();
        Assert.Equal("$0.99", pack.price.text);
        bool overlayShown = false;
        // The handler records whether the overlay is visible when the purchase starts. With the
        // check after BuyCoins, this shows the overlay is up only while a purchase runs.
        ShopManager.Instance.evtPurchaseStarted += () => overlayShown = overlay.activeSelf;
        pack.BuyCoins();
        Assert.True(overlayShown);
        Assert.False(overlay.activeSelf);
    }

    /// <summary>
    /// Runs once with the store answering "paid" and once without. Every store purchase must grant
    /// its reward only when paid: 500 coins, three special powers at amount 3, and the hunting
    /// rifle with 15 ammo.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StorePurchasesAreGrantedOnlyWhenTheStoreSaysPaid(bool paid) {
        var dm = NewDataManager();
        OpenShop();
        UM_Store.AnswerPaidForTest(paid);
        shop.shopItemsContainer.GetComponentInChildren<PowerUpShopItemGUI>().BuyPowerUp();
        shop.shopItemsContainer.GetComponentInChildren<WeaponUnlockShopItemGUI>().BuyUnlock();
        // Here no failed bone purchase opens the coins panel, so it is shown directly before its
        // pack is bought.
        coinsPanel.ShowPanel();
        coinsPanel.coinItemsContainer.GetComponentInChildren<CoinItemGUI>().BuyCoins();
        var p = dm.DataProgress;
        Assert.Equal(paid ? 500 : 0, p.coins);
        Assert.Equal(paid ? 3 : 0, p.specialPowers.FindAll(s => s.amount == 3).Count);
        Assert.Equal(paid, p.weaponsOwned.Contains(Weapon.Type.HuntingRifle));
        Assert.Equal(paid ? 15 : 0, p.ammo.Find(a => a.weaponType == Weapon.Type.HuntingRifle).quantity);
    }
}
