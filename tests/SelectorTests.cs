/*
 * Drives the level selector and the menu extras around it. Selector builds the selector with
 * NGUI-style frame prefabs, runs two frames and collects the frames it created in grid order.
 * Other tests cover promo codes through CodePromo and its three info panels, and deep links that
 * may award a golden shotgun. Saved reads back the persisted progress, so every check of the
 * stored state goes through the written data and not only through memory.
 */
using System;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SelectorTests : GameTest {

    static FrameItemGUI FramePrefab(string name) {
        var p = Engine.CreatePrefab(name);
        var f = p.AddComponent<FrameItemGUI>();
        GameObject Child(string n) { var c = new GameObject(n); c.transform.SetParent(p.transform); return c; }
        f.btn = Child("Button").AddComponent<UIButton>();
        f.btnDragScrollview = f.btn.gameObject.AddComponent<UIDragScrollView>();
        f.levelImage = Child("Image").AddComponent<UI2DSprite>();
        f.dogImage = Child("Dog").AddComponent<UI2DSprite>();
        f.lockedImage = Child("Locked").transform;
        f.levelName = Child("Name").AddComponent<UILabel>();
        f.caption = Child("Caption").AddComponent<UILabel>();
        return f;
    }

    // The level selector scene after its first frames: one frame per level (and special level) under the grid.
    static (LevelSelectorManager sel, FrameItemGUI[] frames) Selector() {
        // It starts inactive so that both frame prefabs, the grid and the scroll view are assigned
        // before it builds anything.
        var sel = Make<LevelSelectorManager>(active: false);
        sel.frameItemGUI = FramePrefab("Frame");
        sel.specialFrameItemGUI = FramePrefab("SpecialFrame");
        sel.container = Make<UIGrid>();
        sel.scrollView = Make<UIScrollView>();
        sel.gameObject.SetActive(true);
        Engine.Run(2);
        var t = sel.container.transform;
        var frames = new FrameItemGUI[t.childCount];
        for (int i = 0; i < frames.Length; i++) frames[i] = t.GetChild(i).GetComponent<FrameItemGUI>();
        return (sel, frames);
    }

    /// <summary>
    /// A frame counts as locked exactly while its lock image is active.
    /// </summary>
    static bool Locked(FrameItemGUI f) => f.lockedImage.gameObject.activeSelf;

    [Fact]
    public void SelectorListsLevelsLockedUnlessUnlockedAndPlaysTheChosenOne() {
        var dm = NewDataManager(d => d.DataProgress.idsLevelsUnlocked.Add(2));
        var (sel, frames) = Selector();
        // Seven frames, with the special frame at index 2 and no level name. From that point on,
        // frame indices run one ahead of level ids, so frame 3 is level id 2.
        Assert.Equal(new[] { "Training Yard", "Back Alley", null, "Rooftops", "Cat Fortress", "Sewers", "Junkyard" }, Array.ConvertAll(frames, f => f.levelName.text));
        Assert.StartsWith("SpecialFrame", frames[2].name);
        // Level 0 and the added level 2 are unlocked. Every other frame, including the special
        // one, is locked.
        Assert.Equal(new[] { false, true, true, false, true, true, true }, Array.ConvertAll(frames, Locked));
        Assert.Equal("Learn to run, jump and shoot", frames[0].caption.text);
        Assert.All(frames, f => Assert.Same(sel.scrollView, f.btnDragScrollview.scrollView));

        // Clicking the locked level 1 frame loads no gameplay, while GoBack returns to the main
        // menu.
        frames[1].btn.OnClick();
        Assert.NotEqual("GamePlay", Scene);
        sel.GoBack();
        Assert.Equal("MainMenu", Scene);

        (sel, frames) = Selector();
        // A freshly built selector is used, because GoBack left the scene. Clicking frame 3 plays
        // level id 2 and saves it as a normal level.
        frames[3].btn.OnClick();
        Assert.Equal("GamePlay", Scene);
        var saved = Saved(dm);
        Assert.Equal(2, saved.currentLevelId);
        Assert.False(saved.isSpecialLevel);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SpecialLevelFrameIsLockedUnlessItsIndexIsUnlocked(bool unlocked) {
        // Unlocking special index 0 is what unlocks frame 2. When it is locked, the click changes
        // nothing and the saved level id stays at 0.
        var dm = NewDataManager(d => { if (unlocked) d.DataProgress.idsSpecialLevelsUnlocked.Add(0); });
        var special = Selector().frames[2];
        Assert.Equal(!unlocked, Locked(special));
        special.btn.OnClick();
        Assert.Equal(unlocked, Scene == "GamePlay");
        var saved = Saved(dm);
        Assert.Equal(unlocked, saved.isSpecialLevel);
        Assert.Equal(unlocked ? 1 : 0, saved.currentLevelId);
    }

    InfoPanelGUI Info(string name) {
        var p = Make<InfoPanelGUI>(name, active: false);
        p.canvas = p.gameObject.AddComponent<CanvasGroup>();
        p.gameObject.SetActive(true);
        return p;
    }

    CodePromo Promo() {
        var c = Make<CodePromo>();
        // Each outcome panel gets its own CanvasGroup, and Shown reads its alpha.
        c.accepted = Info("Accepted"); c.rejected = Info("Rejected"); c.alreadyGot = Info("AlreadyGot");
        return c;
    }

    static bool Shown(Panel p) => p.canvas.alpha == 1f;
    static int Rifle(DataManager dm) => dm.DataProgress.ammo.Find(a => a.weaponType == Weapon.Type.HuntingRifle).quantity;

    [Fact]
    public void PromoCodeGiftGivesRifleAmmoOnce() {
        var dm = NewDataManager();
        var promo = Promo();
        // The first gift gives 50 rifle ammo, adds the rifle to the owned weapons and saves the
        // received flag.
        promo.SubmitCode("gift");
        Assert.True(Shown(promo.accepted));
        Assert.Equal(50, Rifle(dm));
        Assert.True(Saved(dm).hasReceivedGift);
        Assert.Contains(Weapon.Type.HuntingRifle, Saved(dm).weaponsOwned);

        // An upper-case repeat still matches the gift code, but it only shows the alreadyGot panel
        // and adds no ammo.
        promo.SubmitCode("GIFT");
        Assert.True(Shown(promo.alreadyGot));
        Assert.Equal(50, Rifle(dm));
    }

    [Theory]
    [InlineData("SALE")]
    [InlineData(null)]
    public void OtherPromoCodesAreRejected(string code) {
        var dm = NewDataManager();
        var promo = Promo();
        // Unknown codes and null both land on rejected, giving no ammo and no flag.
        promo.SubmitCode(code);
        Assert.True(Shown(promo.rejected));
        Assert.False(Shown(promo.accepted));
        Assert.Equal(0, Rifle(dm));
        Assert.False(dm.DataProgress.hasReceivedGift);
    }

    [Fact]
    public void DeepLinkWithGoldenShotgunAwardsIt() {
        var dm = NewDataManager();
        // The golden shotgun parameter sets the saved award flag and leaves 30 shotgun ammo.
        Make<DeepLink>().LaunchFromUrl("puppy://open?goldenShotgun");
        Assert.True(Saved(dm).isGoldenShotgunAwarded);
        Assert.Equal(30, dm.DataProgress.ammo.Find(a => a.weaponType == Weapon.Type.Shotgun).quantity);
    }

    [Fact]
    public void DeepLinkWithoutTheParameterIsKeptAndAwardsNothingOnTheNextStart() {
        var dm = NewDataManager();
        var link = Make<DeepLink>();
        Engine.Step();
        // The link without the parameter is still stored, yet a DeepLink created afterwards does
        // not award anything from it. A stored null link does not award anything either.
        link.LaunchFromUrl("puppy://open");
        Assert.Equal("puppy://open", dm.DataProgress.launchedFromUrl);
        Make<DeepLink>();
        Engine.Step();
        Assert.False(dm.DataProgress.isGoldenShotgunAwarded);
        // Nor does an unset stored link.
        dm.DataProgress.launchedFromUrl = null;
        Make<DeepLink>();
        Engine.Step();
        Assert.False(dm.DataProgress.isGoldenShotgunAwarded);
    }
}
