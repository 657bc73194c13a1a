/*
 * Tests the boss arena. Arena builds an inactive arena with a trigger collider, door end points, a
 * boss prefab that has Health and a shooting AI, and an optional dog cage prefab. It then wires
 * these, activates the arena, counts level-passed events in passed and runs one frame. Enter moves
 * the player and runs one frame so the arena trigger can react. The boss tests follow one fight
 * through: the door closing, the boss waking, its death clearing its shots and the gate, the cage
 * rescue, the path with no cage and the reset after a respawn. A last test checks how the boss
 * reward is picked from the level's list.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class BossTests : GameTest {
    CharacterBehavior player;
    BattleArenaCloser arena;
    /// <summary>
    /// Counts evtLevelPassed calls after Arena subscribes, so each test can tell whether the level
    /// was passed once, or not yet.
    /// </summary>
    int passed;

    /// <summary>
    /// The position is set after parenting and goes through the parent's inverse transform, so x
    /// and y are world coordinates whatever the parent's own placement.
    /// </summary>
    static Transform At(string name, Transform parent, float x, float y = 0) {
        var t = new GameObject(name).transform;
        t.SetParent(parent);
        t.position = new Vector3(x, y);
        return t;
    }

    /// <summary>Level 0 (boss health 200 * 0.1 = 20); arena trigger at x 0, door from (-2,10) to (-2,0), boss at 5, cage at 8, exit gate at 12.</summary>
    void Arena(bool cage) {
        // Level 0 gets the Beagle as its dog type; that is the dog the cage rescue later adds to
        // dogsOwned.
        LevelTests.Scene(null, g => g.levels[0].dogType = DogType.Beagle);
        player = Make<CharacterBehavior>("Player");
        player.gameObject.layer = 8;
        // The player needs a collider of its own to overlap the arena's trigger and the cage's
        // trigger.
        player.gameObject.AddComponent<BoxCollider2D>();
        // The player starts at x -20, well left of the trigger at x 0. The respawn test expects
        // the player back at this point.
        player.transform.position = new Vector3(-20, 0);

        var go = new GameObject("Arena");
        // The arena is built inactive so that none of its components wakes before every reference
        // below is set. Activation at the end then wakes them with complete inspector values.
        go.SetActive(false);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        arena = go.AddComponent<BattleArenaCloser>();
        // The door and point A share (-2, 10), so the door starts open. The tests expect it at B,
        // (-2, 0), once the arena has closed.
        arena.closerObject = At("Door", go.transform, -2, 10);
        arena.pointA = At("A", go.transform, -2, 10);
        arena.pointB = At("B", go.transform, -2);
        arena.bossPosition = At("BossSpot", go.transform, 5);
        arena.dogCagePosition = At("CageSpot", go.transform, 8);
        arena.exitGate = At("Gate", go.transform, 12);
        // The arena spawns clones of this prefab. The first test finds Puff(Clone) at the gate's x
        // 12.
        arena.puffEffect = Engine.CreatePrefab("Puff");
        var boss = Engine.CreatePrefab("Gatoz");
        boss.transform.localScale = new Vector3(-1, 1, 1); // faces the player coming from the left
        boss.AddComponent<Health>();
        var shot = Engine.CreatePrefab("Hairball").AddComponent<SimpleProjectile>();
        // Sixty seconds is far longer than any test runs. So when the shots are gone right after
        // the boss dies, that is the death's doing, not their lifetime running out.
        shot.TimeToLive = 60;
        boss.AddComponent<AIShootOnSight>().projectile = shot;
        arena.bossPrefab = boss;
        // With no cage prefab, the boss death alone must pass the level and the gate is kept. The
        // second test checks both.
        if (cage) {
            arena.dogCagePrefab = Engine.CreatePrefab("Cage").AddComponent<DogCage>();
            arena.dogCagePrefab.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        go.SetActive(true);
        GamePlayLevelManager.Instance.evtLevelPassed += () => passed++;
        // One frame lets the newly active arena start up. The boss already exists, still inactive,
        // before the tests look at it.
        Engine.Step();
    }

    /// <summary>
    /// The boss is looked up under the boss spot, with inactive objects included, because it sits
    /// there inactive until the player enters.
    /// </summary>
    Health Boss => arena.bossPosition.GetComponentInChildren<Health>(true);

    void Enter(float x) {
        player.transform.position = new Vector3(x, 0);
        Engine.Step();
    }

    [Fact]
    public void ClosingWakesTheBossAndItsDeathOpensTheGateToTheDogThatPassesTheLevel() {
        Arena(true);
        Assert.False(Boss.gameObject.activeSelf);
        Assert.False(arena.closerObject.gameObject.activeSelf);

        // x 0 is the arena trigger's spot, so this frame closes the arena.
        Enter(0);
        // 1.5 seconds lets the door travel down to B and lets the boss fire at least once.
        Engine.RunSeconds(1.5f);
        Assert.Equal(new Vector3(-2, 0), arena.closerObject.position);
        Assert.Equal(20, Boss.CurrentHealth);
        var shots = Object.FindObjectsOfType<SimpleProjectile>();
        Assert.NotEmpty(shots);

        // 20 damage equals the boss's full health, so this one hit kills it.
        Boss.TakeDamage(20, player.gameObject);
        Engine.RunSeconds(0.2f);
        // The shots were destroyed, so Unity's overloaded equality makes each of them compare
        // equal to null.
        Assert.All(shots, s => Assert.True(s == null));
        Assert.True(arena.exitGate == null);
        Assert.Equal(new Vector3(12, 0), GameObject.Find("Puff(Clone)").transform.position);
        Engine.RunSeconds(1);
        // A second later the level is still not passed: with a cage present, killing the boss is
        // not enough.
        Assert.Equal(0, passed);

        // x 8 is the cage spot. Reaching it rescues the dog.
        Enter(8);
        Engine.RunSeconds(0.3f);
        Assert.Equal(new List<DogType> { DogType.Beagle }, DataManager.Instance.DataProgress.dogsOwned);
        Assert.Equal(1, passed);
        // Passing level 0 moves currentLevelId on to 1.
        Assert.Equal(1, DataManager.Instance.DataProgress.currentLevelId);
    }

    [Fact]
    public void WithoutACageTheBossDeathPassesTheLevel() {
        Arena(false);
        Enter(0);
        Engine.RunSeconds(1);
        // A null attacker is accepted here.
        Boss.TakeDamage(20, null);
        Engine.RunSeconds(0.3f);
        Assert.Equal(1, passed);
        // With no cage, the exit gate is not destroyed.
        Assert.False(arena.exitGate == null);
    }

    [Fact]
    public void PlayerRespawnPutsTheBossBackAndReopensTheArena() {
        Arena(true);
        Enter(0);
        Engine.RunSeconds(1.5f);
        // The boss is hurt and moved away from its spot, so the reset checks below have something
        // to undo.
        Boss.TakeDamage(5, null);
        Boss.transform.position = new Vector3(9, 3);
        player.TakeDamage(100, null);
        Engine.Step();
        // After one frame the player has respawned with one life fewer, back at its starting point
        // (-20, 0).
        Assert.Equal((2, new Vector3(-20, 0)), (player.Lives, player.transform.position));
        Assert.False(Boss.gameObject.activeSelf);
        // The boss is back to full health (20) at the boss spot (5, 0), and inactive again.
        Assert.Equal((20, new Vector3(5, 0)), (Boss.CurrentHealth, Boss.transform.position));
        Assert.Equal(new Vector3(-2, 10), arena.closerObject.position);

        Enter(0);
        // Entering the arena again wakes the boss within the single frame that Enter runs.
        Assert.True(Boss.gameObject.activeSelf);
    }

    [Fact]
    public void BossRewardIsPickedFromTheLevelsList() {
        LevelTests.Scene();
        var rewards = LevelGenerator.Instance.levels[0].bossRewards;
        // A single reward entry, 30 rounds for the hunting rifle. The item is expected to carry
        // both values and this weapon's sprite.
        rewards.Add(new LevelGenerator.BossReward { ammoAmount = 30, rewardGunType = Weapon.Type.HuntingRifle });
        var sprite = BlankSprite();
        Make<SpriteManager>().weaponsSprites.Add(new WeaponSprites { type = Weapon.Type.HuntingRifle, sprite = sprite });
        // Each call builds a fresh reward with its item and sprite renderer, then runs one frame
        // so the reward's start-up picks from the list.
        BossRewardAmmo Reward() {
            var r = Make<BossRewardAmmo>();
            r.bossRewardItem = Make<WeaponUpgrade>();
            r.bossRewardItem.image = Make<SpriteRenderer>();
            Engine.Step();
            return r;
        }
        var item = Reward().bossRewardItem;
        Assert.Equal((30, Weapon.Type.HuntingRifle, sprite), (item.ammo, item.WeaponToGive, item.image.sprite));

        // With the list empty, the item keeps 0 ammo and no weapon, and the reward logs the
        // message checked below.
        rewards.Clear();
        item = Reward().bossRewardItem;
        Assert.Equal((0, Weapon.Type.None), (item.ammo, item.WeaponToGive));
        Assert.Contains("BossRewardAmmo:BossRewardAmmo:bossRewards list is empty!", Engine.Logs);
    }
}
