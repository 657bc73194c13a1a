/*
 * Tests small level props, each built directly in a scene and driven by engine steps: a countdown
 * bomb, a ray, a shaker, delayed enabling, a random sprite, terrain alignment, coin and path
 * spawners, bone drops, the special-level intro and tutorial-only objects. Inactive creates a
 * component on a disabled object so its fields can be set before it wakes, and Box adds a 2D box
 * collider and returns the same component so calls can be chained.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class PropsTests : GameTest {
    /// <summary>
    /// Because the object is disabled, its startup code runs only when the caller calls
    /// SetActive(true), after the fields are filled.
    /// </summary>
    static T Inactive<T>(string name, Vector3 at = default) where T : Component {
        var go = new GameObject(name);
        go.transform.position = at;
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Returns the component it was given rather than the collider, so a call such as Box(x,
    /// size).transform keeps working on x.
    /// </summary>
    static T Box<T>(T c, Vector2 size, bool trigger = false) where T : Component {
        var box = c.gameObject.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return c;
    }

    [Fact]
    public void CountdownBombStartsWhenThePlayerEntersWaitsWhilePausedThenExplodes() {
        var bomb = Inactive<OpensIn>("Bomb", new Vector3(3, 1));
        bomb.timer = 2;
        bomb.text = bomb.gameObject.AddComponent<TextMesh>();
        bomb.explosion = Engine.CreatePrefab("Boom").AddComponent<ParticleSystem>();
        Box(bomb, Vector2.one, true).gameObject.SetActive(true);
        // A CorgiController overlapping the trigger does not start the bomb, and after 3 seconds
        // its text is still empty.
        Box(Make<CorgiController>(), Vector2.one).transform.position = new Vector3(3, 1); // not the player: nothing
        Engine.Run(3, 0.5f);
        Assert.Equal("", bomb.text.text);

        // A CharacterBehavior entering the trigger starts the 2-second timer. Half a second later
        // the display shows 00:01.
        Box(Make<CharacterBehavior>(), Vector2.one).transform.position = new Vector3(3, 1);
        Engine.Step(0.5f);
        Assert.Equal("00:01", bomb.text.text);
        GameManager.Instance.Pause();
        // Five paused seconds leave the bomb in place. Two unpaused seconds then destroy it, which
        // Unity's overloaded == reports as equal to null, and the explosion appears at the bomb's
        // position.
        Engine.RunSeconds(5, 0.5f);
        Assert.False(bomb == null);
        GameManager.Instance.UnPause();
        Engine.RunSeconds(2, 0.5f);
        Assert.True(bomb == null);
        Assert.Equal(new Vector3(3, 1), Object.FindObjectOfType<ParticleSystem>().transform.position);
    }

    [Fact]
    public void SpaceRayStretchesDownToTheFirstObstacle() {
        var ray = Make<SpaceRay>();
        ray.obstacle = LayerMask.GetMask("Platforms");
        ray.transform.position = new Vector3(0, 5);
        // The cloud is left on the default layer, so the Platforms mask ignores it even though it
        // lies nearer to the ray.
        Box(Make<Transform>("Cloud"), new Vector2(4, 1)).transform.position = new Vector3(0, 3);
        var ground = Box(Make<Transform>("Ground"), new Vector2(10, 1));
        ground.gameObject.layer = 10;
        Engine.Step();
        // The ray starts at y 5 and the ground's top edge sits at y 0.5, so the stretch is 5 - 0.5
        // = 4.5. Moving the ground away afterwards leaves 4.5 in place, so the length is not
        // measured again on the next step.
        Assert.Equal(4.5f, ray.transform.localScale.y, 4);
        ground.position = new Vector3(50, 0);
        Engine.Step();
        Assert.Equal(4.5f, ray.transform.localScale.y, 4);
    }

    [Fact]
    public void ShakeJittersAroundWhereItWasEnabled() {
        var shake = Inactive<ShakeIt>("Crate", new Vector3(1, 2));
        shake.delta = 0.3f;
        shake.gameObject.SetActive(true);
        var seen = new HashSet<Vector3>();
        for (int i = 0; i < 10; i++) {
            Engine.Step();
            var d = shake.transform.position - new Vector3(1, 2);
            // Each frame's offset from the position at enable time stays within ±0.3 on x and y
            // and is 0 on z. More than 5 distinct offsets across 10 frames shows that the shake
            // actually varies.
            Assert.True(Mathf.Abs(d.x) <= 0.3f && Mathf.Abs(d.y) <= 0.3f && d.z == 0);
            seen.Add(d);
        }
        Assert.True(seen.Count > 5);
    }

    [Fact]
    public void DelayedEnablingFillsEachSlotWithAPrefabAndEnablesThemAfterItsTime() {
        var d = Inactive<DelayedEnabling>("Spikes");
        d.list = new List<GameObject> { new GameObject("a"), new GameObject("b") };
        d.list.ForEach(g => { g.transform.position = new Vector3(4, 0); g.SetActive(false); });
        d.prefab = Engine.CreatePrefab("Spike");
        d.otherPrefabs = new List<GameObject> { Engine.CreatePrefab("Saw") };
        d.time = 0.5f;
        d.gameObject.SetActive(true);
        // At 0.25 seconds each slot already holds one clone of either prefab at its own position
        // but is still inactive. At 0.5 seconds, which equals time, every slot is active.
        Engine.Step(0.25f);
        Assert.All(d.list, g => {
            Assert.False(g.activeSelf);
            Assert.Contains(g.transform.GetChild(0).name, new[] { "Spike(Clone)", "Saw(Clone)" });
            Assert.Equal(new Vector3(4, 0), g.transform.GetChild(0).position);
        });
        Engine.Step(0.25f);
        Assert.All(d.list, g => Assert.True(g.activeSelf));
    }

    [Fact]
    public void RandomSpriteIsOneOfTheList() {
        var sprites = new List<Sprite> { BlankSprite(), BlankSprite() };
        var r = Make<RandomChangeSprite>();
        r.sprites = sprites;
        Engine.Step();
        Assert.Contains(r.GetComponent<SpriteRenderer>().sprite, sprites);
    }

    [Fact]
    public void TerrainPointsArePinnedToThePieceFloorEdges() {
        var piece = Make<LevelPiece>();
        piece.transform.position = new Vector3(10, 2);
        piece.size = new Vector2(20, 6);
        piece.floorHight = 1;
        var align = Inactive<AlignPointsToLevelPiece>("Terrain", new Vector3(12, 0));
        var terrain = align.gameObject.AddComponent<Ferr2DT_PathTerrain>();
        // Four vertices, indices 0 to 3. pointIdLeft 1 exists and pointIdRight 7 does not.
        terrain.Path.pathVerts.AddRange(new[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right });
        align.levelPiece = piece;
        align.pointIdLeft = 1;
        align.pointIdRight = 7; // not a vertex: that side stays as it is
        align.gameObject.SetActive(true);
        Engine.Step();
        // Piece origin (-2, 2) in terrain space, 0.5 level offset out, floor 1 up.
        Assert.Equal(new[] { Vector2.zero, new Vector2(-2.5f, 3), Vector2.one, Vector2.right }, terrain.Path.pathVerts);
        // The left flag is set because the left point was pinned. The right flag stays clear
        // because index 7 matched nothing.
        Assert.True(terrain.disableLeftSegments);
        Assert.False(terrain.disableRightSegmets);
        // With index 2 as the right point, the piece origin of -2 plus the width of 20 plus the
        // 0.5 outward offset gives x 18.5. The y value is 3, as on the left side. The terrain has
        // now been rebuilt twice.
        align.pointIdRight = 2;
        align.UpdateContrain();
        Assert.Equal(new Vector2(18.5f, 3), terrain.Path.pathVerts[2]);
        Assert.Equal(2, terrain.BuildCount);
    }

    [Fact]
    public void CoinSpawnerPutsACoinOnItselfWithTheGivenValue() {
        var spawner = Make<CoinSpawner>();
        spawner.transform.position = new Vector3(3, 4);
        spawner.coinPrefab = Engine.CreatePrefab("Coin").AddComponent<Coin>();
        spawner.coinBigPrefab = Engine.CreatePrefab("BigCoin").AddComponent<Coin>();
        spawner.coinBigPrefab.PointsToAdd = 5;
        // The small coin takes the value passed in, 7. The big coin called without a value keeps
        // its prefab's 5. Both sit on the spawner in the order they were created.
        spawner.InstantiateCoin(false, 7);
        spawner.InstantiateCoin(true);
        var coins = spawner.GetComponentsInChildren<Coin>();
        Assert.Equal(new[] { ("Coin(Clone)", 7), ("BigCoin(Clone)", 5) }, coins.Select(c => (c.name, c.PointsToAdd)));
        Assert.All(coins, c => Assert.Equal(new Vector3(3, 4), c.transform.position));
    }

    [Fact]
    public void FindTopReplacesPathsWithTheTopEdgesOfEachTerrain() {
        var spawner = Make<Spawner>();
        // The spawner starts with one path from AddNewPath, and FindTop must replace it rather
        // than add to it.
        spawner.AddNewPath();
        var hill = Make<Ferr2D_Path>("Hill", spawner.transform);
        hill.transform.localPosition = new Vector3(1, 1);
        hill.gameObject.AddComponent<Ferr2DT_PathTerrain>();
        // Clockwise: left side up, two top edges, right side down, bottom back.
        hill.pathVerts.AddRange(new[] { Vector2.zero, new Vector2(0, 2), new Vector2(2, 3), new Vector2(4, 2), new Vector2(4, 0) });
        spawner.FindTop();
        var path = Assert.Single(spawner.spawningPaths);
        Assert.Equal("Hill", path.name);
        // The hill sits at local (1, 1), so the top vertices (0,2), (2,3) and (4,2) become (1,3),
        // (3,4) and (5,3).
        Assert.Equal(new[] { new Vector3(1, 3), new Vector3(3, 4), new Vector3(5, 3) }, path.path);
    }

    [Fact]
    public void OnlyAnEnabledDropperLeavesABoneWhereItDied() {
        var piece = new GameObject("Piece").transform;
        var bone = Engine.CreatePrefab("Bone");
        Health Cat(float x, bool enabled) {
            var drop = Inactive<GiveBoneOnDeath>("Cat", new Vector3(x, 1));
            drop.transform.SetParent(piece);
            drop.bone = bone;
            drop.health = drop.gameObject.AddComponent<Health>();
            drop.enabled = enabled;
            drop.gameObject.SetActive(true);
            return drop.health;
        }
        var cats = new[] { Cat(2, true), Cat(5, false) };
        Engine.Step();
        foreach (var c in cats) c.TakeDamage(10, null);
        Engine.Step();
        // Both cats are gone from the piece after dying, and the only child left is the bone from
        // the enabled dropper, placed at its death point (2, 1).
        var child = Assert.Single(piece.GetComponentsInChildren<Transform>(), t => t != piece);
        Assert.Equal(("Bone(Clone)", new Vector3(2, 1)), (child.name, child.position));
    }

    [Fact]
    public void SpecialLevelIntroPausesTheGameAndShowsItsPanel() {
        NewDataManager(dm => { dm.DataProgress.isSpecialLevel = true; dm.DataProgress.currentSpecialLevelId = 1; });
        var prefab = Engine.CreatePrefab("Intro");
        var panel = prefab.AddComponent<Panel>();
        panel.canvas = prefab.AddComponent<CanvasGroup>();
        IfSpecialLevel Intro(int id) {
            var i = Inactive<IfSpecialLevel>("Intro" + id);
            i.specialLevelId = id;
            i.panel = panel;
            i.gameObject.SetActive(true);
            return i;
        }
        // Id 0 differs from the current special level id of 1, so this intro neither pauses the
        // game nor creates a panel.
        var other = Intro(0);
        Engine.Step();
        Assert.False(GameManager.Instance.Paused);
        var intro = Intro(1);
        Engine.Step();
        Assert.True(GameManager.Instance.Paused);
        // The matching intro pauses the game and places the panel under itself. The panel starts
        // at alpha 0 and becomes fully visible and interactable within 0.3 seconds, even while the
        // game is paused.
        var shown = intro.GetComponentInChildren<Panel>();
        Assert.Equal(0, shown.canvas.alpha);
        Engine.RunSeconds(0.3f);
        Assert.Equal((1f, true), (shown.canvas.alpha, shown.canvas.interactable));
        Assert.Null(other.GetComponentInChildren<Panel>());
    }

    /// <summary>
    /// Row by row: at level 0 the hider is inactive and the disabler is active. At normal level 3
    /// it is the other way round. At special level 3 both are inactive.
    /// </summary>
    [Theory]
    [InlineData(0, false, false, true)]
    [InlineData(3, false, true, false)]
    [InlineData(3, true, false, false)]
    public void TutorialHidersShowOnlyPastTheTutorial(int level, bool special, bool hiderShown, bool disablerShown) {
        NewDataManager(dm => {
            dm.DataProgress.currentLevelId = level;
            dm.DataProgress.isSpecialLevel = special;
            dm.DataProgress.idsLevelsUnlocked = Enumerable.Range(0, level + 1).ToList();
        });
        var hider = Make<HideIfTutorial>();
        var disabler = Make<DisableThisIfTutorial>();
        Engine.Step();
        Assert.Equal((hiderShown, disablerShown), (hider.gameObject.activeSelf, disabler.gameObject.activeSelf));
    }
}
