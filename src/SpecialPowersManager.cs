/*
 * Singleton manager for the three timed special powers and for spawning power and ammo pickups.
 * Using a power spends one from the saved progress and applies its effect to the registered
 * enemies. It then starts a coroutine that announces the duration through evtPowerUpsDisabled and
 * waits it out. When the wait ends, the coroutine clears the spawned objects and re-enables all
 * enemies through ToggleEnemy. Each power keeps its spawned objects in its own list between those
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class SpecialPowersManager : Singleton<SpecialPowersManager>
{
    [Header("Prefabs for special powers")]
    public GameObject huskyFreezeIcePrefab;
    public ChihuahuaCactus chihuahuaCatusPrefab;
    public BernardDrink bernardDrinkPrefab;
    public WeaponUpgrade ammoPrefab;
    public Stompable stompableDefault;

    [Header("Item")]
    public SpecialPowerView specialPowerItem;

    [Header("Options")]
    public float huskyFreezeDuration = 10;
    public float chihuahuaDuration = 10;
    public float bernardDrinkDuration = 10;

    /// <summary>
    /// Relative weights for the pickup type chosen in SpawnSpecialPower(CoinSpawner).
    /// </summary>
    public float huskyProb = 4.5f;
    public float chihuahuaProb = 4.5f;
    public float bernardProb = 1;

    /// <summary>
    /// Chance per IsTimeToSpawnSpecialPower call; 0.01 is about one in a hundred.
    /// </summary>
    public float specialPowerSpawningProb = 0.01f;

    List<GameObject> _huskyFreezeIces = new List<GameObject>();
    List<GameObject> _chihuahuaCactus = new List<GameObject>();
    List<GameObject> _bernadDrinks = new List<GameObject>();

    /// <summary>
    /// Raised with the duration in seconds whenever a power's timer starts.
    /// </summary>
    public event Action<float> evtPowerUpsDisabled;

    public void UsePowerUp(SpecialPowersType specialPower)
    {
        SpecialPower power =
            PersistentSingleton<DataManager>.Instance.DataProgress.specialPowers.Find((y) => y.type == specialPower);

        // Nothing is consumed when the player owns none of the power, or for a type not handled
        // below.
        if (power != null && power.amount > 0)
        {
            switch (specialPower)
            {
                case SpecialPowersType.HuskyFreeze:
                    PersistentSingleton<DataManager>.Instance.ConsumeSpecialPower(specialPower);
                    HuskyFreeze();
                    break;
                case SpecialPowersType.ChihuahuaCactus:
                    PersistentSingleton<DataManager>.Instance.ConsumeSpecialPower(specialPower);
                    ChihuahuaCactus();
                    break;
                case SpecialPowersType.BernardDrink:
                    PersistentSingleton<DataManager>.Instance.ConsumeSpecialPower(specialPower);
                    BernardDrink();
                    break;
            }
        }
    }

    public bool IsTimeToSpawnSpecialPower()
    {
        return UnityEngine.Random.Range(0f, 1f) < specialPowerSpawningProb;
    }

    public bool IsTimeToSpawnsAmmo(float ammoProbability)
    {
        return UnityEngine.Random.Range(0f, 1f) < ammoProbability;
    }

    public void SpawnSpecialPower(CoinSpawner coinSpawner)
    {
        SpecialPowersType specialPower = SpecialPowersType.HuskyFreeze;
        // The index from Util.GetRandomIndex over these weights maps 0, 1 and 2 to husky,
        // chihuahua and bernard; any other index leaves HuskyFreeze.
        switch (Util.GetRandomIndex(new List<float>() { huskyProb, chihuahuaProb, bernardProb }))
        {
            case 0:
                specialPower = SpecialPowersType.HuskyFreeze;
                break;
            case 1:
                specialPower = SpecialPowersType.ChihuahuaCactus;
                break;
            case 2:
                specialPower = SpecialPowersType.BernardDrink;
                break;
        }

        SpecialPowerView view = Instantiate(
                specialPowerItem,
                coinSpawner.transform.position,
                Quaternion.identity);
        view.type = specialPower;

        // Parented to the coin spawner, so the item moves with it and is destroyed with it.
        view.transform.parent = coinSpawner.transform;
    }

    public GameObject SpawnAmmo(float totalDamageAmmo, Weapon.Type maxGun = Weapon.Type.BFG)
    {
        WeaponUpgrade ammo = Instantiate(ammoPrefab);

        List<float> probsAmmo = new List<float>();

        // When maxGun is missing from the ammo list, its index becomes Int32.MaxValue, so no owned
        // weapon is excluded by position.
        int indexMaxGun = PersistentSingleton<DataManager>.Instance.DataProgress.ammo.FindLastIndex(k => k.weaponType == maxGun);
        if (indexMaxGun < 0)
            indexMaxGun = Int32.MaxValue;

        // Eligible weapons get rising weights in owned order. For example, owned [Shank, A, B],
        // with A and B listed no later than maxGun, gives [0, 1, 2].
        int probRatio = 1;
        PersistentSingleton<DataManager>.Instance.DataProgress.weaponsOwned.ForEach(y =>
        {
            int index = PersistentSingleton<DataManager>.Instance.DataProgress.ammo.FindLastIndex(k => k.weaponType == y);
            if (index < 0)
                index = Int32.MaxValue;

            // Shank, BFG and AK47Gold never get ammo. Nor do weapons listed after maxGun in the
            // ammo table, or weapons missing from that table unless maxGun is missing too.
            if (y != Weapon.Type.Shank && y != Weapon.Type.BFG && y != Weapon.Type.AK47Gold && index <= indexMaxGun)
            {
                probsAmmo.Add(probRatio);
                probRatio++;
            }
            else
            {
                probsAmmo.Add(0);
            }
        });

        var chosenIndex = Util.GetRandomIndex(probsAmmo);
        // probsAmmo holds one entry per owned weapon, so the chosen index addresses weaponsOwned
        // directly.
        ammo.WeaponToGive = PersistentSingleton<DataManager>.Instance.DataProgress.weaponsOwned[
            chosenIndex];

        // Rounds down: 100 total damage at 30 per shot gives 3 rounds.
        ammo.ammo = (int)
            (totalDamageAmmo / PersistentSingleton<DataManager>.Instance.DataProgress.ammo.Find(
                y => y.weaponType == ammo.WeaponToGive).damagePerShot);

        return ammo.gameObject;
    }

    public GameObject SpawnSpecialPower()
    {
        SpecialPowersType specialPower = SpecialPowersType.HuskyFreeze;
        // Equal weights; unlike the overload above, the item is left unpositioned and unparented
        // for the caller to place.
        var weights = new List<float>() { 1, 1, 1 };
        switch (Util.GetRandomIndex(weights))
        {
            case 0:
                specialPower = SpecialPowersType.HuskyFreeze;
                break;
            case 1:
                specialPower = SpecialPowersType.ChihuahuaCactus;
                break;
            case 2:
                specialPower = SpecialPowersType.BernardDrink;
                break;
        }

        SpecialPowerView item = Instantiate(specialPowerItem);
        item.type = specialPower;

        return item.gameObject;
    }

    void BernardDrink()
    {
        _bernadDrinks.Clear();
        // Every registered enemy gets a drink, active or not.
        EnemiesRegister.enemies.ForEach(y =>
        {
            BernardDrink drink = Instantiate(bernardDrinkPrefab);
            drink.target = y.transform;
            drink.Init();
            _bernadDrinks.Add(drink.gameObject);
        });

        StartCoroutine(HoldBernardDrink());
    }

    IEnumerator HoldBernardDrink()
    {
        if (evtPowerUpsDisabled != null)
            evtPowerUpsDisabled(bernardDrinkDuration);

        float timePassed = 0;
        while (timePassed < bernardDrinkDuration)
        {
            timePassed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            yield return GameManager.Instance.WaitUntilIsUnPaused();
        }

        // RemoveDrink runs on each drink that still exists, before all drinks are destroyed.
        _bernadDrinks.ForEach(y =>
        {
            if (y != null)
                y.GetComponent<BernardDrink>().RemoveDrink();
        });

        _bernadDrinks.ForEach(y => Destroy(y));
        _bernadDrinks.Clear();
        // Switching all enemies back on also strips any temporary Stompable left by a freeze.
        EnemiesRegister.enemies.ForEach(y => ToggleEnemy(y, true));
    }

    void ChihuahuaCactus()
    {
        _chihuahuaCactus.Clear();
        EnemiesRegister.enemies.ForEach(y =>
        {
            ChihuahuaCactus cactus = Instantiate(chihuahuaCatusPrefab);
            // Each cactus gets the enemy's scale, transform and controller, plus ToggleEnemy so it
            // can switch the enemy itself.
            cactus.transform.localScale = y.transform.localScale;
            cactus.target = y.transform;
            cactus.characterController = y;
            cactus.toggleEnemy = ToggleEnemy;
            cactus.StartDrop();
            _chihuahuaCactus.Add(cactus.gameObject);

            Health enemyHealth = y.GetComponent<Health>();
            // Active enemies with Health lose half their current health, rounded down; at 25
            // health, the hit is 12.
            if (enemyHealth != null && y.gameObject.activeInHierarchy)
            {
                enemyHealth.TakeDamage((int)(enemyHealth.CurrentHealth * 0.5f),
                                       y.gameObject);
            }
        });

        StartCoroutine(HoldChihuahuaCactus());
    }

    IEnumerator HoldChihuahuaCactus()
    {
        if (evtPowerUpsDisabled != null)
            evtPowerUpsDisabled(chihuahuaDuration);

        float timePassed = 0;
        while (timePassed < chihuahuaDuration)
        {
            timePassed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            yield return GameManager.Instance.WaitUntilIsUnPaused();
        }

        // After the duration, all cacti are destroyed and every enemy is re-enabled.
        _chihuahuaCactus.ForEach(y => Destroy(y));
        _chihuahuaCactus.Clear();
        EnemiesRegister.enemies.ForEach(y => ToggleEnemy(y, true));
    }

    void HuskyFreeze()
    {
        _huskyFreezeIces.Clear();
        EnemiesRegister.enemies.ForEach((y) =>
        {
            // Only enemies whose own active flag is set are frozen; activeSelf ignores the
            // parents' state.
            if (y.gameObject.activeSelf)
            {
                GameObject ice = Instantiate(huskyFreezeIcePrefab);
                ice.transform.parent = y.transform;
                // The ice becomes a child of the enemy, one unit toward negative z, so it follows
                // the enemy.
                ice.transform.localPosition = new Vector3(0, 0, -1);
                ice.transform.localScale = new Vector3(1, 1, 1);
                _huskyFreezeIces.Add(ice);

                // ToggleEnemy must run before a Stompable is added below: it destroys any
                // Stompable marked by RemoveStompable, so it would queue the new one for removal.
                ToggleEnemy(y, false);

                Stompable stompable = y.GetComponent<Stompable>();
                if (stompable == null)
                {
                    y.gameObject.AddComponent<RemoveStompable>();
                    stompable = y.gameObject.AddComponent<Stompable>();

                    stompable.DamagePerStomp = stompableDefault.DamagePerStomp;
                    stompable.KnockbackForce = stompableDefault.KnockbackForce;
                    stompable.NumberOfRays = stompableDefault.NumberOfRays;
                    stompable.PlayerMask = stompableDefault.PlayerMask;
                }
            }
        });

        StartCoroutine(HoldHuskyFreeze());
    }

    IEnumerator HoldHuskyFreeze()
    {
        if (evtPowerUpsDisabled != null)
            evtPowerUpsDisabled(huskyFreezeDuration);

        float timePassed = 0;
        while (timePassed < huskyFreezeDuration)
        {
            timePassed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            yield return GameManager.Instance.WaitUntilIsUnPaused();
        }

        // Destroys the ices; re-enabling the enemies also strips the temporary Stompables.
        _huskyFreezeIces.ForEach(y => Destroy(y));
        _huskyFreezeIces.Clear();
        EnemiesRegister.enemies.ForEach(y => ToggleEnemy(y, true));
    }

    void ToggleEnemy(CorgiController enemy, bool isActive)
    {
        // Switches the controller, the walking AI and its Animator, contact damage and the
        // shooting AI together; contact damage uses an inverted disable flag.
        enemy.enabled = isActive;

        AISimpleWalk aiSimpleWalk = enemy.GetComponent<AISimpleWalk>();

        if (aiSimpleWalk != null)
        {
            aiSimpleWalk.GetComponent<Animator>().enabled = isActive;
            aiSimpleWalk.enabled = isActive;
        }

        // Runs on every call, whether enabling or disabling.
        RemoveStompable removeStompable = enemy.GetComponent<RemoveStompable>();

        if (removeStompable != null)
        {
            Destroy(enemy.GetComponent<Stompable>());
            Destroy(removeStompable);
        }

        GiveDamageToPlayer giveDamageToPlayer = enemy.GetComponent<GiveDamageToPlayer>();

        if (giveDamageToPlayer != null)
        {
            giveDamageToPlayer.disable = isActive == false;
        }

        AIShootOnSight shoot = enemy.GetComponent<AIShootOnSight>();
        if (shoot != null)
            shoot.enabled = isActive;
    }


}
