/*
 * Exercises the level generator end to end in a hand-built gameplay scene. Scene creates the data,
 * camera, generator and level manager, and Level adds a fixed four-piece layout with cat, coin,
 * checkpoint, ammo and power prefabs. The tests then step the engine and inspect what was laid out
 * under the level container. Callers customise through two hooks: a data action run on the new
 * DataManager and an inspector action run on the still-inactive generator. Each helper applies its
 * own defaults before the caller's hook, so the caller's values win.
 */
using System;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
    /// <summary>A gameplay scene: data, camera, a LevelGenerator with levels 0..3 (no pieces yet) and the referee.</summary>
    internal static LevelGenerator Scene(Action<DataManager> data = null, Action<LevelGenerator> inspector = null) {
        NewDataManager(data);
        Make<Camera>("Main Camera").tag = "MainCamera";
        var go = new GameObject("LevelGenerator");
        // The object stays inactive while its fields are filled, so Unity does not run the
        // generator's Awake or OnEnable until the activation below, when the configuration is
        // complete.
        go.SetActive(false);
        var g = go.AddComponent<LevelGenerator>();
        // Overwrites only the named fields: four levels with ids 0 to 3, and empty lists for
        // special levels, coins, cats and backgrounds, so the later Add calls have lists to append
        // to.
        JsonUtility.FromJsonOverwrite("{\"levels\":[{\"id\":0},{\"id\":1},{\"id\":2},{\"id\":3}],\"specialLevels\":[],\"coinsPrefabs\":[],\"catPrefabs\":[],\"backgroundImages\":[]}", g);
        g.levelContainer = new GameObject("Level").transform;
        g.parallaxContainer = new GameObject("Parallax").transform;
        // First and last values are equal, so whichever level is current gets 200 ammo damage and
        // 6 coins; the numbers asserted in the tests rest on these two figures.
        g.totalAmmoDamageForFirstLevel = g.totalAmmoDamageForLastLevel = 200;
        g.coinsFirstLevel = g.coinsLastLevel = 6;
        g.levels.ForEach(l => { l.moreCatOnLongerPlatforms = 1; l.maxGun = Weapon.Type.BFG; });
        // Runs after the defaults, so a test can overwrite any of them before activation.
        if (inspector != null) inspector(g);
        go.SetActive(true);
        Make<GamePlayLevelManager>();
        return g;
    }

    /// <summary>
    /// With spawner set, the prefab gets one spawning path from the origin to (w, 0) and a child
    /// terrain. Without it, the prefab is a bare sized piece, as used for the parallax hills.
    /// </summary>
    static LevelPiece Piece(string name, float w, float h, bool spawner = true) {
        var p = Engine.CreatePrefab(name);
        if (spawner) {
            p.AddComponent<Spawner>().spawningPaths.Add(new Spawner.SpawningPath { path = { Vector3.zero, new Vector3(w, 0) } });
            var t = new GameObject("terrain");
            t.transform.SetParent(p.transform);
            t.AddComponent<Ferr2DT_PathTerrain>();
        }
        var piece = p.AddComponent<LevelPiece>();
        piece.size = new Vector2(w, h);
        return piece;
    }

    static GameObject Cat(int health) {
        var p = Engine.CreatePrefab("Cat" + health);
        p.AddComponent<Health>().InitialHealth = health;
        p.AddComponent<CorgiController>();
        p.AddComponent<EnemiesRegister>();
        return p;
    }

    /// <summary>
    /// Weight 1 at both the first and the last level, so the prefab is always eligible.
    /// </summary>
    static LevelGenerator.PrefabProbability Prob(GameObject prefab) => new LevelGenerator.PrefabProbability { prefab = prefab, probabilityForFirstLevel = 1, probabilityForLastLevel = 1 };

    /// <summary>Level 2 of 4 (or the special level): 3 pieces of 10x4 and a 12x8 boss piece, cats of the given health.</summary>
    static LevelGenerator Level(int catHealth, Action<DataManager> data = null, Action<LevelGenerator> inspector = null) {
        // The special powers manager and its two prefabs are created before the scene, outside the
        // inspector hook.
        var sp = Make<SpecialPowersManager>();
        sp.specialPowerItem = Engine.CreatePrefab("Power").AddComponent<SpecialPowerView>();
        sp.ammoPrefab = Engine.CreatePrefab("Ammo").AddComponent<WeaponUpgrade>();
        // Level id 2 is set before the caller's action, so tests for the first levels or special
        // levels can replace it.
        return Scene(dm => { dm.DataProgress.currentLevelId = 2; if (data != null) data(dm); }, g => {
            g.checkpointPrefab = Engine.CreatePrefab("Checkpoint").AddComponent<CheckPoint>();
            g.coinsPrefabs.Add(Engine.CreatePrefab("Coin").AddComponent<Coin>().gameObject);
            g.catPrefabs.Add(Prob(Cat(catHealth)));
            var piece = Piece("Piece", 10, 4);
            var boss = Piece("Boss", 12, 8);
            g.levels.ForEach(l => {
                // A levelPiecesLength of 4 gives three regular pieces followed by the boss piece.
                l.pieces.Add(piece); l.bossLevel = boss; l.levelPiecesLength = 4;
                // Each level places between 1 and 2 special powers and between 1 and 2 ammo
                // pickups.
                l.specialPowersSpawningRange.max = l.ammoSpwaningRange.max = 2;
                l.specialPowersSpawningRange.min = l.ammoSpwaningRange.min = 1;
            });
            if (inspector != null) inspector(g);
        });
    }

    /// <summary>
    /// Both helpers include inactive objects, because pieces away from the camera are deactivated
    /// and would otherwise be missed.
    /// </summary>
    static LevelPiece[] Pieces(LevelGenerator g) => g.levelContainer.GetComponentsInChildren<LevelPiece>(true);
    static Health[] Cats(LevelGenerator g) => g.levelContainer.GetComponentsInChildren<Health>(true);

    [Fact]
    public void GameplayStartLaysTheLevelAndSwitchesPiecesAroundTheCamera() {
        var terrain = ScriptableObject.CreateInstance<Ferr2DT_TerrainMaterial>();
        var background = Make<SpriteRenderer>();
        var g = Level(50, null, g => {
            g.backgroundImages.Add(background);
            g.levels[2].backgroudImage = BlankSprite();
            g.levels[2].terrain = terrain;
            g.levels[2].parallaxItem = Piece("Hills", 15, 0, false);
        });
        Engine.Step();

        var pieces = Pieces(g);
        // Pieces abut: the 10-wide regular pieces sit at 0, 10 and 20, and the boss starts at 30.
        Assert.Equal(new[] { 0f, 10, 20, 30 }, pieces.Select(p => p.transform.position.x));
        Assert.Equal("Boss(Clone)", pieces[3].name);
        // Every piece's terrain is expected to be built with the level's terrain material.
        Assert.All(pieces, p => Assert.Same(terrain, p.GetComponentInChildren<Ferr2DT_PathTerrain>(true).BuiltMaterial));
        // A checkpoint halfway along the path of each piece but the boss's, 1 above it.
        Assert.Equal(new[] { 1, 1, 1, 0 }, pieces.Select(p => p.GetComponentsInChildren<CheckPoint>(true).Length));
        // Piece 1 starts at x 10 and its path runs 10 wide, so halfway along it is x 15, and 1
        // above the path is y 1.
        Assert.Equal(new Vector2(15, 1), (Vector2)pieces[1].GetComponentInChildren<CheckPoint>(true).transform.position);
        var bounds = GamePlayLevelManager.Instance.LevelBounds;
        // The width is 42, the boss's start at 30 plus its width of 12.
        Assert.Equal(new Vector3(42, 9.6f, 0), bounds.size);
        // Two copies of the 15-wide hills sit at 0 and 15.
        Assert.Equal(new[] { 0f, 15 }, g.parallaxContainer.GetComponentsInChildren<LevelPiece>(true).Select(p => p.transform.position.x));
        Assert.Same(g.levels[2].backgroudImage, background.sprite);

        // Cats worth 200 health (4 of 50) stand 2 above the paths of every piece but the first.
        var cats = Cats(g);
        // A budget of 200 with 50-health cats needs exactly 4 cats.
        Assert.Equal(4, cats.Length);
        Assert.All(cats, c => {
            var piece = c.transform.parent;
            Assert.NotSame(pieces[0].transform, piece);
            Assert.InRange(c.transform.position.x - piece.position.x, 0, 12);
            Assert.Equal(2, c.transform.position.y, 3);
        });
        // 6 items: coins, one replaced by a special power, one by shotgun ammo worth 200 * 1.3 damage.
        int coins = g.levelContainer.GetComponentsInChildren<Coin>(true).Length;
        int powers = g.levelContainer.GetComponentsInChildren<SpecialPowerView>(true).Length;
        var ammo = Assert.Single(g.levelContainer.GetComponentsInChildren<WeaponUpgrade>(true));
        Assert.Equal(5, coins + powers);
        Assert.Equal((Weapon.Type.Shotgun, 13), (ammo.WeaponToGive, ammo.ammo));

        // At the start, only the first two pieces are active.
        Assert.Equal(new[] { true, true, false, false }, pieces.Select(p => p.gameObject.activeSelf));
        var cat = Make<CorgiController>("cat", pieces[1].transform);
        cat.gameObject.AddComponent<EnemiesRegister>();
        // x 25 lies within piece 2's span of 20 to 30 while the cat is still parented to piece 1;
        // the test expects it to be re-parented to piece 2 before piece 1 is switched off.
        cat.transform.position = new Vector3(25, 2);
        Engine.Step();
        // With the camera at x 35, only piece 2 and the boss stay active, and of the hills only
        // the copy at 15.
        Camera.main.transform.position = new Vector3(35, 0);
        Engine.Step();
        Assert.Equal(new[] { false, false, true, true }, pieces.Select(p => p.gameObject.activeSelf));
        Assert.Same(pieces[2].transform, cat.transform.parent);
        Assert.Equal(new[] { false, true }, g.parallaxContainer.GetComponentsInChildren<LevelPiece>(true).Select(p => p.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(0, 4)]  // the level's design data: 100 -> 4 cats of 30
    [InlineData(1, 11)] // designer first/last level 10/2800, eased at (2-1)/3: 10 + 2790/9 = 320 -> 11
    [InlineData(2, 7)]  // inspector 100/1000: 100 + 900/9 = 200 -> 7
    public void CatsAreAddedUntilTheirHealthCoversTheLevelsBudget(int source, int expected) {
        var g = Level(30, dm => {
            if (source == 0) dm.DataLevelDesigner.levelsDesignData.Add(new LevelDesignData { levelId = 2, catsCumulatedHealth = 100 });
            if (source == 1) { dm.DataLevelDesigner.firstLevelCumulatedHealth = 10; dm.DataLevelDesigner.lastLevelCumulatedHealth = 2800; }
        }, g => { g.totalAmmoDamageForFirstLevel = 100; g.totalAmmoDamageForLastLevel = 1000; });
        Engine.Step();
        // With 30-health cats: 4 × 30 = 120 reaches 100 where 3 give 90; 7 × 30 = 210 reaches 200
        // where 6 give 180; 11 × 30 = 330 reaches 320 where 10 give 300.
        Assert.Equal(expected, Cats(g).Length);
        // Design data also sets the item counts (all 0 here).
        Assert.Equal(source == 0 ? 0 : 6, g.levelContainer.GetComponentsInChildren<Coin>(true).Length
            + g.levelContainer.GetComponentsInChildren<SpecialPowerView>(true).Length + g.levelContainer.GetComponentsInChildren<WeaponUpgrade>(true).Length);
    }

    [Theory]
    [InlineData(new[] { 1, 2, 3 }, Weapon.Type.Shotgun, Weapon.Type.Shotgun, 3)]           // the rifle ranks past maxGun, the shank never drops
    [InlineData(new[] { 1, 5, 4, 3 }, Weapon.Type.BFG, Weapon.Type.HuntingRifle, 1)]       // BFG and golden AK47 never drop
    public void AmmoOnlyDropsForOwnedWeaponsWithWeight(int[] owned, Weapon.Type maxGun, Weapon.Type weapon, int rounds) {
        // The list of owned weapons is replaced outright. Raising the ammo range to 4–5 places
        // several pickups, so the check below sees more than one draw.
        var g = Level(50, dm => dm.DataProgress.weaponsOwned = owned.Select(w => (Weapon.Type)w).ToList(), g => g.levels.ForEach(l => {
            l.maxGun = maxGun; l.ammoSpwaningRange.min = 4; l.ammoSpwaningRange.max = 5;
        }));
        Engine.Step();
        // 4 pickups share 200 * 1.3 damage.
        var ammo = g.levelContainer.GetComponentsInChildren<WeaponUpgrade>(true);
        Assert.NotEmpty(ammo);
        Assert.All(ammo, a => Assert.Equal((weapon, rounds), (a.WeaponToGive, a.ammo)));
    }

    [Fact]
    public void TheFirstLevelsHaveNoSpawnersAndSoNoItems() {
        // This replaces the level id 2 that Level sets.
        var g = Level(50, dm => dm.DataProgress.currentLevelId = 1);
        Engine.Step();
        Assert.Equal(4, Pieces(g).Length);
        Assert.Empty(g.levelContainer.GetComponentsInChildren<Coin>(true));
    }

    [Fact]
    public void ASavedSpecialLevelThatIsNotConfiguredGoesBackToTheLevelSelector() {
        // No step is run, so the redirect must happen during setup. GameTest.Scene is qualified
        // because this class's static Scene helper hides the inherited member of the same name.
        Level(30, dm => { dm.DataProgress.isSpecialLevel = true; dm.DataProgress.currentSpecialLevelId = 5; dm.DataProgress.storyModeSeen = true; });
        Assert.Equal("LevelSelector", GameTest.Scene);
    }

    [Fact]
    public void SpecialLevelTakesItsInsertLevelsCatsHasOneCheckpointAndNoItems() {
        var player = Make<CharacterBehavior>();
        var g = Level(30, dm => { dm.DataProgress.isSpecialLevel = true; dm.DataProgress.currentSpecialLevelId = 0; }, g => {
            // The special level is inserted after id 1 and takes level 1's cats, so these
            // 40-health cats replace the default 30-health ones.
            g.levels[1].catPrefabsOverrride.Add(Prob(Cat(40)));
            var piece = Piece("Ice", 10, 4);
            g.specialLevels.Add(new LevelGenerator.SpecialLevel {
                id = 0, insertAfterId = 1, levelPiecesLength = 3, hasCats = true, pieces = new() { piece }, predefineLevels = new(),
                bossLevel = Piece("IceBoss", 12, 8)
            });
        });
        Engine.Step();
        var pieces = Pieces(g);
        // A levelPiecesLength of 3 gives two regular Ice pieces plus the boss.
        Assert.Equal(new[] { "Ice(Clone)", "Ice(Clone)", "IceBoss(Clone)" }, pieces.Select(p => p.name));
        Assert.Equal(new[] { 1, 0, 0 }, pieces.Select(p => p.GetComponentsInChildren<CheckPoint>(true).Length));
        // Special level 0: 200 * 1.5 health of level 1's cats (40 each) -> 8.
        Assert.Equal(Enumerable.Repeat(40, 8), Cats(g).Select(c => c.InitialHealth));
        Assert.Empty(g.levelContainer.GetComponentsInChildren<Coin>(true));
        // After 1.5 seconds, the special level is expected to have limited the player to a single
        // life.
        Engine.RunSeconds(1.5f);
        Assert.Equal(1, player.BehaviorParameters.MaxLives);
    }
}
