/*
 * Checks the special powers: freezing, cactus and drink effects on enemies, how units are counted
 * down, and how powers and ammo pickups are spawned. Manager fills every prefab slot of a
 * SpecialPowersManager, and Cat builds an enemy whose active behaviours Moving reads back. Most
 * tests set the saved powers through NewDataManager, create the manager and enemies, and then
 * either click GUI buttons or call UsePowerUp while the engine steps through simulated time.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PowersTests : KitTest {
    const SpecialPowersType Husky = SpecialPowersType.HuskyFreeze, Cactus = SpecialPowersType.ChihuahuaCactus, Drink = SpecialPowersType.BernardDrink;

    /// <summary>
    /// Fills every prefab field that the powers, spawns and ammo drops read from. The drink prefab
    /// gets a particles object and an Enemies-only bullet mask, and the drink test compares a
    /// redirected shot's mask with that value.
    /// </summary>
    static SpecialPowersManager Manager() {
        var m = Make<SpecialPowersManager>();
        m.huskyFreezeIcePrefab = Engine.CreatePrefab("ice");
        m.chihuahuaCatusPrefab = Engine.CreatePrefab("cactus").AddComponent<ChihuahuaCactus>();
        m.bernardDrinkPrefab = Engine.CreatePrefab("drink").AddComponent<BernardDrink>();
        m.bernardDrinkPrefab.particles = Ui<Transform>(m.bernardDrinkPrefab).gameObject;
        m.bernardDrinkPrefab.bulletNewMask = LayerMask.GetMask("Enemies");
        m.stompableDefault = Engine.CreatePrefab("stomp").AddComponent<Stompable>();
        m.specialPowerItem = Engine.CreatePrefab("item").AddComponent<SpecialPowerView>();
        m.ammoPrefab = Engine.CreatePrefab("ammo").AddComponent<WeaponUpgrade>();
        return m;
    }

    /// <summary>
    /// The enemy gets every behaviour that Moving checks and a walk speed of zero, so it stays
    /// where it was placed. Its shooter gets a projectile prefab so the drink test has a shot to
    /// inspect.
    /// </summary>
    static CorgiController Cat(float x) {
        var cat = At<CorgiController>(x, 0, 9, false);
        var g = cat.gameObject;
        g.AddComponent<EnemiesRegister>();
        g.AddComponent<Health>();
        g.AddComponent<Animator>();
        g.AddComponent<AISimpleWalk>().Speed = 0;
        g.AddComponent<GiveDamageToPlayer>();
        g.AddComponent<AIShootOnSight>().projectile = Engine.CreatePrefab("shot").AddComponent<SimpleProjectile>();
        return cat;
    }

    /// <summary>
    /// A cat counts as moving only while all five behaviours are active. If any single power turns
    /// off one of them, the result is false.
    /// </summary>
    static bool Moving(CorgiController c) => c.enabled && c.GetComponent<AISimpleWalk>().enabled && c.GetComponent<Animator>().enabled
        && !c.GetComponent<GiveDamageToPlayer>().disable && c.GetComponent<AIShootOnSight>().enabled;

    [Fact]
    public void ButtonsUseOneUnitFreezeEveryCatAndCountDownOnlyWhileUnpaused() {
        // The player owns two Husky units and no Cactus, so the cactus button should start out
        // non-interactable.
        var dm = NewDataManager(d => d.DataProgress.specialPowers.Add(new SpecialPower(Husky, 2)));
        Manager();
        var cats = new[] { Cat(2), Cat(6) };
        // The GUI is created inactive so that its button list is in place before it wakes. It is
        // activated and stepped once, which lets it read the saved amounts.
        var gui = Make<SpecialPowersGUI>(active: false);
        gui.buttons = new[] { Husky, Cactus }.Select(t => new SpecialPowersGUI.SpecialPowerButton {
            type = t, btn = Ui<Button>(gui), amount = Ui<Text>(gui), disableGFX = new GameObject(), countDown = Ui<Text>(gui) }).ToList();
        gui.buttons.ForEach(b => b.btn.gameObject.AddComponent<CanvasGroup>());
        gui.gameObject.SetActive(true);
        Engine.Step();
        var (husky, cactus) = (gui.buttons[0], gui.buttons[1]);
        Assert.True(husky.btn.interactable);
        Assert.Equal("2", husky.amount.text);
        Assert.False(cactus.btn.interactable);

        // Clicking a power the player has zero units of spawns nothing.
        cactus.btn.onClick.Invoke();
        Assert.Empty(Object.FindObjectsOfType<ChihuahuaCactus>());
        // One click takes a single unit, from 2 to 1, and freezes both cats at once. Each cat
        // stops moving, gains a Stompable and gets one child, the ice.
        husky.btn.onClick.Invoke();
        Assert.Equal("1", husky.amount.text);
        Assert.All(cats, c => { Assert.False(Moving(c)); Assert.NotNull(c.GetComponent<Stompable>()); Assert.Equal(1, c.transform.childCount); });
        Assert.False(husky.btn.interactable);
        Assert.True(husky.disableGFX.activeSelf);

        // After 4 simulated seconds the countdown reads 6. The 20 paused seconds that follow leave
        // it at 6, so only unpaused time counts.
        Engine.RunSeconds(4);
        Assert.Equal("6", husky.countDown.text);
        GameManager.Instance.Pause();
        Engine.RunSeconds(20);
        Assert.Equal("6", husky.countDown.text);
        Assert.False(Moving(cats[0]));
        GameManager.Instance.UnPause();
        // After the remaining 6 seconds plus a margin, every cat is back to normal: its Stompable
        // and ice are gone. The Husky button is usable again because one unit is left, and Cactus
        // stays locked.
        Engine.RunSeconds(6.2f);
        Assert.All(cats, c => { Assert.True(Moving(c)); Assert.Null(c.GetComponent<Stompable>()); Assert.Equal(0, c.transform.childCount); });
        Assert.True(husky.btn.interactable);
        Assert.False(husky.disableGFX.activeSelf);
        Assert.False(cactus.btn.interactable);
    }

    [Fact]
    public void CactusAndDrinkActOnEveryCatUntilTheirTimeEnds() {
        // One unit of each power is owned, so every amount should reach 0 by the end.
        var dm = NewDataManager(d => d.DataProgress.specialPowers.AddRange(new[] { new SpecialPower(Cactus, 1), new SpecialPower(Drink, 1) }));
        var m = Manager();
        Make<Camera>();
        var cats = new[] { Cat(2), Cat(6) };
        Engine.Step();
        // The cactus hits every cat at once, leaving each with 5 health, and within a second each
        // cat is stopped and holds a cactus child. About 10.5 seconds later the cats move again
        // and no cactus is left.
        m.UsePowerUp(Cactus);
        Assert.All(cats, c => Assert.Equal(5, c.GetComponent<Health>().CurrentHealth));
        Engine.RunSeconds(1);
        Assert.All(cats, c => { Assert.False(Moving(c)); Assert.NotNull(c.GetComponentInChildren<ChihuahuaCactus>()); });
        Engine.RunSeconds(9.5f);
        Assert.All(cats, c => Assert.True(Moving(c)));
        Assert.Empty(Object.FindObjectsOfType<ChihuahuaCactus>());

        // While the drink lasts, each shooter's target layer is Enemies. The one projectile fired
        // is owned by the first cat and carries the prefab's bullet mask. After 10 seconds the
        // target layer returns to Player and the drink object is gone.
        m.UsePowerUp(Drink);
        Engine.Step();
        Assert.All(cats, c => Assert.Equal("Enemies", c.GetComponent<AIShootOnSight>().enemyLayer));
        var shot = Object.FindObjectsOfType<SimpleProjectile>().Single();
        Assert.Equal(cats[0].gameObject, shot.Owner);
        Assert.Equal(m.bernardDrinkPrefab.bulletNewMask.value, shot.CollisionMask.value);
        Engine.RunSeconds(10);
        Assert.All(cats, c => Assert.Equal("Player", c.GetComponent<AIShootOnSight>().enemyLayer));
        Assert.Empty(Object.FindObjectsOfType<BernardDrink>());
        Assert.All(dm.DataProgress.specialPowers, p => Assert.Equal(0, p.amount));
    }

    /// <summary>
    /// The expected -1 is the fallback value of Find(...)?.amount ?? -1 when the list has no Husky
    /// entry. Row by row: with nothing owned, nothing appears. With 2 owned and 1 picked in this
    /// level, the total becomes 1 and the level's entry ends at -1 by that fallback. With 3 and 2,
    /// both drop by one, to 2 and 1.
    /// </summary>
    [Theory]
    [InlineData(0, 0, -1)]
    [InlineData(2, 1, -1)]
    [InlineData(3, 2, 1)]
    public void ConsumeTakesOneFromTheTotalAndFromThisLevelsPickups(int owned, int pickedHere, int pickedAfter) {
        var dm = NewDataManager(d => {
            if (owned > 0) d.DataProgress.specialPowers.Add(new SpecialPower(Husky, owned));
            if (pickedHere > 0) d.DataProgress.currentLevel.specialPowers.Add(new SpecialPower(Husky, pickedHere));
        });
        dm.ConsumeSpecialPower(Husky);
        Assert.Equal(owned > 0 ? owned - 1 : -1, dm.DataProgress.specialPowers.Find(p => p.type == Husky)?.amount ?? -1);
        Assert.Equal(pickedAfter, dm.DataProgress.currentLevel.specialPowers.Find(p => p.type == Husky)?.amount ?? -1);
    }

    /// <summary>
    /// Each row gives a single type a nonzero weight, so all 20 spawns must be that type. Each
    /// spawned view must sit as a child of the spawner, at the spawner's position.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0, Husky)]
    [InlineData(0, 1, 0, Cactus)]
    [InlineData(0, 0, 1, Drink)]
    public void SpawnedPowerFollowsTheWeightsAndSitsOnItsSpawner(float husky, float cactus, float drink, SpecialPowersType type) {
        NewDataManager();
        var m = Manager();
        (m.huskyProb, m.chihuahuaProb, m.bernardProb) = (husky, cactus, drink);
        var spawner = Make<CoinSpawner>();
        spawner.transform.position = new Vector3(3, 1, 0);
        for (int i = 0; i < 20; i++) m.SpawnSpecialPower(spawner);
        var views = spawner.GetComponentsInChildren<SpecialPowerView>();
        Assert.Equal(20, views.Length);
        Assert.All(views, v => { Assert.Equal(type, v.type); Assert.Equal(spawner.transform.position, v.transform.position); });
    }

    [Fact]
    public void SpawnedAmmoIsAnOrdinaryOwnedWeaponUpToMaxGunSizedByDamage() {
        // Four weapon types are owned, yet the assertions allow only HuntingRifle and Shotgun
        // drops when the argument is 100.
        var owned = new List<Weapon.Type> { Weapon.Type.Shank, Weapon.Type.Shotgun, Weapon.Type.HuntingRifle, Weapon.Type.BFG };
        NewDataManager(d => d.DataProgress.weaponsOwned = owned);
        var m = Manager();
        var picks = Enumerable.Range(0, 300).Select(_ => m.SpawnAmmo(100).GetComponent<WeaponUpgrade>()).ToList();
        var rifles = picks.FindAll(p => p.WeaponToGive == Weapon.Type.HuntingRifle);
        // Out of 300 draws, between 170 and 230 must be rifles carrying 2 ammo each. Every other
        // draw must be a shotgun with 5 ammo.
        Assert.InRange(rifles.Count, 170, 230);
        Assert.All(rifles, p => Assert.Equal(2, p.ammo));
        Assert.All(picks.Except(rifles), p => { Assert.Equal(Weapon.Type.Shotgun, p.WeaponToGive); Assert.Equal(5, p.ammo); });
        // Passing an explicit type overrides the random choice every time.
        for (int i = 0; i < 20; i++)
            Assert.Equal(Weapon.Type.Shotgun, m.SpawnAmmo(100, Weapon.Type.Shotgun).GetComponent<WeaponUpgrade>().WeaponToGive);
    }
}
