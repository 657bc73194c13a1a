/*
 * Keeps the player's saved progress, a read-only table of persistent settings and the level-design
 * data in one long-lived singleton, and routes every change to them through its methods.
 * Purchases, pickups, kills, deaths, weapon changes and level passes each edit DataProgress, write
 * it to disk with ExportProgress, and raise the matching event so listeners can refresh. Items
 * picked up during a level are counted twice: in the totals and in a per-level tally
 * (currentLevel). A level pass banks the tally's coins, while RemoveLostItems subtracts the
 * tally's ammo and powers from the totals. Per-level analytics take a start snapshot when the
 * gameplay scene is entered and an end snapshot on death or level pass.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System;
using System.Collections.Generic;


using System.Security.Cryptography;
using System.Linq;

using UnityEngine.SceneManagement;

public class DataManager : PersistentSingleton<DataManager> {




    /// <summary>
    /// Store product ids compared in BuyUnlock and PurchaseSuccefull; the bone-pack ids grant the
    /// coin count passed along as purchase data.
    /// </summary>
    public const string SPECIAL_POWERS_PACK = "specialpowerspack";
    public const string BFG = "bfg";
    public const string AK47GOLD = "ak47gold";
    public const string BONES_PACK_1 = "bonespack1";
    public const string BONES_PACK_2 = "bonespack2";
    public const string BONES_PACK_3 = "bonespack3";
    public const string BONES_PACK_4 = "bonespack4";
    public const string BONES_PACK_5 = "bonespack5";

    /// <summary>
    /// Handled like BFG and AK47GOLD for ammo and ownership, but without the extra step that
    /// unlocks other weapons.
    /// </summary>
    public const string UNLOCK_WEAPON = "unlockweapon";






    #region LEADERBOARDS
    /// <summary>
    /// Obtain from  https://developer.android.com/distribute/googleplay/games/console#adding-leaderboards
    /// </summary>
    public string leaderboardId = "enemieskilled";
    #endregion



    /// <summary>
    /// If true then DataController will load the data used for level design
    /// </summary>
    public bool isInLevelDesignerMode;



    /// <summary>
    /// When true the run mode will just load what you were before, i.e: testing purposes
    /// </summary>
    public bool loadCurrent;


    /// <summary>
    /// Used to keep track of level's passes
    /// </summary>
    public bool isLevelPassed;

    /// <summary>
    /// Bare file names; ExistPrevData and ImportProgress look for them at
    /// Application.persistentDataPath + "/" + name.
    /// </summary>
    public string dataProgressFilename = "DataProgress";
    public string dataLevelDesignerFilename = "LevelDesigner";



    #region DATA
    /// <summary>
    /// Filled on first read of the DataLevelDesigner property.
    /// </summary>
    DataLevelDesigner _dataLevelDesigner;

    /// <summary>
    /// Serialized so it has a value before any save file exists; ImportProgress replaces it with
    /// the file's contents.
    /// </summary>
    [SerializeField]
    private DataProgress _dataProgress;

    [SerializeField]
    private DataPersistent _dataPersistent;

    /// <summary>
    /// True only when the server identifier saved by GetCodeVersion is valid and the running
    /// Application.version is older. Because that identifier is stored in DataProgress and saved, a
    /// value from an earlier session applies until a new fetch finishes.
    /// </summary>
    public bool NeedsUpdate(bool forceCheck=false) {
       
        if (!DataProgress.serverBundleIndetifier.isValid) {
            return false;
        }



        BundleIdentifier bundleIdentifierCurrent = new BundleIdentifier(Application.version);

        return bundleIdentifierCurrent.IsThisOlderThan(DataProgress.serverBundleIndetifier);
    }





    /// <summary>
    /// Set once an import has happened, so the DataProgress getter reads the file at most once.
    /// </summary>
    private bool _dataHasbeenLoaded;


    /// <summary>
    /// The count is sent as the leaderboard score later, on death or level pass, by
    /// SendDataToLeaderboard.
    /// </summary>
    public void EnemyKilled() {
        DataProgress.enemiesKilled++;
        ExportProgress();
    }

    /// <summary>
    /// Raised by GetCodeVersion after it stores a valid server identifier.
    /// </summary>
    public event System.Action evtVersionCondeUpdated;

    public event System.Action<MoreMountains.CorgiEngine.Weapon.Type> evtWeaponChanged;
    /// <summary>
    /// Arguments are the new quantity, then the weapon type.
    /// </summary>
    public event System.Action<int, MoreMountains.CorgiEngine.Weapon.Type> evtAmmoChanged;
    public event System.Action<int> evtCoinsUpdated;
    public event System.Action evtProgressSave;
    public event System.Action evtSpecialPowersUpdated;
    public event System.Action evtSomethingPurchased;
    public event System.Action evtGoldenShotgunAwarded;

    /// <summary>
    /// List.Find returns null when no design entry has the current level id, so callers get null
    /// for an undesigned level.
    /// </summary>
    public LevelDesignData CurrentLevelDesignData {
        get {
            return DataLevelDesigner.levelsDesignData.Find((y) => y.levelId == DataProgress.currentLevelId);
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1 can be
    /// picked; an empty list logs an error and yields null.
    /// </summary>
    public AudioClip GetBackgroundMusicLevel() {
        if (DataPersistent.backgroundMusicLevel.Count > 0) {
            return DataPersistent.backgroundMusicLevel[UnityEngine.Random.Range(0, DataPersistent.backgroundMusicLevel.Count)];
        }

        Debug.LogError("DataManager: DataPersistent.backgroundMusicLevel not set!");
        return null;

    }

    /// <summary>
    /// Same random pick as the level music, drawn from the boss list.
    /// </summary>
    public AudioClip GetBackgroundMusicBoss() {
        if (DataPersistent.backgroundMusicBoss.Count > 0) {
            return DataPersistent.backgroundMusicBoss[UnityEngine.Random.Range(0, DataPersistent.backgroundMusicBoss.Count)];
        }

        Debug.LogError("DataManager: DataPersistent.backgriundMusicBoss not set!");
        return null;
    }

    /// <summary>
    /// The package is forwarded as purchase data, but the success handler takes the amount from
    /// DataPersistent.powerUpsPackage, not from this argument.
    /// </summary>
    public void BuyPowerUps(PowerUpsPackage _powerUpsPackage) {

        ShopManager.Instance.Purchase(SPECIAL_POWERS_PACK, PurchaseSuccefull, _powerUpsPackage);
    }

    /// <summary>
    /// The coin count travels as purchase data and is cast back to int in PurchaseSuccefull for the
    /// bone-pack ids.
    /// </summary>
    public void BuyCoins(string productId, int coins) {
        ShopManager.Instance.Purchase(productId, PurchaseSuccefull, coins);
    }



    /// <summary>
    /// Only the three unlock ids start a purchase; any other id returns without effect. The data is
    /// cast to WeaponUnlockItem on success.
    /// </summary>
    public void BuyUnlock(string productId, object data) {
        if (productId == BFG ||
            productId == AK47GOLD ||
            productId == UNLOCK_WEAPON
            ) {
            ShopManager.Instance.Purchase(productId, PurchaseSuccefull, data);
        }
    }





    /// <summary>
    /// Counts a video request, sends two progression events carrying the same count with the level
    /// and label in swapped positions, and saves.
    /// </summary>
    public void VideoRequestAnalitycs() {
        DataProgress.adsActivity.numberOfRequests++;


        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "Level" + PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId, "VideoRequests", DataProgress.adsActivity.numberOfRequests);
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "VideoRequests", "Level" + PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId, DataProgress.adsActivity.numberOfRequests);

        ExportProgress();
    }

    /// <summary>
    /// Same pattern as VideoRequestAnalitycs, counting videos actually shown.
    /// </summary>
    public void VideoShowingAnalitycs() {
        DataProgress.adsActivity.numberOfShowing++;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "Level" + PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId, "VideoShown", DataProgress.adsActivity.numberOfShowing);
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "VideoShown", "Level" + PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId, DataProgress.adsActivity.numberOfShowing);
        ExportProgress();
    }

    /// <summary>
    /// Success callback handed to ShopManager.Purchase. Every product first removes ads, then takes
    /// at most one of the product branches below. It always ends with evtSomethingPurchased and a
    /// business event.
    /// </summary>
    public void PurchaseSuccefull(string productId, object data, UM_PurchaseResult result) {



        //NO ADS
        AdsManager.Instance.RemoveAds();


        if (productId == SPECIAL_POWERS_PACK) {


            
            // Each of these three powers gets numberOfPowerUpsX added; a power missing from the
            // saved list is created with that amount.
            SpecialPowersType[] powers = {

            SpecialPowersType.HuskyFreeze ,
            SpecialPowersType.ChihuahuaCactus,
            SpecialPowersType.BernardDrink
        };



            for (int i = 0; i < powers.Length; i++) {

                SpecialPower sp = DataProgress.specialPowers.Find(y => y.type == powers[i]);


                if (sp != null) {
                    sp.amount += DataPersistent.powerUpsPackage.numberOfPowerUpsX;

                }
                else {
                    sp = new SpecialPower(powers[i], DataPersistent.powerUpsPackage.numberOfPowerUpsX);
                    DataProgress.specialPowers.Add(sp);
                }



            }



            ExportProgress();





            if (evtSpecialPowersUpdated != null) {
                evtSpecialPowersUpdated();
            }
        }



        if (productId == BFG ||
            productId == AK47GOLD ||
            productId == UNLOCK_WEAPON) {



            // If data is not a WeaponUnlockItem, the cast exception is only logged and unlockData
            // stays null.
            WeaponUnlockItem unlockData = null;

            try {
                unlockData = (WeaponUnlockItem)data;
            }
            catch (Exception e) {
                Debug.Log(e);
            }

            var ammoItem = DataProgress.ammo.Find(y => y.weaponType == unlockData.ammoType);

            if (ammoItem != null) {

                // A negative amount in the unlock item sets the quantity to -1 instead of adding;
                // otherwise the amount is added, e.g. 20 + 15 = 35.
                if (unlockData.amountOfAmmo < 0) {
                    ammoItem.quantity = -1;
                }
                else {
                    ammoItem.quantity += unlockData.amountOfAmmo;
                }


            }

            //unlocks the weapon locked
            if (!DataProgress.weaponsOwned.Contains(unlockData.ammoType)) {
                DataProgress.weaponsOwned.Add(unlockData.ammoType);
            }




            // AK47GOLD also grants every weapon in the ammo list except BFG, and BFG grants every
            // weapon in it. Weapons with no ammo entry are not granted by either.
            if (productId == AK47GOLD) {
                //unlocks all weapons except the BFG
                DataProgress.ammo.ForEach(y => {
                    if (y.weaponType != Weapon.Type.BFG && !DataProgress.weaponsOwned.Contains(y.weaponType)) {
                        DataProgress.weaponsOwned.Add(y.weaponType);
                    }
                });
            }
            if (productId == BFG) {
                //unlocks all weapons
                DataProgress.ammo.ForEach(y => {

                    if (!DataProgress.weaponsOwned.Contains(y.weaponType)) {
                        DataProgress.weaponsOwned.Add(y.weaponType);
                    }
                });


            }




            ExportProgress();

            // Only the ammo of the bought unlock item is reported, not the other weapons unlocked
            // above.
            if (evtAmmoChanged != null) {
                evtAmmoChanged(ammoItem.quantity, ammoItem.weaponType);
            }
        }










        if (productId == BONES_PACK_1 ||
             productId == BONES_PACK_2 ||
             productId == BONES_PACK_3 ||
             productId == BONES_PACK_4 ||
             productId == BONES_PACK_5) {

            // If data is not a boxed int, coins stays 0 and the purchase adds nothing.
            int coins = 0;

            try {
                coins = (int)data;
            }
            catch (Exception e) {
                e.ToString();
            }

            // Bought coins go straight to the banked total, not the per-level tally, so losing a
            // level cannot take them back.
            DataProgress.coins += coins;



            ExportProgress();

            if (evtCoinsUpdated != null) {
                evtCoinsUpdated(DataProgress.coins);
            }
        }
        if (evtSomethingPurchased != null) {
            evtSomethingPurchased();
        }




        // The price is multiplied by 100 and truncated to int, e.g. 2.5 becomes 250. Empty receipt
        // and signature strings are sent when there is no store purchase info.
        GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(result.product.CurrencyCode,
                                           (int)(result.product.ActualPriceValue * 100),
                                           productId,
                                           result.product.id,
                                           "GamePlayScene",
                                           result.Google_PurchaseInfo == null ? string.Empty : result.Google_PurchaseInfo.OriginalJson,
                                           result.Google_PurchaseInfo == null ? string.Empty : result.Google_PurchaseInfo.Signature);






    }



    /// <summary>
    /// Unlike the request and show counters, this does not save; the new count is written by the
    /// next ExportProgress.
    /// </summary>
    public void VideoRewardAnalitycs() {
        DataProgress.adsActivity.numberOfComplete++;




        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "Level" + PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId, "VideoRewards", DataProgress.adsActivity.numberOfComplete);

    }



    /// <summary>
    /// Reduces the total by v and also the per-level tally, so RemoveLostItems will not subtract a
    /// used power again. A tally entry is removed when its amount is not above v: amount 2 with v 1
    /// leaves 1, amount 1 with v 1 removes the entry.
    /// </summary>
    public void ConsumeSpecialPower(SpecialPowersType specialPower, int v = 1) {
        var s = DataProgress.specialPowers.Find(y => y.type == specialPower);

        if (s != null) {
            s.amount -= v;
        }

        var s2 = DataProgress.currentLevel.specialPowers.Find(y => y.type == specialPower);

        if (s2 != null) {

            if (s2.amount > v) {
                s2.amount -= v;
            }
            else {
                DataProgress.currentLevel.specialPowers.Remove(s2);
            }



        }


        if (evtSpecialPowersUpdated != null) {
            evtSpecialPowersUpdated();
        }


        ExportProgress();
    }

    /// <summary>
    /// Adds to both the total and the per-level tally, creating entries as needed, so a lost level
    /// can take these powers back through RemoveLostItems.
    /// </summary>
    public void AddSpecialPower(SpecialPowersType type, int v) {
        var s = DataProgress.specialPowers.Find(y => y.type == type);

        if (s == null) {
            s = new SpecialPower(type, v);
            DataProgress.specialPowers.Add(s);
        }
        else {
            s.amount += v;
        }


        var s2 = DataProgress.currentLevel.specialPowers.Find(y => y.type == type);

        if (s2 != null) {
            s2.amount += v;
        }
        else {
            DataProgress.currentLevel.specialPowers.Add(new SpecialPower(type, v));
        }


        ExportProgress();

        if (evtSpecialPowersUpdated != null) {
            evtSpecialPowersUpdated();
        }
    }

    /// <summary>
    /// Reports the current weapon's ammo; the lookup result is used without a null check when a
    /// listener exists.
    /// </summary>
    public void FireAmmoEvent() {
        var currentWeaponAmmo = DataProgress.ammo.Find(y => y.weaponType == DataProgress.currentWeapon);
        if (evtAmmoChanged != null) {
            evtAmmoChanged(currentWeaponAmmo.quantity, currentWeaponAmmo.weaponType);
        }
    }

    /// <summary>
    /// Reads -1 when the current weapon has no ammo entry.
    /// </summary>
    public int CurrentWeaponAmmoQuantity {
        get {
            var currentWeapon = DataProgress.ammo.Find(y => y.weaponType == DataProgress.currentWeapon);

            if (currentWeapon != null) {
                return currentWeapon.quantity;
            }

            return -1;
        }

        // Writing does nothing when the current weapon has no ammo entry; otherwise it notifies
        // and saves.
        set {
            var currentWeapon = DataProgress.ammo.Find(y => y.weaponType == DataProgress.currentWeapon);

            if (currentWeapon != null) {
                currentWeapon.quantity = value;
                if (evtAmmoChanged != null) {
                    evtAmmoChanged(currentWeapon.quantity, currentWeapon.weaponType);
                }
                ExportProgress();
            }


        }
    }

    /// <summary>
    /// Lazy load: the first read imports the save file unless loadCurrent is set. When no file
    /// exists the flag stays false, so once ExportProgress writes one (Start does this), the next
    /// read imports that file back.
    /// </summary>
    public DataProgress DataProgress {
        get {

            if (!_dataHasbeenLoaded && !loadCurrent && ExistPrevData()) {
                ImportProgress();
                _dataHasbeenLoaded = true;
            }


            return _dataProgress;
        }
        set {
            _dataProgress = value;
        }
    }

    /// <summary>
    /// Used here only for reading: the music lists, the special-level table and the power-up
    /// package size.
    /// </summary>
    public DataPersistent DataPersistent {
        get {
            return _dataPersistent;
        }

        set {
            _dataPersistent = value;
        }
    }

    /// <summary>
    /// Imported from dataLevelDesignerFilename on the first read and cached after that.
    /// </summary>
    public DataLevelDesigner DataLevelDesigner {
        get {
            if (_dataLevelDesigner == null) {
                _dataLevelDesigner = ExportManager.ImportPersistent<DataLevelDesigner>(dataLevelDesignerFilename);
            }

            return _dataLevelDesigner;
        }

        set {
            _dataLevelDesigner = value;
        }
    }
    #endregion





    #region BEHAVIOUR
    // Use this for initialization
    public void Start() {
        //load Special Level if needed
        DataPersistent.specialLevels.ForEach(y => {

            // Unlocks each special level whose insertAfterId level is already unlocked, so saves
            // made before that special level existed catch up.
            if (DataProgress.idsLevelsUnlocked.Contains(y.insertAfterId) && !DataProgress.idsSpecialLevelsUnlocked.Contains(y.specialLevelId)) {
                DataProgress.idsSpecialLevelsUnlocked.Add(y.specialLevelId);
            }

        });

        ExportProgress();


        if (evtWeaponChanged != null) {
            evtWeaponChanged(DataProgress.currentWeapon);
        }

        // Runs after the save above, so the version fetch starts with progress already on disk.
        GetServerBundleIdentifier();
    }

    private float timePassed;
    private float timePassedLevel;
    // Update is called once per frame
    public void Update() {



        // Counts whole seconds of real play; subtracting 1 keeps the remainder, e.g. 1.02 leaves
        // 0.02 for the next second.
        timePassed += Time.deltaTime;

        if (timePassed > 1.0f) {



            timePassed -= 1.0f;
            DataProgress.gameTime++;
            timePassedLevel++;

            // Saves whenever the total play time reaches a multiple of 60 seconds.
            if ((DataProgress.gameTime % 60) == 0) {
                ExportProgress();

            }
        }


    }
    #endregion
    #region INTERFACE



    /// <summary>
    /// The fetched result arrives later through GetCodeVersion, which raises evtVersionCondeUpdated
    /// when it is valid.
    /// </summary>
    public void GetServerBundleIdentifier() {

        StartCoroutine(GetCodeVersion());
    }





    /// <summary>
    /// Counts a death for the current level, reports it, submits the kill score, and closes the
    /// level's analytics with an end snapshot before saving.
    /// </summary>
    public void PuppyDied() {
        var l = DataProgress.deaths.Find(y => y.levelId == DataProgress.currentLevelId);

        if (l == null) {
            l = new LevelInt();
            l.levelId = DataProgress.currentLevelId;
            DataProgress.deaths.Add(l);
        }

        l.deaths++;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "Level" + PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId, "Deaths", l.deaths);
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "Deaths", "Level" + PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId, l.deaths);
        SendDataToLeaderboard();
        SendAnalytics();
        ExportProgress();
    }

    /// <summary>
    /// Counts visits per scene name. Entering the gameplay scene resets the level timer and records
    /// the start snapshot.
    /// </summary>
    public void SceneVisited(string sceneName) {


        var l = DataProgress.scenesVisited.Find(y => y.sceneName == sceneName);

        if (l == null) {
            l = new SceneVisited();
            l.sceneName = sceneName;
            DataProgress.scenesVisited.Add(l);
        }

        l.visits++;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GameWorld", "Scenes", l.sceneName, l.visits);

        if (sceneName == AllSceneManager.Instance.gamePlay) {
            StartAnalytics();
        }

        ExportProgress();
    }

    /// <summary>
    /// Acts only on the first login: stores the email and awards the golden shotgun, which has its
    /// own once-only guard.
    /// </summary>
    public void LoggedInSuccessfull(string email) {
        if (!DataProgress.isFBLoggedIn) {
            DataProgress.isFBLoggedIn = true;
            DataProgress.FBEmail = email;
            AwardGoldenShotgun();
            ExportProgress();
        }
    }


    /// <summary>
    /// Grants the shotgun and ten shells at most once per save. A negative quantity is replaced
    /// with 10 rather than added to, e.g. -1 becomes 10 while 5 becomes 15.
    /// </summary>
    public void AwardGoldenShotgun() {


        if (DataProgress.isGoldenShotgunAwarded) {
            return;
        }



        var ammoItem = DataProgress.ammo.Find(y => y.weaponType == Weapon.Type.Shotgun);

        if (ammoItem != null) {

            if (ammoItem.quantity < 0) {
                ammoItem.quantity = 10;
            }
            else {
                ammoItem.quantity += 10;
            }


        }

        //unlocks the weapon locked
        if (!DataProgress.weaponsOwned.Contains(Weapon.Type.Shotgun)) {
            DataProgress.weaponsOwned.Add(Weapon.Type.Shotgun);
        }

        DataProgress.isGoldenShotgunAwarded = true;

        // Set here and never cleared in this class.
        DataProgress.launchEventGoldenShotgun = true;

        if (evtGoldenShotgunAwarded != null) {
            evtGoldenShotgunAwarded();
        }
        ExportProgress();
    }

    /// <summary>
    /// Drops the per-level tally without touching the totals, so everything picked up in the level
    /// is kept; unbanked tally coins are dropped with it.
    /// </summary>
    public void ResetLostItems() {
        DataProgress.currentLevel = new LevelCollected();
        ExportProgress();
    }


    /// <summary>
    /// Takes back what was picked up in the current level, then clears the tally. Unbanked tally
    /// coins are lost with the tally, so the coins event sends the unchanged banked total.
    /// </summary>
    public void RemoveLostItems() {


        if (evtCoinsUpdated != null) {
            evtCoinsUpdated(DataProgress.coins);
        }



        DataProgress.currentLevel.specialPowers.ForEach(y => {
            var s2 = DataProgress.specialPowers.Find(k => k.type == y.type);

            // A power is subtracted only when the tally does not exceed the total; a total that
            // reaches exactly 0 is removed from the list.
            if (s2 != null && y.amount <= s2.amount) {
                s2.amount -= y.amount;

                if (s2.amount == 0) {
                    DataProgress.specialPowers.Remove(s2);
                }
            }


        });




        if (evtSpecialPowersUpdated != null) {
            evtSpecialPowersUpdated();
        }

        DataProgress.currentLevel.ammo.ForEach(y => {


            var ammoToRemove = DataProgress.ammo.Find(k => k.weaponType == y.weaponType);

            // E.g. total 30 with 10 picked up this level leaves 20; a tally larger than the total
            // is skipped rather than applied.
            if (ammoToRemove != null && y.quantity <= ammoToRemove.quantity) {
                ammoToRemove.quantity -= y.quantity;

                if (ammoToRemove.quantity <= 0) {
                    ammoToRemove.quantity = 0;
                }





                if (evtAmmoChanged != null) {
                    evtAmmoChanged(ammoToRemove.quantity, ammoToRemove.weaponType);
                }
            }
        });



        DataProgress.currentLevel = new LevelCollected();
        ExportProgress();
    }

    /// <summary>
    /// Returns false and changes nothing when the price exceeds DataProgress.GetAllCoins. Otherwise
    /// it pays through SpendCoins, adds ammo (creating the entry if missing), grants the weapon and
    /// saves.
    /// </summary>
    public bool BuyAmmo(Weapon.Type ammoType, int price, int ammoAmount) {

        if (price > DataProgress.GetAllCoins) {
            return false;
        }

        SpendCoins(price);

        if (evtCoinsUpdated != null) {
            evtCoinsUpdated(DataProgress.GetAllCoins);
        }
        var ammo = DataProgress.ammo.Find(y => y.weaponType == ammoType);

        if (ammo != null) {
            ammo.quantity += ammoAmount;
        }
        else {
            ammo = new Ammo { weaponType = ammoType, quantity = ammoAmount };
            DataProgress.ammo.Add(ammo);
        }

        if (!DataProgress.weaponsOwned.Contains(ammo.weaponType)) {
            DataProgress.weaponsOwned.Add(ammo.weaponType);
        }


        ExportProgress();

        if (evtAmmoChanged != null) {
            evtAmmoChanged(ammo.quantity, ammo.weaponType);
        }


        UpdateAnalytics(ammoType, ammoAmount, AmmoAcquisitionType.Buy);

        return true;
    }



    /// <summary>
    /// One weapon's saved ammo; damagePerShot starts at 1.
    /// </summary>
    [System.Serializable]
    public class Ammo {
        public Weapon.Type weaponType;
        public int quantity;


        public float damagePerShot = 1.0f;
    }



    public bool IsLevelUnlocked(int id) {
        return DataProgress.idsLevelsUnlocked.Contains(id);

    }

    /// <summary>
    /// Spends banked coins first and draws any remainder from the level tally. E.g. banked 30 and
    /// tally 20, spending 40 leaves banked 0 and tally 10. With an equal amount the else branch
    /// runs and the tally loses 0.
    /// </summary>
    public void SpendCoins(int coins) {


        if (DataProgress.coins > coins) {
            DataProgress.coins -= coins;
        }
        else {
            DataProgress.currentLevel.coins -= coins - DataProgress.coins;
            DataProgress.coins = 0;
        }


        ExportProgress();
    }

    /// <summary>
    /// Picked-up coins stay in the level tally until CurrentLevelPassed banks them, or until
    /// RemoveLostItems or ResetLostItems drops them.
    /// </summary>
    public void CollectCoins(int coins) {
        DataProgress.currentLevel.coins += coins;
        ExportProgress();
    }



    /// <summary>
    /// Adds the ammo to the total and to the level tally and grants the weapon. The event at the
    /// end reports the current weapon, which may differ from weaponToGive.
    /// </summary>
    public void CollectAmmo(int ammo, Weapon.Type weaponToGive) {

        var aa = DataProgress.ammo.Find(y => y.weaponType == weaponToGive);
        aa.quantity += ammo;


        if (!DataProgress.weaponsOwned.Contains(weaponToGive)) {
            DataProgress.weaponsOwned.Add(weaponToGive);
        }



        var colAmmo = DataProgress.currentLevel.ammo.Find(y => y.weaponType == weaponToGive);



        if (colAmmo != null) {
            colAmmo.quantity += ammo;
        }
        else {
            DataProgress.currentLevel.ammo.Add(new AmmoPackage(ammo, weaponToGive));
        }

        UpdateAnalytics(weaponToGive, ammo, AmmoAcquisitionType.Collected);

        ExportProgress();

        FireAmmoEvent();
    }





    /// <summary>
    /// Posts the serialized design under the field "data", with a device field built from user
    /// name, device name and device id, then prints the error or the response.
    /// </summary>
    IEnumerator SaveLevelDesigner(string s, string url) {


        WWWForm form = new WWWForm();
        form.AddField("data", s);
        form.AddField("device", Environment.UserName + "_" + SystemInfo.deviceName + "_" + SystemInfo.deviceUniqueIdentifier);

        WWW w = new WWW(url, form);

        yield return w;
        if (!string.IsNullOrEmpty(w.error)) {
            print(w.error);
        }
        else {
            print("ok - " + w);
        }
    }

    /// <summary>
    /// On success, stores the fetched text as the server identifier and saves; the event fires only
    /// if the identifier parses as valid. A failed request changes nothing.
    /// </summary>
    IEnumerator GetCodeVersion() {

        WWW www = new WWW("http://games.example/puppywithanak47/game_data/version.dat");
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.text != null) {






            DataProgress.serverBundleIndetifier = new BundleIdentifier(www.text);


            ExportProgress();

            if (DataProgress.serverBundleIndetifier.isValid) {
                if (evtVersionCondeUpdated != null) {
                    evtVersionCondeUpdated();
                }
            }
            else {
                Debug.Log("Bundle Identifier is invalid");
            }




        }
    }

    /// <summary>
    /// Stores the choice, notifies listeners, then saves.
    /// </summary>
    public void ChangeWeapon(Weapon.Type weaponType) {
        DataProgress.currentWeapon = weaponType;

        if (evtWeaponChanged != null) {
            evtWeaponChanged(weaponType);
        }

        ExportProgress();

    }


    /// <summary>
    /// Sends analytics first, while the ids still describe the level just finished. Special levels
    /// and regular levels use different ways to pick the next level.
    /// </summary>
    public void CurrentLevelPassed() {
        SendAnalytics();

        if (DataProgress.isSpecialLevel) {
            DataProgress.isSpecialLevel = false;


            // A finished special level returns to the regular level after its insertAfterId, e.g.
            // inserted after 4 leads to level 5.
            var sp = DataPersistent.specialLevels.Find(y => y.specialLevelId == DataProgress.currentSpecialLevelId);

            DataProgress.currentLevelId = sp.insertAfterId + 1;

            if (!DataProgress.idsLevelsUnlocked.Contains(DataProgress.currentLevelId)) {
                DataProgress.idsLevelsUnlocked.Add(DataProgress.currentLevelId);

                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GameProgress:SpecialLevel" + DataProgress.currentSpecialLevelId + ":FirstPass", DataProgress.gameTime);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GameProgress:FirstPass:LevelSpecial" + DataProgress.currentSpecialLevelId, DataProgress.gameTime);
            }
            DataProgress.currentSpecialLevelId++;
        }
        else {
            // A regular level advances the id by one; the first-pass events report the id of the
            // level just passed.
            DataProgress.currentLevelId++;

            if (!DataProgress.idsLevelsUnlocked.Contains(DataProgress.currentLevelId)) {
                DataProgress.idsLevelsUnlocked.Add(DataProgress.currentLevelId);

                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GameProgress:Level" + (DataProgress.currentLevelId - 1) + ":FirstPass", DataProgress.gameTime);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GameProgress:FirstPass:Level" + (DataProgress.currentLevelId - 1), DataProgress.gameTime); ;
            }

            // The bonus is granted when no registered enemy has health above 0, including when the
            // list is empty. It is 25% of the tally rounded up, e.g. 10 coins gives a 3-coin bonus
            // and 13 banked.
            if (!EnemiesRegister.enemies.Exists(y => y.GetComponent<Health>().CurrentHealth > 0)) {
                DataProgress.currentLevel.bonusBones = Mathf.CeilToInt(DataProgress.currentLevel.coins * 0.25f);
                DataProgress.coins += DataProgress.currentLevel.bonusBones;
            }


            DataProgress.coins += DataProgress.currentLevel.coins;


            // If a special level is inserted after the level just passed, it becomes the next
            // level and is unlocked.
            if (DataPersistent.specialLevels.Exists(y => y.insertAfterId == (DataProgress.currentLevelId - 1))) {
                var ss = DataPersistent.specialLevels.Find(y => y.insertAfterId == (DataProgress.currentLevelId - 1));
                DataProgress.currentSpecialLevelId = ss.specialLevelId;
                DataProgress.isSpecialLevel = true;

                if (!DataProgress.idsSpecialLevelsUnlocked.Contains(DataProgress.currentSpecialLevelId)) {
                    DataProgress.idsSpecialLevelsUnlocked.Add(DataProgress.currentSpecialLevelId);
                }
            }
        }









        SendDataToLeaderboard();
        ExportProgress();
    }


    /// <summary>
    /// Takes the end snapshot, then sends time spent plus start and end values for coins, each ammo
    /// type and each power, named after the current regular or special level.
    /// </summary>
    private void SendAnalytics() {


        EndAnalytics();

        var la = GetCurrentLevelAnalytics();

        var levelName = la.isSpecial ? "SpecialLevel" + DataProgress.currentSpecialLevelId : "Level" + DataProgress.currentLevelId;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TimeSpentOnLevel:" + levelName, timePassedLevel);

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Bones:" + levelName + ":Start", la.bonesStart);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Bones:" + levelName + ":End", la.bonesEnd);

        la.ammo.ForEach(y => {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(y.type.ToString() + ":" + levelName + ":Start", y.start);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(y.type.ToString() + ":" + levelName + ":End", y.end);
        });
        la.specialPowers.ForEach(y => {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(y.type.ToString() + ":" + levelName + ":Start", y.start);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(y.type.ToString() + ":" + levelName + ":End", y.end);
        });

    }

    private void UpdateAnalytics(Weapon.Type ammoType, int amount, AmmoAcquisitionType acquisitionType) {




    }
    /// <summary>
    /// Resets the level timer and records current coins, ammo and powers as both start and end, so
    /// a level with no changes reports equal values.
    /// </summary>
    private void StartAnalytics() {
        timePassedLevel = 0;

        var la = GetCurrentLevelAnalytics();

        la.bonesStart = DataProgress.coins;
        la.bonesEnd = la.bonesStart;

        DataProgress.ammo.ForEach(y => {
            var aa = la.ammo.Find(a => a.type == y.weaponType);

            if (aa == null) {
                aa = new AmmoAnalytics();
                aa.type = y.weaponType;
                la.ammo.Add(aa);
            }
            aa.start = y.quantity;
            aa.end = y.quantity;

        });

        DataProgress.specialPowers.ForEach(y => {
            var aa = la.specialPowers.Find(a => a.type == y.type);

            if (aa == null) {
                aa = new SpecialPowerAnalytics();
                aa.type = y.type;
                la.specialPowers.Add(aa);
            }
            aa.start = y.amount;
            aa.end = y.amount;
        });
    }




    /// <summary>
    /// Overwrites only the end values, keeping the start snapshot from StartAnalytics; types first
    /// seen now get a start of 0.
    /// </summary>
    private void EndAnalytics() {
        var la = GetCurrentLevelAnalytics();



        la.bonesEnd = DataProgress.coins;

        DataProgress.ammo.ForEach(y => {
            var aa = la.ammo.Find(a => a.type == y.weaponType);

            if (aa == null) {
                aa = new AmmoAnalytics();
                aa.type = y.weaponType;
                la.ammo.Add(aa);
            }

            aa.end = y.quantity;

        });

        DataProgress.specialPowers.ForEach(y => {
            var aa = la.specialPowers.Find(a => a.type == y.type);

            if (aa == null) {
                aa = new SpecialPowerAnalytics();
                aa.type = y.type;
                la.specialPowers.Add(aa);
            }
            aa.end = y.amount;
        });
    }

    /// <summary>
    /// Matches on the special id in a special level and on the regular id otherwise, creating and
    /// storing a new record when none exists.
    /// </summary>
    private LevelAnalytics GetCurrentLevelAnalytics() {
        var la = DataProgress.levelsAnalytics.Find(y => (DataProgress.isSpecialLevel && y.specialId == DataProgress.currentSpecialLevelId) || (!DataProgress.isSpecialLevel && y.id == DataProgress.currentLevelId));

        if (la == null) {
            la = new LevelAnalytics(DataProgress.currentLevelId, DataProgress.currentSpecialLevelId, DataProgress.isSpecialLevel);
            la.timeSpentOnLevel = timePassedLevel;

            DataProgress.levelsAnalytics.Add(la);

        }

        return la;
    }


    /// <summary>
    /// Submits the total kill count, not a per-level count.
    /// </summary>
    private void SendDataToLeaderboard() {
        UM_GameServiceManager.Instance.SubmitScore(leaderboardId, DataProgress.enemiesKilled);
    }

    /// <summary>
    /// Ignores a dog already owned and saves only when one is added.
    /// </summary>
    public void AddDog(DogType dogType) {

        if (!DataProgress.dogsOwned.Contains(dogType)) {
            DataProgress.dogsOwned.Add(dogType);
            ExportProgress();
        }


    }

    /// <summary>
    /// Every method that changes progress ends here. Reading DataProgress here can trigger the
    /// one-time import first; evtProgressSave fires after each write.
    /// </summary>
    public void ExportProgress() {
        ExportManager.ExportPersistent<DataProgress>(DataProgress, dataProgressFilename);

        if (evtProgressSave != null) {
            evtProgressSave();
        }
    }


    bool ExistPrevData() {
        var file = Application.persistentDataPath + "/" + dataProgressFilename;
        return System.IO.File.Exists(file);
    }

    /// <summary>
    /// Replaces the whole progress object with the file's contents when the file exists.
    /// </summary>
    public void ImportProgress() {
        var file = Application.persistentDataPath + "/" + dataProgressFilename;
        if (System.IO.File.Exists(file)) {
            DataProgress = ExportManager.ImportPersistent<DataProgress>(dataProgressFilename);
        }
    }

    /// <summary>
    /// Saves the design data locally, then posts the same data serialized as a string through
    /// SaveLevelDesigner.
    /// </summary>
    public void ExportLevelDesigner() {

        ExportManager.ExportPersistent<DataLevelDesigner>(DataLevelDesigner, dataLevelDesignerFilename);

        var data = ExportManager.ExportString<DataLevelDesigner>(DataLevelDesigner);



        StartCoroutine(SaveLevelDesigner(data, "http://games.example/puppywithanak47/gameDesign.php"));
    }
    #endregion

    /// <summary>
    /// Ammo picked up in the current level; the constructor takes quantity before weapon type.
    /// </summary>
    [Serializable]
    public class AmmoPackage {

        public Weapon.Type weaponType;
        public int quantity;

        public AmmoPackage(int quantity, Weapon.Type weaponType) {
            this.weaponType = weaponType;
            this.quantity = quantity;
        }

    }
}
