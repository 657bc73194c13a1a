/*
 * Tests the end of a level. PanelHostTest builds panels and prefabs as the scenes held them:
 * prefabs with Text children bound to fields, the gameplay scene of a given level, and the
 * game-over panel with its three prefabs for lost items. The level-end tests cover reaching the
 * goal (unlocking, bonus bones, captions, where Continue leads) and routing through a special
 * level. They also cover game over, which lists and takes back the level's gains, and a video that
 * revives the player. Respawning at the last checkpoint and the rules for taking gains back are
 * tested as well.
 */
using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Panels and prefabs built as the scenes held them (shared by the level-end, panel and shop tests).</summary>
public abstract class PanelHostTest : GameTest {
    /// <summary>
    /// Makes a prefab named after T with T added, plus the given number of Text children, and hands
    /// both to bind. For example, Prefab&lt;BonesGUI&gt;(1, (c, t) =&gt; c.text = t[0]) binds one
    /// child Text to the component's text field.
    /// </summary>
    protected static T Prefab<T>(int texts = 0, Action<T, Text[]> bind = null) where T : Component {
        var g = Engine.CreatePrefab(typeof(T).Name);
        var c = g.AddComponent<T>();
        var t = new Text[texts];
        // Each Text is made a child of the prefab, so it is part of what gets cloned.
        for (int i = 0; i < texts; i++) { var x = new GameObject("text"); x.transform.SetParent(g.transform); t[i] = x.AddComponent<Text>(); }
        if (bind != null) bind(c, t);
        return c;
    }

    /// <summary>The gameplay scene of level `id`: one boss piece, the referee and the player (started).</summary>
    protected static DataManager PlayLevel(int id, Action<DataManager> inspector = null) {
        // The level id is set first and inspector runs after it, so a test's inspector can still
        // change the id or any other value.
        var dm = NewDataManager(d => { d.DataProgress.currentLevelId = id; if (inspector != null) inspector(d); });
        var boss = Engine.CreatePrefab("Boss").AddComponent<LevelPiece>();
        boss.size = new Vector2(10, 5);
        // The generator stays inactive until its JSON levels and boss piece are in place, so it
        // wakes with both set.
        var gen = Make<LevelGenerator>(active: false);
        // The JSON gives a single level with the given id and one piece, and no background images.
        // For id 2 it reads {"levels":[{"id":2,"levelPiecesLength":1}],"backgroundImages":[]}.
        JsonUtility.FromJsonOverwrite("{\"levels\":[{\"id\":" + id + ",\"levelPiecesLength\":1}],\"backgroundImages\":[]}", gen);
        gen.levels[0].bossLevel = boss;
        gen.gameObject.SetActive(true);
        Make<GamePlayLevelManager>();
        Make<Camera>();
        // The player is a collider object with CharacterBehavior added after it, so triggers such
        // as the goal and checkpoints can detect it.
        Make<BoxCollider2D>("Player").gameObject.AddComponent<CharacterBehavior>();
        // One frame starts every object in the scene before the test goes on.
        Engine.Step();
        return dm;
    }

    /// <summary>
    /// The game-over panel has a dummy panel to show when no video is available. Its lost-items
    /// group sits under the canvas, and the container sits inside that group. Each lost-item prefab
    /// carries one Text.
    /// </summary>
    protected static PanelGameOver GameOverPanel() => Panel<PanelGameOver>(p => {
        p.noVideoAvailable = Panel<PanelDummy>();
        p.thingsLostGroup = Make<CanvasGroup>("lost", p.canvas.transform).transform;
        p.thingsLostContainer = Make<CanvasGroup>("items", p.thingsLostGroup).transform;
        p.specialPowerPrefab = Prefab<SpecialPowerGUI>(1, (c, t) => c.amount = t[0]);
        p.bonesGUIPrefab = Prefab<BonesGUI>(1, (c, t) => c.text = t[0]);
        p.ammoLostGUIPrefab = Prefab<AmmoLostGUI>(1, (c, t) => c.text = t[0]);
    });

    /// <summary>
    /// List.Find gives null if the save has no shotgun entry.
    /// </summary>
    protected static DataManager.Ammo Shotgun(DataManager dm) => dm.DataProgress.ammo.Find(a => a.weaponType == Weapon.Type.Shotgun);
}

public class LevelEndTests : PanelHostTest {
    // With the shipped levels, Continue plays on until the next level is one of the last three.
    [Theory]
    [InlineData(0, "GamePlay")]
    [InlineData(2, "LevelSelector")]
    public void ReachingTheGoalUnlocksTheNextLevelAndShowsThePassedPanel(int level, string continuesTo) {
        // The player starts with 20 coins. storyModeSeen is set to true.
        var dm = PlayLevel(level, d => { d.DataProgress.coins = 20; d.DataProgress.storyModeSeen = true; });
        // The level-2 caption expects "Rex", so the dog's name comes from this sprite entry.
        PersistentSingleton<SpriteManager>.Instance.dogSprites.Add(new DogSprite { dogType = DogType.Husky, name = "Rex" });
        // The panel's canvas starts inactive. The asserts below show it at full alpha once the
        // level is passed.
        var panel = Panel<PanelLevelPassed>(p => p.numberOfLevelPasses = ScriptableObject.CreateInstance<ActivationsUntilFireEvent>(), false);
        var count = Make<CoinsCollectedInLevelGUI>("count", panel.canvas.transform);
        count.text = Make<Text>();
        var caption = Make<LevelPassedTextGUI>("caption", panel.canvas.transform);
        caption.text = Make<Text>();
        caption.dogText = "You saved #DOG!";
        caption.tutorial0Text = "Tutorial done";
        caption.replaceString = "#DOG";
        // The bonus display stays inactive until its texts and container are set, so it wakes with
        // them.
        var bonus = Make<BonusBonesGUI>(active: false);
        bonus.bonus = Make<Text>();
        bonus.coins = Make<Text>();
        bonus.container = new GameObject("bonus");
        bonus.gameObject.SetActive(true);
        var goal = Make<BoxCollider2D>("Goal");
        goal.isTrigger = true;
        goal.gameObject.AddComponent<TriggerLevelComplete>();
        goal.transform.position = new Vector3(30, 0, 0);
        Engine.Step();
        // 10 coins are collected during the level, on top of the 20 the player started with.
        dm.CollectCoins(10);

        // Moving the player onto the goal and running one frame fires the level-complete trigger.
        GameManager.Instance.Player.transform.position = goal.transform.position;
        Engine.Step();
        Assert.Equal(level + 1, dm.DataProgress.currentLevelId);
        Assert.Contains(level + 1, dm.DataProgress.idsLevelsUnlocked);
        Assert.Equal(3, dm.DataProgress.currentLevel.bonusBones);
        // 33 = 20 at the start + 10 collected + 3 bonus bones.
        Assert.Equal(33, dm.DataProgress.coins);
        Assert.Equal(1f, panel.canvas.alpha);
        Assert.Equal("3", bonus.bonus.text);
        Assert.True(bonus.container.activeSelf);
        // After two seconds the caption and both counters have their texts.
        Engine.RunSeconds(2);
        Assert.Equal(level == 0 ? "Tutorial done" : "You saved Rex!", caption.text.text);
        Assert.Equal("10", count.text.text);
        Assert.Equal("10", bonus.coins.text);

        // Continue runs outside Engine.Step, so a scene load it makes is applied at once and Scene
        // can be read on the next line.
        panel.Continue();
        Assert.Equal(continuesTo, Scene);
        // Once the level is left, only banked bones count: they can't buy what costs more.
        Assert.Equal(33, dm.DataProgress.GetAllCoins);
        Assert.False(dm.BuyAmmo(Weapon.Type.Shotgun, 40, 20));
    }

    [Fact]
    public void TheLevelBeforeASpecialLevelLeadsToItThenPlayGoesOnWithTheNextLevel() {
        // Level 1 is the level before the first special level.
        var dm = NewDataManager(d => d.DataProgress.currentLevelId = 1);
        // The registered enemy with Health stands for a cat that is still alive, which withholds
        // the bonus bones.
        var cat = Make<EnemiesRegister>("cat");
        cat.gameObject.AddComponent<CorgiController>();
        cat.gameObject.AddComponent<Health>();
        Engine.Step();
        dm.CollectCoins(8);
        // The first pass leads into special level 0.
        dm.CurrentLevelPassed();
        var dp = dm.DataProgress; // loaded from the save once it exists
        Assert.True(dp.isSpecialLevel);
        Assert.Equal(0, dp.currentSpecialLevelId);
        Assert.Contains(0, dp.idsSpecialLevelsUnlocked);
        Assert.Equal(0, dp.currentLevel.bonusBones); // a cat is still alive
        Assert.Equal(8, dp.coins);

        dm.ResetLostItems();
        // Passing the special level returns to regular play at level 2 and moves the next special
        // level on to 1.
        dm.CurrentLevelPassed();
        Assert.False(dp.isSpecialLevel);
        Assert.Equal(2, dp.currentLevelId);
        Assert.Contains(2, dp.idsLevelsUnlocked);
        Assert.Equal(1, dp.currentSpecialLevelId);

        // The destruction takes effect when the frame runs, so the cat is gone before level 2 is
        // passed and the bonus is earned.
        UnityEngine.Object.Destroy(cat.gameObject);
        Engine.Step();
        dm.ResetLostItems();
        dm.CollectCoins(8);
        dm.CurrentLevelPassed();
        Assert.False(dp.isSpecialLevel);
        Assert.Equal(3, dp.currentLevelId);
        Assert.Equal(18, dp.coins); // 8 + 8 collected + 2 bonus
    }

    [Fact]
    public void LosingTheLastLifeListsTheLostItemsTakesThemBackAndAVideoLetsThePlayerContinue() {
        // Level 2 is a regular level, as the level-end theory shows.
        var dm = PlayLevel(2);
        var panel = GameOverPanel();
        // One frame lets the panel start up before anything is lost.
        Engine.Step();
        dm.CollectAmmo(5, Weapon.Type.Shotgun);
        dm.CollectCoins(10);
        dm.AddSpecialPower(SpecialPowersType.HuskyFreeze, 2);
        var player = GameManager.Instance.Player;
        // With a single life left, the 100 damage below ends the game rather than respawning.
        player.Lives = 1;

        player.TakeDamage(100, null);
        Engine.Step();
        var lost = panel.thingsLostContainer;
        // Three entries: the shotgun shells, the husky freezes and the bones.
        Assert.Equal(3, lost.childCount);
        Assert.Equal("5", lost.GetComponentInChildren<AmmoLostGUI>().text.text);
        Assert.Equal("2", lost.GetComponentInChildren<SpecialPowerGUI>().amount.text);
        Assert.Equal("10", lost.GetComponentInChildren<BonesGUI>().text.text);
        Assert.Equal(1f, panel.canvas.alpha);
        // The 5 shells collected in the level are taken back, leaving 20.
        Assert.Equal(20, Shotgun(dm).quantity);
        Assert.Empty(dm.DataProgress.specialPowers);
        Assert.Equal(0, dm.DataProgress.coins);

        // With no video ready, only the no-video panel shows and the player stays inactive.
        panel.WatchMovie();
        Assert.Equal(1f, panel.noVideoAvailable.canvas.alpha);
        Assert.False(player.gameObject.activeSelf);
        GUIManager.Instance.HidePanel(panel.noVideoAvailable);
        // Once a video is available, watching it revives the player with 3 lives, hides the panel
        // and counts one completed ad.
        AdNetwork.ProvideVideoForTest();
        panel.WatchMovie();
        Assert.True(player.gameObject.activeSelf);
        Assert.Equal(3, player.Lives);
        Assert.Equal(0f, panel.canvas.alpha);
        Assert.Equal(1, dm.DataProgress.adsActivity.numberOfComplete);
        // The lost-item entries are destroyed when the frame runs, which empties the container.
        Engine.Step();
        Assert.Equal(0, lost.childCount);
    }

    [Fact]
    public void AGameOverWithNothingLostDoesNotHideWhatTheNextOneLost() {
        var dm = PlayLevel(2);
        var panel = GameOverPanel();
        Engine.Step();
        var player = GameManager.Instance.Player;
        player.Lives = 1;
        // This first game over has nothing to lose, so the lost-items group is hidden.
        player.TakeDamage(100, null);
        Assert.False(panel.thingsLostGroup.gameObject.activeSelf);
        panel.JustContinue();
        dm.CollectCoins(10);
        player.Lives = 1;
        player.TakeDamage(100, null);
        // After coins are collected, the next game over must show the group again.
        Assert.True(panel.thingsLostGroup.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(1, true)]
    public void LosingALifeRespawnsAtTheLastCheckpointUnlessNoLivesAreLeft(int lives, bool gameOver) {
        // The checkpoint sits at x 5. The player touches it during a frame, then moves on to x 20
        // before dying.
        PlayLevel(2);
        var panel = GameOverPanel();
        var checkpoint = Make<BoxCollider2D>("CheckPoint");
        checkpoint.isTrigger = true;
        checkpoint.gameObject.AddComponent<CheckPoint>();
        checkpoint.transform.position = new Vector3(5, 0, 0);
        bool respawned = false, over = false;
        GamePlayLevelManager.Instance.evtRespawn += () => respawned = true;
        GamePlayLevelManager.Instance.evtGameOver += () => over = true;
        var player = GameManager.Instance.Player;
        Engine.Step();
        player.transform.position = new Vector3(5, 0, 0);
        Engine.Step();
        player.transform.position = new Vector3(20, 0, 0);
        player.Lives = lives;

        player.TakeDamage(100, null);
        Assert.Equal(gameOver, over);
        Assert.Equal(!gameOver, respawned);
        Assert.Equal(!gameOver, player.gameObject.activeSelf);
        if (gameOver) panel.JustContinue();
        // With 2 lives, respawning leaves 2 - 1 = 1. A game over followed by JustContinue gives 3.
        // Either way the player is back at the checkpoint's x 5 with 100 health.
        Assert.Equal(gameOver ? 3 : 1, player.Lives);
        Assert.Equal(5f, player.transform.position.x);
        Assert.Equal(100, player.Health);
        Assert.True(player.gameObject.activeSelf);
        Assert.Equal(0f, panel.canvas.alpha);
    }

    // The level gave 5 shotgun shells and 2 husky freezes; game over takes back what is still there.
    [Theory]
    [InlineData(20, 0, 20, 0, 0, 0)]
    [InlineData(20, 3, 17, 1, 1, 1)]
    [InlineData(0, 4, 1, 0, 2, 0)]
    public void GameOverTakesBackWhatTheLevelGaveIfItIsStillThere(int ammo, int ammoUsed, int ammoLeft, int powers, int powersUsed, int powersLeft) {
        var dm = NewDataManager();
        Shotgun(dm).quantity = ammo;
        if (powers > 0) dm.DataProgress.specialPowers.Add(new SpecialPower(SpecialPowersType.HuskyFreeze, powers));
        dm.CollectAmmo(5, Weapon.Type.Shotgun);
        dm.AddSpecialPower(SpecialPowersType.HuskyFreeze, 2);
        dm.CollectCoins(10);
        Shotgun(dm).quantity -= ammoUsed;
        for (int i = 0; i < powersUsed; i++) dm.ConsumeSpecialPower(SpecialPowersType.HuskyFreeze);

        dm.RemoveLostItems();
        Assert.Equal(ammoLeft, Shotgun(dm).quantity);
        var husky = dm.DataProgress.specialPowers.Find(s => s.type == SpecialPowersType.HuskyFreeze);
        Assert.Equal(powersLeft, husky == null ? 0 : husky.amount);
        // The 10 collected coins are taken back too, so nothing is left.
        Assert.Equal(0, dm.DataProgress.GetAllCoins);
        Assert.Empty(dm.DataProgress.currentLevel.ammo);
    }
}
