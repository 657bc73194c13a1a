/*
 * Checks pickups, the data manager's coin and ammo bookkeeping, and the HUD widgets that follow
 * them. KitTest places objects with 2D box colliders at given points and layers, and attaches UI
 * children. The tests overlap a player with pickups and enemies, step the engine, and compare
 * progress data with widget text, colour and scale. Further tests cover spending coins, collecting
 * ammo, the ammo widget's formats, hiding the counters, and the split enemy health bar.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene-building shortcuts shared by the pickups, powers and weapons tests.
public abstract class KitTest : GameTest {
    /// <summary>
    /// Colliders are triggers by default, for pickups; the player and enemies pass false to get
    /// solid colliders.
    /// </summary>
    protected static T At<T>(float x, float y = 0, int layer = 0, bool trigger = true) where T : Component {
        var go = new GameObject(typeof(T).Name);
        go.layer = layer;
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return go.AddComponent<T>();
    }

    protected static T Ui<T>(Component parent) where T : Component {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }
}

public class PickupsTests : KitTest {
    static AmmoGUI NewAmmoGui() {
        var gui = Make<AmmoGUI>();
        gui.text = Ui<Text>(gui);
        gui.lowAmmoColor = Color.red;
        gui.normalColor = Color.white;
        return gui;
    }

    [Fact]
    public void PickupsReachDataManagerAndTheHudFollows() {
        var dm = NewDataManager(d => { d.DataProgress.currentWeapon = Weapon.Type.HuntingRifle; d.DataProgress.currentLevelId = 2; });
        // A solid player sits on layer 8 at the origin, where the 5-point coin, ammo and power
        // overlap it; the second coin at 50 is out of reach.
        var player = At<CharacterBehavior>(0, 0, 8, false);
        player.BehaviorParameters.MaxLives = 2;
        GameManager.Instance.Player = player;
        At<Coin>(0).PointsToAdd = 5;
        At<Coin>(50);
        var ammo = At<WeaponUpgrade>(0);
        ammo.ammo = 7;
        ammo.WeaponToGive = Weapon.Type.HuntingRifle;
        var power = At<SpecialPowerView>(0);
        power.type = SpecialPowersType.ChihuahuaCactus;
        power.effect = Engine.CreatePrefab("fx");
        var enemy = At<Health>(30, 0, 9, false);
        enemy.gameObject.AddComponent<CorgiController>();
        enemy.gameObject.AddComponent<EnemiesRegister>();

        var coins = Make<CoinsGUI>();
        coins.text = Ui<Text>(coins);
        var ammoGui = NewAmmoGui();
        var bones = Make<BonesCounterGUI>();
        bones.text = Ui<Text>(bones);
        var cats = Make<EnemiesCounter>();
        cats.text = Ui<Text>(cats);
        cats.bonus = new GameObject("bonus");
        var hearts = Make<HealthGUI>();
        hearts.hearts = new List<GameObject> { new GameObject(), new GameObject(), new GameObject() };
        var bar = Make<HealthLiniarGUI>();
        bar.healthBar = new GameObject("bar").transform;
        // Two frames let the trigger overlaps register.
        Engine.Run(2);

        Assert.Equal(5, dm.DataProgress.currentLevel.coins);
        Assert.Equal("5", coins.text.text);
        Assert.Equal("1", bones.text.text);
        Assert.Contains(Weapon.Type.HuntingRifle, dm.DataProgress.weaponsOwned);
        Assert.Equal("7", ammoGui.text.text);
        // 7 rounds counts as low ammo, so the text turns red.
        Assert.Equal(Color.red, ammoGui.text.color);
        Assert.Equal(1, dm.DataProgress.specialPowers.Find(p => p.type == SpecialPowersType.ChihuahuaCactus).amount);
        Assert.False(power.gameObject.activeSelf);
        Assert.Equal("1", cats.text.text);
        Assert.False(cats.bonus.activeSelf);

        player.TakeDamage(25, null);
        enemy.TakeDamage(10, null);
        Engine.Run(2);
        // 25 damage leaves two of three hearts and the linear bar at 0.75.
        Assert.Equal(new[] { true, true, false }, hearts.hearts.ConvertAll(h => h.activeSelf));
        Assert.Equal(0.75f, bar.healthBar.localScale.x, 3);
        // 10 damage kills the only enemy, so the counter hides its number and shows the bonus.
        Assert.False(cats.text.gameObject.activeSelf);
        Assert.True(cats.bonus.activeSelf);
        Assert.Equal(1, dm.DataProgress.enemiesKilled);

        var fly = Engine.CreatePrefab("number").AddComponent<FlyUp>();
        fly.textMesh = fly.gameObject.AddComponent<TextMesh>();
        fly.gameObject.AddComponent<MeshRenderer>();
        fly.timeToLive = 1;
        fly.speed = 2;
        var cat = At<Health>(60, 0, 9, false);
        cat.InitialHealth = 100;
        cat.gameObject.AddComponent<DamageTakenNumber>().flyUp = fly;
        // A projectile on layer 11, masked to the Enemies layer, deals 25 of the cat's 100 health.
        var shot = At<SimpleProjectile>(60, 0, 11);
        shot.CollisionMask = LayerMask.GetMask("Enemies");
        shot.Damage = 25;
        Engine.Step();
        Assert.Equal(75, cat.CurrentHealth);
        var number = cat.GetComponentInChildren<FlyUp>();
        // Rising at speed 2, the number is about 1 up after 0.5 seconds and, with a 1-second life,
        // about half faded. By 1.1 seconds it is destroyed, which Unity's overloaded == reports as
        // null.
        Engine.RunSeconds(0.5f);
        Assert.Equal("25", number.textMesh.text);
        Assert.Equal(1f, number.transform.position.y, 1);
        Assert.Equal(0.5f, number.textMesh.color.a, 1);
        Engine.RunSeconds(0.6f);
        Assert.True(number == null);
    }

    [Theory]
    [InlineData(100, 30, 40, 60, 30)]
    [InlineData(40, 30, 40, 0, 30)]
    [InlineData(40, 30, 50, 0, 20)]
    public void SpendCoinsTakesBankedCoinsUnlessTheyDoNotExceedThePrice(int banked, int level, int price, int bankedAfter, int levelAfter) {
        // Rows: 100 banked, price 40, leaves 60 banked. 40 banked, price 40, leaves 0 banked and
        // level coins untouched. 40 banked, price 50, takes all 40 banked plus 10 of the level's
        // 30.
        var dm = NewDataManager(d => { d.DataProgress.coins = banked; d.DataProgress.currentLevel.coins = level; });
        dm.SpendCoins(price);
        Assert.Equal(bankedAfter, dm.DataProgress.coins);
        Assert.Equal(levelAfter, dm.DataProgress.currentLevel.coins);
    }

    [Fact]
    public void AmmoOfAWeaponNotOwnedOwnsItOnceAndCountsAsLevelLoot() {
        var dm = NewDataManager();
        var shown = new List<Weapon.Type>();
        // Records the weapon each ammo-change event reports.
        dm.evtAmmoChanged += (q, t) => shown.Add(t);
        dm.CollectAmmo(5, Weapon.Type.BFG);
        dm.CollectAmmo(3, Weapon.Type.BFG);
        Assert.Equal(8, dm.DataProgress.ammo.Find(a => a.weaponType == Weapon.Type.BFG).quantity);
        Assert.Single(dm.DataProgress.weaponsOwned.FindAll(w => w == Weapon.Type.BFG));
        Assert.Equal(8, Assert.Single(dm.DataProgress.currentLevel.ammo).quantity);
        // Both events report Shank, not the BFG that was collected.
        Assert.Equal(new[] { Weapon.Type.Shank, Weapon.Type.Shank }, shown);
    }

    [Theory]
    [InlineData(-1, "∞", false)]
    [InlineData(10, "10", true)]
    [InlineData(11, "11", false)]
    [InlineData(1250, "1.3K", false)]
    public void AmmoWidgetShowsUnlimitedThousandsAndLowAmmo(int quantity, string text, bool low) {
        var dm = NewDataManager();
        var gui = NewAmmoGui();
        Engine.Step();
        dm.CurrentWeaponAmmoQuantity = quantity;
        Assert.Equal(text, gui.text.text);
        Assert.Equal(low ? Color.red : Color.white, gui.text.color);
    }

    [Fact]
    public void AmmoWidgetIgnoresAmmoChangesWhileDisabled() {
        var dm = NewDataManager();
        var gui = NewAmmoGui();
        Engine.Step();
        // While the widget is disabled, the change does not reach the text.
        gui.enabled = false;
        dm.CurrentWeaponAmmoQuantity = 7;
        Assert.NotEqual("7", gui.text.text);
        gui.enabled = true;
        dm.CurrentWeaponAmmoQuantity = 8;
        Assert.Equal("8", gui.text.text);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(3, true)]
    public void CountersHideOnTheFirstLevelsAndSpecialLevels(int level, bool special) {
        NewDataManager(d => { d.DataProgress.currentLevelId = level; d.DataProgress.isSpecialLevel = special; });
        var cats = Make<EnemiesCounter>();
        var bones = Make<BonesCounterGUI>();
        Engine.Step();
        Assert.False(cats.gameObject.activeSelf);
        Assert.False(bones.gameObject.activeSelf);
    }

    [Fact]
    public void EnemyHealthBarSplitsIntoMiniBarsShrinksThePartialOneAndDropsLostOnes() {
        NewDataManager();
        var enemy = Make<Health>();
        enemy.InitialHealth = 130;
        // The bar is a child of the enemy.
        var bar = Make<HealthBarGUI>(null, enemy.transform);
        bar.health = enemy;
        bar.miniBarHealth = 50;
        bar.miniBarSize = Vector2.one;
        bar.miniBarPrefab = Engine.CreatePrefab("mini");
        Engine.Step();
        // 130 health in 50-health mini bars gives 50, 50 and 30: three bars.
        Assert.Equal(3, bar.transform.childCount);
        enemy.transform.localScale = new Vector3(-1, 1, 1);
        enemy.TakeDamage(60, null);
        Engine.Step();
        // 60 damage leaves 70 health: the first bar full, the second at 20 / 50 = 0.4, the third
        // hidden.
        Assert.Equal(1f, bar.transform.GetChild(0).localScale.x);
        Assert.Equal(0.4f, bar.transform.GetChild(1).localScale.x, 3);
        Assert.False(bar.transform.GetChild(2).gameObject.activeSelf);
        // Flipping the enemy's x scale to -1 is expected to give the bar a local x scale of -1
        // too.
        Assert.Equal(-1f, bar.transform.localScale.x);
    }
}
