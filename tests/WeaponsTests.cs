/*
 * Tests the weapon selection panel and how each projectile type moves, hits and expires. Item
 * builds a WeaponGUI prefab whose name tells owned and locked entries apart. Shot places a
 * projectile of any type on layer 11 with a given collision mask. Each test builds its scene,
 * advances it with Engine.Step, Run or RunSeconds, then checks directions, health and destruction.
 * A destroyed object is tested with Unity's overloaded == null.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponsTests : KitTest {
    static WeaponGUI Item(string name) {
        var w = Engine.CreatePrefab(name).AddComponent<WeaponGUI>();
        (w.sprite, w.weaponName, w.bullets, w.selected, w.buyMore) = (Ui<Image>(w), Ui<Text>(w), Ui<Text>(w), Ui<Image>(w), Ui<Image>(w));
        return w;
    }

    /// <summary>
    /// The mask defaults to 0, which in a Unity layer mask selects no layers.
    /// </summary>
    static T Shot<T>(float x, float y = 0, int mask = 0) where T : Projectile {
        var p = At<T>(x, y, 11);
        p.CollisionMask = mask;
        return p;
    }

    [Fact]
    public void WeaponButtonListsWeaponsChoosingOneChangesItAndBuyMoreOpensTheShop() {
        var dm = NewDataManager();
        // Registers one weapon prefab and sprite entry per type from Shank through BFG, which the
        // weapons list is built from.
        for (var t = Weapon.Type.Shank; t <= Weapon.Type.BFG; t++) {
            var w = Engine.CreatePrefab(t.ToString()).AddComponent<Weapon>();
            w.type = t;
            SpriteManager.Instance.weaponsSprites.Add(new WeaponSprites { type = t, sprite = BlankSprite(), name = t.ToString(), weapon = w });
        }
        // The shooter lets the test see that choosing a weapon also reaches the character, not
        // only the saved progress.
        var shoot = Make<CharacterBehavior>().gameObject.AddComponent<CharacterShoot>();
        var shop = Panel<Panel>();
        var panel = Panel<PanelWeapons>(p => {
            p.weaponsContainer = new GameObject("list").transform;
            (p.weaponGUIPrefab, p.weaponDisabledGUIPrefab, p.shopPanel) = (Item("Owned"), Item("Locked"), shop);
            p.moreButton = Engine.CreatePrefab("more").AddComponent<Button>();
        });
        Engine.Step();

        GamePlayInputManager.Instance.ChangeWeaponButton();
        Engine.Step();
        var items = panel.weaponsContainer.GetComponentsInChildren<WeaponGUI>();
        // Unity appends "(Clone)" to instantiated copies. Owned entries are listed before locked
        // ones.
        Assert.Equal("Owned Owned Locked Locked Locked", string.Join(" ", items.Select(i => i.name.Replace("(Clone)", ""))));
        Assert.Equal(1f, panel.canvas.alpha);
        // The first owned weapon shows unlimited bullets and the shotgun shows 20.
        Assert.Equal(new[] { "∞", "20" }, items.Take(2).Select(i => i.bullets.text));
        Assert.True(items[0].selected.gameObject.activeSelf);
        Assert.False(items[1].selected.gameObject.activeSelf);

        // Choosing the second owned entry sets the Shotgun both in progress and on the shooter,
        // and closes the panel.
        items[1].ButtonClicked();
        Assert.Equal(Weapon.Type.Shotgun, dm.DataProgress.currentWeapon);
        Assert.Equal(Weapon.Type.Shotgun, shoot.CurrentWeapon.type);
        Assert.Equal(0f, panel.canvas.alpha);

        GamePlayInputManager.Instance.ChangeWeaponButton();
        Engine.Step();
        // Five weapon entries plus the more button at index 5. Pressing it opens the shop and
        // makes the weapons panel non-interactable.
        Assert.Equal(6, panel.weaponsContainer.childCount);
        panel.weaponsContainer.GetChild(5).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1f, shop.canvas.alpha);
        Assert.False(panel.canvas.interactable);
    }

    [Fact]
    public void ShotgunSpreadsItsPelletsAroundItsDirection() {
        var shotgun = Shot<ShotgunProjectile>(0);
        shotgun.otherProjectile = Engine.CreatePrefab("pellet").AddComponent<SimpleProjectile>();
        shotgun.Initialize(shotgun.gameObject, Vector2.right, Vector2.zero);
        Engine.Run(10);
        // The shotgun itself is filtered out in case it is found as a SimpleProjectile too.
        var pellets = Object.FindObjectsOfType<SimpleProjectile>().Where(p => p != shotgun).ToList();
        Assert.Equal(3, pellets.Count);
        // x ≥ 0.707 (about cos 45°) keeps every pellet within 45° of the fired direction. Distinct
        // y values show they spread.
        Assert.All(pellets, p => { Assert.True(p.Direction.x >= 0.707f); Assert.Equal(shotgun.gameObject, p.Owner); });
        Assert.Equal(3, pellets.Select(p => p.Direction.y).Distinct().Count());
    }

    [Fact]
    public void SniperShotsHomeOnTheNearestUnmarkedCat() {
        NewDataManager();
        var near = Make<CorgiController>();
        near.transform.position = new Vector3(3, 0, 0);
        var far = Make<CorgiController>();
        far.transform.position = new Vector3(8, 0, 0);
        near.gameObject.AddComponent<EnemiesRegister>();
        far.gameObject.AddComponent<EnemiesRegister>();
        Engine.Step();
        var shots = Enumerable.Range(0, 3).Select(_ => Shot<SniperProjectile>(0)).ToList();
        shots.ForEach(s => s.Initialize(null, Vector2.left, Vector2.zero));
        Assert.NotNull(near.GetComponent<MarkAsSniped>());
        Assert.NotNull(far.GetComponent<MarkAsSniped>());
        near.transform.position = new Vector3(0, 3, 0);
        Engine.Step();
        Assert.True(shots[0].Direction.y > 0.9f);
        Assert.True(shots[1].Direction.x > 0.9f);
        Assert.Equal(Vector2.left, shots[2].Direction);
        Engine.RunSeconds(2.1f);
        Assert.Null(near.GetComponent<MarkAsSniped>());
    }

    [Fact]
    public void RpgHitLeavesAnAreaThatHurtsIsImmuneAndExpires() {
        // The cat starts at 100. Ending at 85 means 10 from the RPG and 5 from one hit of the
        // area.
        var cat = At<Health>(0, 0, 9, false);
        cat.InitialHealth = 100;
        var owner = new GameObject("player");
        var rpg = Shot<RPGProjectile>(0, 0, LayerMask.GetMask("Enemies", "Projectiles"));
        var area = Engine.CreatePrefab("boom").AddComponent<AreaOfEffect>();
        area.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        area.CollisionMask = LayerMask.GetMask("Enemies");
        area.TimeToLive = 1;
        (rpg.areaOfEffect, rpg.Damage, area.Damage) = (area.gameObject, 10, 5);
        rpg.Initialize(owner, Vector2.right, Vector2.zero);
        var other = Shot<SimpleProjectile>(-0.5f);
        Engine.Run(3);
        Assert.True(other == null);
        Assert.True(rpg == null);
        Assert.Equal(85, cat.CurrentHealth);
        var boom = Object.FindObjectOfType<AreaOfEffect>();
        Assert.Equal(owner, boom.Owner);
        // The area survives 100 damage but is gone after its 1-second TimeToLive. The unchanged 85
        // shows it hurt the cat only once.
        boom.TakeDamage(100, null);
        Engine.Step();
        Assert.False(boom == null);
        Engine.RunSeconds(1);
        Assert.True(boom == null);
        Assert.Equal(85, cat.CurrentHealth);
    }

    [Fact]
    public void GatozShotsPassThroughEachOtherButNotOtherShots() {
        // Both Gatoz shots collide with projectiles, yet survive two frames together. A plain shot
        // at the same spot then destroys both.
        int mask = LayerMask.GetMask("Projectiles");
        var a = Shot<GatozProjectile>(0, 0, mask);
        var b = Shot<GatozSeekingMissile>(0, 0, mask);
        Engine.Run(2);
        Assert.False(a == null || b == null);
        Shot<SimpleProjectile>(0);
        Engine.Run(2);
        Assert.True(a == null && b == null);
    }

    [Fact]
    public void SeekingMissileTurnsToItsTargetKeepingItsSpeed() {
        // The initial direction (3,0) has length 3. After one frame it becomes (0,3), pointing at
        // the target at (0,5) with the same length, and the missile has turned and moved upward.
        var missile = Shot<GatozSeekingMissile>(0);
        missile.Speed = 1;
        missile.target = new GameObject("target").transform;
        missile.target.position = new Vector3(0, 5, 0);
        missile.Initialize(null, new Vector2(3, 0), Vector2.zero);
        Engine.Step();
        Assert.True(missile.Direction == new Vector2(0, 3));
        Assert.True((Vector2)missile.transform.right == Vector2.up);
        Assert.True(missile.transform.position.y > 0);
    }

    [Fact]
    public void MeleeHitHurtsOnceAndWallsDoNotStopIt() {
        // The object on layer 10 does not destroy the melee hit. The cat on layer 9 drops to 3
        // after 7 damage, and the hit is gone after two frames, so it hurt once.
        var melee = Shot<MeleeProiectile>(0, 0, LayerMask.GetMask("Enemies", "Platforms"));
        melee.Damage = 7;
        At<Transform>(0, 0, 10, false);
        Engine.Run(2);
        Assert.False(melee == null);
        var cat = At<Health>(0, 0, 9, false);
        Engine.Run(2);
        Assert.Equal(3, cat.CurrentHealth);
        Assert.True(melee == null);
    }
}
