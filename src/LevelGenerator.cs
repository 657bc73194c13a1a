/*
 * Builds a playable side-scrolling level at runtime from a list of level definitions, then keeps
 * it running. Awake resolves the current level from saved progress, and GenerateLevel (or
 * GenerateSpecialLevel) lays pieces left to right, ending with the boss piece, and sizes the level
 * bounds. It then tiles parallax and spawns cats, coins, special powers and ammo along the
 * spawning paths of the collected spawners. Both cats and items go through SpanwItem and
 * DistributeObjectsAlongPath, which share the _spawners list; cat spawning runs first and prunes
 * that list. Each frame, Update toggles pieces by camera distance and reparents cats that have
 * walked off a piece.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelGenerator : Singleton<LevelGenerator>
{
    /// <summary>
    /// Pins a specific piece prefab to a position in the piece sequence; GeneratePieces matches
    /// index against the loop counter, so 0 is the first piece.
    /// </summary>
    [Serializable]
    public class LevelPieceOrder
    {
        public int index;
        public LevelPiece levelPiece;
    }

    /// <summary>
    /// Inclusive-min, exclusive-max bounds when fed to Unity's integer Random.Range: min 2 and max
    /// 5 yield 2, 3 or 4.
    /// </summary>
    [Serializable]
    public class IntRange
    {
        public int min;
        public int max = 1;
    }
    
    /// <summary>
    /// Weighted prefab entry whose weight is interpolated between the two values by the level
    /// ratio; InstantiateCat sums these weights and rolls against the total.
    /// </summary>
    [Serializable]
    public class PrefabProbability
    {
        public GameObject prefab;
        public float probabilityForFirstLevel;
        public float probabilityForLastLevel;
    }
    
    /// <summary>
    /// Holds the gameplay half of a Level (pieces, pinned pieces, length, boss) so ReorderPieces
    /// can sort it by id apart from the graphics fields.
    /// </summary>
    public class ReorderPiecePack
    {
        public int id;
        public List<LevelPiece> pieces;
        public List<LevelPieceOrder> predefineLevels;
        public int levelPiecesLength = 1;
        public LevelPiece bossLevel;

        public ReorderPiecePack(int id, List<LevelPiece> pieces, List<LevelPieceOrder> predefineLevels,
            int levelPiecesLength, LevelPiece bossLevel)
        {
            this.id = id;
            this.pieces = pieces;
            this.predefineLevels = predefineLevels;
            this.levelPiecesLength = levelPiecesLength;
            this.bossLevel = bossLevel;
        }
    }
    
    /// <summary>
    /// A level played outside the normal sequence; the Level(SpecialLevel) constructor turns it
    /// into a regular Level.
    /// </summary>
    [Serializable]
    public class SpecialLevel
    {
        [Header("Special")]
        public string name;
        public int id;
        /// <summary>
        /// Used as a list index into levels, not matched against Level.id, so it must be in range
        /// of that list.
        /// </summary>
        public int insertAfterId;
        [Header("Terain Pieces")]
        public List<LevelPiece> pieces;
        public List<LevelPieceOrder> predefineLevels;
        /// <summary>
        /// Total piece count including the boss piece, which always takes the last slot.
        /// </summary>
        public int levelPiecesLength = 1;
        
        [Header("BossData")]
        public LevelPiece bossLevel;
        /// <summary>
        /// Copied into the Level built from this special level.
        /// </summary>
        public List<BossReward> bossRewards;

        [Header("Terrain")]
        public Ferr2DT_TerrainMaterial terrain;
        public int pixelsPerUnit;
        
        [Header("Paralax & Items")] 
        public Sprite backgroudImage;
        public List<Sprite> sprites;
        public LevelPiece parallaxItem;
        /// <summary>
        /// Only GenerateSpecialLevel reads this, to decide whether cats spawn at all.
        /// </summary>
        public bool hasCats;
    }

    [Serializable]
    public class BossReward
    {
        public int ammoAmount;
        public Weapon.Type rewardGunType = Weapon.Type.None;
    }

    /// <summary>
    /// One level's definition. GeneratePieces, AddCheckpoints and AddSpawners read it through
    /// _currentLevel, and LevelRatio and InstantiateCat read its id.
    /// </summary>
    [Serializable]
    public class Level
    {
        public string name;
        /// <summary>
        /// Compared with saved progress ids in Awake and GenerateLevel. ReorderLevelsOnlyGFX
        /// expects the ids to be exactly 0 to levels.Count-1.
        /// </summary>
        public int id;
        public DogType dogType;
        public List<LevelPiece> pieces;
        public List<LevelPieceOrder> predefineLevels;
        /// <summary>
        /// Counts the boss piece: a value of 5 gives four regular or pinned pieces plus the boss.
        /// </summary>
        public int levelPiecesLength = 1;
        
        
        [Header("Boss Data")]
        public LevelPiece bossLevel;
        public List<BossReward> bossRewards;

        [Header("Spawning")]
        public IntRange specialPowersSpawningRange;
        /// <summary>
        /// Bounds for SpawnAmmo's item count. UpdateTesterValues overwrites them when level-design
        /// data exists.
        /// </summary>
        public IntRange ammoSpwaningRange;
        public Weapon.Type maxGun = Weapon.Type.BFG;
        /// <summary>
        /// Not read in this class; the Level(SpecialLevel) constructor copies it from the level
        /// named by insertAfterId.
        /// </summary>
        public int damageWithBulletsPerRange = 0;

        [Header("Terrain")]
        public Ferr2DT_TerrainMaterial terrain;
        public int pixelsPerUnit;
        /// <summary>
        /// Exponent factor in SpanwItem: each path's weight is PathLength^(2 * this). With 1, paths
        /// of length 2 and 4 weigh 4 and 16.
        /// </summary>
        public float moreCatOnLongerPlatforms = 1f;
        
        [Header("Paralax & Items")] 
        public Sprite backgroudImage;
        public List<Sprite> sprites;
        public LevelPiece parallaxItem;
        /// <summary>
        /// When non-empty, InstantiateCat draws from this list instead of the global catPrefabs.
        /// </summary>
        public List<PrefabProbability> catPrefabsOverrride;

        /// <summary>
        /// Copies terrain, visuals and boss data from the special level. Cat overrides and
        /// damageWithBulletsPerRange come from levels[insertAfterId]. It reads the LevelGenerator
        /// singleton, so it can only run once that instance exists; Awake calls base.Awake first
        /// for this reason. Fields not set here keep their defaults, such as maxGun and a null
        /// moreCatOnLongerPlatforms-driven value of 1.
        /// </summary>
        public Level(SpecialLevel specialLevel)
        {
            pieces = specialLevel.pieces;
            predefineLevels = specialLevel.predefineLevels;
            levelPiecesLength = specialLevel.levelPiecesLength;
            terrain = specialLevel.terrain;
            pixelsPerUnit = specialLevel.pixelsPerUnit;
            backgroudImage = specialLevel.backgroudImage;
            sprites = specialLevel.sprites;
            parallaxItem = specialLevel.parallaxItem;

            bossLevel = specialLevel.bossLevel;
            bossRewards = specialLevel.bossRewards;
            // Indexes levels by position, so insertAfterId must lie between 0 and levels.Count-1.
            var insertAfterLevel = Singleton<LevelGenerator>.Instance.levels[specialLevel.insertAfterId];
            catPrefabsOverrride = insertAfterLevel.catPrefabsOverrride;
            damageWithBulletsPerRange = insertAfterLevel.damageWithBulletsPerRange;
        }
    }
    
    [Header("Data")]
    public List<Level> levels;
    public List<SpecialLevel> specialLevels;
    public List<GameObject> coinsPrefabs;
    /// <summary>
    /// Default cat pool, used when the current level has no override list.
    /// </summary>
    public List<PrefabProbability> catPrefabs;

    [Header("Containers")]
    public Transform levelContainer;
    public Transform parallaxContainer;
    
    [Header("Background")]
    public List<SpriteRenderer> backgroundImages;
    
    [Header("Stuff To Spawn")]
    public CoinSpawner coinsSpawnerPrefab;
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public Weapon.Type? bossDefeatWeapon;
    public CheckPoint checkpointPrefab;
    /// <summary>
    /// Pushed into a static on Ferr2DT_PathTerrain in Start, so it affects every path terrain, not
    /// only this generator's.
    /// </summary>
    public float eddTopColliderOffset = 0.7f;

    [Header("Spawning Options")]
    public float itemLocalDepth = -25;
    /// <summary>
    /// Spacing between successive coins on one path. Cats use a random spacing between this value
    /// and five times it.
    /// </summary>
    public float minItemSpawningDist = 1;
    /// <summary>
    /// Distance objects are raised off a path segment, along the segment's normal.
    /// </summary>
    public float elevationFromGround = 2;

    [Header("For Coins")]
    public int coinsFirstLevel = 20;
    /// <summary>
    /// Interpolated by LevelRatio in GetNumberOfCoins when no level-design data is present.
    /// </summary>
    public int coinsLastLevel = 500;

    [Header("For cats")]
    public int catsForFirstLevel = 20;
    public int catsForLastLevel = 100;

    [Header("For Ammo")]
    [Header("For Damage")]
    public float totalAmmoDamageForFirstLevel = 10;
    /// <summary>
    /// Endpoints of the cat health budget. GetTotalDamageAmmo may overwrite both from
    /// DataLevelDesigner when those values are positive.
    /// </summary>
    public float totalAmmoDamageForLastLevel = 2000;
    /// <summary>
    /// Fraction of the total damage budget that GetGatozHealth returns.
    /// </summary>
    public float gatozRatio = 0.1f;

    /// <summary>
    /// Pieces in left-to-right order; Update and CheckOutside rely on this order to find a piece's
    /// neighbors.
    /// </summary>
    private List<LevelPiece> _levelPieces = new List<LevelPiece>();
    private List<LevelPiece> _parallaxPieces = new List<LevelPiece>();
    private List<CoinSpawner> _coinSpawers = new List<CoinSpawner>();
    /// <summary>
    /// Spawners eligible for cats and items. AddSpawners fills it, and SpawnCats and SpawnItems
    /// prune it in place.
    /// </summary>
    private List<Spawner> _spawners = new List<Spawner>();
    /// <summary>
    /// Assigned in Start; Update dereferences it every frame.
    /// </summary>
    private Camera _camera;

    public Level CurrentLevel
    {
        get => _currentLevel;
        set => _currentLevel = value;
    }
    
    private Level _currentLevel;

    /// <summary>
    /// Resolves the level to play from saved progress before any generation runs. A special level
    /// is wrapped in a new Level. If nothing matches the saved id, control goes back to the level
    /// selector and _currentLevel stays null.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel)
        {
            var specialLevel = specialLevels.Find(y => y.id == PersistentSingleton<DataManager>.Instance.DataProgress.currentSpecialLevelId);
            _currentLevel = specialLevel != null ? new Level(specialLevel) : null;
        }
        else
        {
            _currentLevel = levels.Find(y => y.id == PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId);
        }

        if (_currentLevel == null)
        {
            AllSceneManager.Instance.GoToLevelSelector();
        }
    }
    
    public void Start()
    {
        _camera = Camera.main;
        // Stores the collider offset in a static that every path terrain reads.
        Ferr2DT_PathTerrain.eddTopColliderOffset = eddTopColliderOffset;
    }

    /// <summary>
    /// Sorts levels by ascending id, so afterwards list position and id agree when the ids are 0 to
    /// Count-1.
    /// </summary>
    public void ReorderLevels()
    {
        levels.Sort((x, y) => x.id.CompareTo(y.id));
    }

    /// <summary>
    /// Exchanges two variables through references. ReorderLevelsOnlyGFX uses it on fields of two
    /// Level objects.
    /// </summary>
    private void Swap<T>(ref T a, ref T b)
    {
        var temp = a;
        a = b;
        b = temp;
    }
    
    void Swap<T>(T a, T b)
    {
        var temp = a;
        a = b;
        b = temp;
    }
    
    /// <summary>
    /// Finds the first level whose id differs from its list position. It swaps that level's visual
    /// fields, name, id and boss piece with the level sitting at the position equal to its id, then
    /// stops. One call repairs at most one pair. For example, ids [1,0,2] become [0,1,2] after a
    /// single call, with their visuals swapped along.
    /// </summary>
    public void ReorderLevelsOnlyGFX()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            if (levels[i].id != i)
            {
                var currentLevel = levels[i];
                // Indexes by id, so an id outside 0 to levels.Count-1 throws here.
                var goodLevel = levels[currentLevel.id];
                Swap(ref currentLevel.terrain, ref goodLevel.terrain);
                Swap(ref currentLevel.pixelsPerUnit, ref goodLevel.pixelsPerUnit);
                Swap(ref currentLevel.name, ref goodLevel.name);
                Swap(ref currentLevel.id, ref goodLevel.id);
                Swap(ref currentLevel.backgroudImage, ref goodLevel.backgroudImage);
                Swap(ref currentLevel.sprites, ref goodLevel.sprites);
                Swap(ref currentLevel.dogType, ref goodLevel.dogType);
                Swap(ref currentLevel.parallaxItem, ref goodLevel.parallaxItem);
                Swap(ref currentLevel.bossLevel, ref goodLevel.bossLevel);
                break;   
            }
        }
    }

    /// <summary>
    /// Sorts only the gameplay data (pieces, pinned pieces, length, boss) by id and writes it back
    /// by list position. The entry at position i gets the pack of the i-th smallest id, while its
    /// name, terrain and other visuals stay in place. The ids move with the packs, so ids end up in
    /// ascending order.
    /// </summary>
    public void ReorderPieces()
    {
        List<ReorderPiecePack> pieces = new List<ReorderPiecePack>();
        levels.ForEach(y => pieces.Add(new ReorderPiecePack(y.id,y.pieces,y.predefineLevels,y.levelPiecesLength, y.bossLevel)));
        pieces.Sort((x, y) => x.id.CompareTo(y.id));

        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].id = pieces[i].id;
            levels[i].pieces = pieces[i].pieces;
            levels[i].predefineLevels = pieces[i].predefineLevels;
            levels[i].levelPiecesLength = pieces[i].levelPiecesLength;
            levels[i].bossLevel = pieces[i].bossLevel;
        }
    }
    
    /// <summary>
    /// Entry point for building the current level. Special levels take their own path and return
    /// early. Normal levels re-resolve _currentLevel, apply tester overrides, and lay out pieces.
    /// The resulting width and height feed the background, bounds and parallax, and items are added
    /// last because they need the spawners GeneratePieces collected.
    /// </summary>
    public void GenerateLevel()
    {
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel)
        {
            GenerateSpecialLevel(specialLevels.Find(y => y.id == PersistentSingleton<DataManager>.Instance.DataProgress.currentSpecialLevelId));
            return;
        }

        _currentLevel = levels.Find(y => y.id == PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId);
        
        if (_currentLevel == null)
        {
            AllSceneManager.Instance.GoToLevelSelector();
            return;
        }
        
        UpdateTesterValues();
        
        // Starts at the lowest float so the first piece's height always becomes the running
        // maximum.
        float maxY = Single.MinValue;
        Vector2 lastPosition = new Vector2(0, 0);
        
        GeneratePieces(ref maxY, ref lastPosition, _currentLevel.levelPiecesLength, _currentLevel.pieces, _currentLevel.predefineLevels);
        
        UpdateBackgroundImages();
        UpdateLevelBounds(lastPosition, maxY);

        GenerateParallax(lastPosition);
        
        AddItemsOnLevel();
    }

    /// <summary>
    /// When level-design data is loaded, replaces the spawn ranges on the shared Level object
    /// itself. The change therefore persists on that object for later reads.
    /// </summary>
    public void UpdateTesterValues()
    {
        if (PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData != null)
        {
            LevelDesignData data = PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData;
            _currentLevel.specialPowersSpawningRange.min = data.minSpecialPowersPerLevel;
            _currentLevel.specialPowersSpawningRange.max = data.maxSpecialPowersPerLevel;
            _currentLevel.ammoSpwaningRange.min = data.minAmmoPerLevel;
            _currentLevel.ammoSpwaningRange.max = data.maxAmmoPerLevel;
        }
    }

    /// <summary>
    /// Places pieces left to right from x = 0. Each piece starts where the previous one ended. For
    /// example, widths 20 then 30 put pieces at x 0 and 20 and leave lastPosition at 50. The last
    /// slot is always the boss piece. Other slots take a pinned piece if one has that index,
    /// otherwise a random piece. maxY tracks the tallest piece. Every piece is registered for
    /// culling, spawning, checkpoints and terrain restyling.
    /// </summary>
    private void GeneratePieces(ref float maxY, ref Vector2 lastPosition, int levelPiecesLength,
        List<LevelPiece> levelPieces, List<LevelPieceOrder> predefinedLevelPieces, bool disableCheckpoints = false)
    {
        for (int i = 0; i < levelPiecesLength; i++)
        {
            // Drawn even when a pinned piece or the boss fills this slot; the value is then
            // unused. Unity's integer Random.Range excludes the max, so every entry can be chosen.
            int index = Random.Range(0, levelPieces.Count);
            
            var predefineLevel = predefinedLevelPieces.Find(y => y.index == i);
            LevelPiece piece;
            if (i < levelPiecesLength - 1)
            {
                piece = Instantiate(predefineLevel != null ? predefineLevel.levelPiece.gameObject : levelPieces[index].gameObject).GetComponent<LevelPiece>();
            }
            else
            {
                piece = Instantiate(_currentLevel.bossLevel.gameObject).GetComponent<LevelPiece>();
            }
            
            _levelPieces.Add(piece);
            piece.transform.parent = levelContainer;
            // Each piece sits 0.1 further in z than the previous one, giving later pieces a
            // distinct depth.
            piece.transform.localPosition = new Vector3(lastPosition.x, lastPosition.y, i * 0.1f);
            
            lastPosition = lastPosition + new Vector2(piece.size.x,0);
            if (maxY < piece.size.y)
            {
                maxY = piece.size.y;
            }
            
            AddSpawners(piece, i);

            // Special levels pass true, so only the first piece can receive a checkpoint.
            if (disableCheckpoints)
            {
                if (i == 0)
                {
                    AddCheckpoints(piece, levelPiecesLength, i);
                }
            }
            else
            {
                AddCheckpoints(piece, levelPiecesLength, i);
            }

            UpdateTerrain(piece);
        }
    }

    /// <summary>
    /// Decides whether this piece gets a checkpoint. For level id 0, every piece with a Spawner
    /// gets one. Otherwise the piece count is split into thirds by integer division, and only
    /// pieces at those starts get one, never the last piece. With 10 pieces the checks are 0, 10/3
    /// = 3 and 20/3 = 6.
    /// </summary>
    private void AddCheckpoints(LevelPiece levelPiece, int levelPiecesLength, int index)
    {
        Spawner spawner = AddSpawningPaths(levelPiece);

        if ((_currentLevel.id == 0 && _currentLevel.id != 1) )
        {
            if (spawner != null)
            {
                AddCheckpoint(levelPiece, spawner);
            }
        }
        else
        {
            int p = 3;
            for (int i = 0; i < p; i++)
            {
                if (index == (i * levelPiecesLength) / p && index != levelPiecesLength - 1)
                {
                    if (spawner != null)
                    {
                        AddCheckpoint(levelPiece, spawner);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the piece's Spawner to _spawners. Because &amp;&amp; binds tighter than ||, this
    /// happens for every piece in a special level. In a normal level it happens only for pieces
    /// after the first, and only when the level id is neither 0 nor 1.
    /// </summary>
    private void AddSpawners(LevelPiece levelPiece, int index)
    {
        Spawner spawner = AddSpawningPaths(levelPiece);
            
        if (spawner != null)
        {
            if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel || index != 0 && _currentLevel.id != 0 && _currentLevel.id != 1)
            {
                _spawners.Add(spawner);
            }
        }
    }

    /// <summary>
    /// Restyles a freshly placed piece only when the level defines a terrain material. It collects
    /// path terrains and Item-tagged sprites from the piece's hierarchy. Each terrain gets the
    /// material and pixel density and is rebuilt. Each item gets a random sprite from the level's
    /// list.
    /// </summary>
    private void UpdateTerrain(LevelPiece levelPiece)
    {
        if (_currentLevel.terrain != null)
        {
            List<Ferr2DT_PathTerrain> list = new List<Ferr2DT_PathTerrain>();
            List<SpriteRenderer> items = new List<SpriteRenderer>();
        
            GetAllPathTerrains(levelPiece.transform, ref list, ref items);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetMaterial(_currentLevel.terrain);
                list[i].pixelsPerUnit = _currentLevel.pixelsPerUnit;
                list[i].Build();
            }
            
            items.ForEach(y => {
                if (_currentLevel.sprites.Count > 0)
                {
                    // Keeps the bottom edge fixed when the sprite changes height, for a sprite
                    // centered on its transform. A 2-unit sprite at y = 5 replaced by a 1-unit one
                    // moves to y = 4.5, so the bottom stays at 4.
                    float oldHeight = y.bounds.size.y;
                    y.sprite = _currentLevel.sprites[Random.Range(0, _currentLevel.sprites.Count)];
                    y.transform.position = new Vector3(
                        y.transform.position.x,
                        y.transform.position.y - (oldHeight - y.bounds.size.y) / 2,
                        y.transform.position.z + Random.Range(0f, 0.5f)
                    );
                }
            });
        }
    }

    /// <summary>
    /// Leaves the scene's background sprites unchanged when the level has no background image.
    /// </summary>
    private void UpdateBackgroundImages()
    {
        backgroundImages.ForEach(y =>
        {
            if (_currentLevel.backgroudImage != null)
            {
                y.sprite = _currentLevel.backgroudImage;
            }
        });
    }
    
    /// <summary>
    /// Frames the level from the origin: the width is the total piece width and the height is the
    /// tallest piece plus 20%. Width 50 and maxY 10 give a center of (25, 6) and a size of (50,
    /// 12).
    /// </summary>
    private void UpdateLevelBounds(Vector2 lastPosition, float maxY)
    {
        maxY *= 1.2f;
        GamePlayLevelManager.Instance.LevelBounds = new Bounds(
            new Vector3(lastPosition.x/2,maxY/2 ,0f), 
            new Vector3(lastPosition.x,maxY ,0));
    }

    /// <summary>
    /// Tiles whole copies of the parallax item along the level. The copy count is the level width
    /// divided by one item's width, truncated: a width of 50 with 15-unit items gives 3 copies
    /// covering 45 units.
    /// </summary>
    private void GenerateParallax(Vector2 lastPosition)
    {
        if (_currentLevel.parallaxItem != null)
        {
            Vector2 lastPositionParallax = new Vector2(0, 0);
            int index = (int) (lastPosition.x / _currentLevel.parallaxItem.GetComponent<LevelPiece>().size.x);
            for (int i = 0; i < index; i++)
            {
                var piece = Instantiate(_currentLevel.parallaxItem.gameObject).GetComponent<LevelPiece>();
                piece.transform.parent = parallaxContainer;
                piece.transform.localPosition = lastPositionParallax;
                lastPositionParallax = lastPositionParallax + new Vector2(piece.size.x,0);
                _parallaxPieces.Add(piece);
            }
        }
    }

    /// <summary>
    /// Spawns cats first, then coins. SpawnCats removes spawners that disable cats from _spawners,
    /// so coins are never placed on those spawners either. Some spawned coins are then swapped for
    /// special powers and ammo.
    /// </summary>
    private void AddItemsOnLevel()
    {
        float totalDamage = GetTotalDamageAmmo();
        SpawnCats(totalDamage, InstantiateCat, MinCatDistBetween, elevationFromGround);
        List<GameObject> items = SpawnItems(GetNumberOfCoins(), InstntiateCoinSpecialPowerOrAmmo, MinCoinsDistBetween, elevationFromGround);
        
        // With no spawner there are no coins to replace.
        if (items == null)
            return;

        SpawnSpecialPowers(items);
        SpawnAmmo(items);
    }

    /// <summary>
    /// Waits 1.5 seconds, then limits the player to a single life. Only GenerateSpecialLevel starts
    /// this.
    /// </summary>
    private IEnumerator SetPlayerHealthTo1()
    {
        yield return new WaitForSeconds(1.5f);
        GameManager.Instance.Player.BehaviorParameters.MaxLives = 1;
    }

    /// <summary>
    /// Builds a special level the same way as a normal one, but skips tester overrides and coin,
    /// power and ammo spawning. It restricts checkpoints to the first piece, and it spawns cats
    /// only when hasCats is set.
    /// </summary>
    private void GenerateSpecialLevel(SpecialLevel specialLevel)
    {
        // Without a matching special level, Awake has already sent play back to the level selector.
        if (specialLevel == null)
            return;

        _currentLevel = new Level(specialLevel);
        StartCoroutine(SetPlayerHealthTo1());
                
        float maxY = Single.MinValue;
        Vector2 lastPosition = new Vector2(0, 0);
        
        GeneratePieces(ref maxY, ref lastPosition, _currentLevel.levelPiecesLength, _currentLevel.pieces, _currentLevel.predefineLevels, true);
        
        UpdateBackgroundImages();
        UpdateLevelBounds(lastPosition, maxY);

        GenerateParallax(lastPosition);

        if (specialLevel.hasCats)
        {
            SpawnCats(GetTotalDamageAmmo(), InstantiateCat, MinCatDistBetween, elevationFromGround);
        }
    }

    /// <summary>
    /// Puts a checkpoint on the spawner's longest path, halfway along the middle segment and raised
    /// one unit. For a 5-point path, pathIndex is 2, so it lands between points 1 and 2. Paths of
    /// zero length never win, because lenMax starts at 0. It returns true only when a checkpoint
    /// was created.
    /// </summary>
    private bool AddCheckpoint(LevelPiece levelPiece, Spawner spawner)
    {
        float lenMax = 0;
        int index = -1;
        for (int i = 0; i < spawner.spawningPaths.Count; i++)
        {
            float len = spawner.spawningPaths[i].PathLength;
            if (lenMax < len)
            {
                lenMax = len;
                index = i;
            }
        }

        if (index != -1)
        {
            var sp = spawner.spawningPaths[index];
            if (sp.path.Count > 1)
            {
                int pathIndex = sp.path.Count / 2;
                Instantiate(checkpointPrefab.gameObject,
                    GetInstatiatePosition(sp, spawner.transform, pathIndex - 1, pathIndex, 0.5f, 1) +
                    new Vector3(0, 0, itemLocalDepth - 1),
                    Quaternion.identity, spawner.transform);
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Turns a point between two path vertices into a world position. It starts at the parent
    /// position plus the first vertex and moves the given fraction toward the second vertex. It
    /// then offsets along the segment's normal, computed by crossing the direction with -z: a
    /// segment pointing along +x is raised along +y. The path points are added to the parent
    /// position with no rotation or scale.
    /// </summary>
    private Vector3 GetInstatiatePosition(Spawner.SpawningPath sp, Transform parent, int v1, int v2, float ratio, float elevation)
    {
        Vector3 localStartPoint = sp.path[v1];
        Vector3 localEndPoint = sp.path[v2];
        
        Vector3 localSpacePosition = (localEndPoint - localStartPoint).normalized;
        var elevationVector = Vector3.Cross(localSpacePosition, new Vector3(0,0,-1)).normalized * elevation;
        var distanceBetweenPoints = Vector3.Distance(localStartPoint, localEndPoint);
        
        Vector3 newPosition = parent.position + localStartPoint + localSpacePosition * distanceBetweenPoints * ratio + elevationVector;
        return newPosition;
    }

    /// <summary>
    /// Replaces randomly chosen spawned coins with special powers, keeping each coin's position and
    /// parent. An index can be drawn more than once, in which case an earlier replacement is itself
    /// replaced. The count uses the exclusive-max Random.Range over specialPowersSpawningRange.
    /// </summary>
    private void SpawnSpecialPowers(List<GameObject> items)
    {
        int noOfSpecialPowersToSpawn =
            Random.Range(_currentLevel.specialPowersSpawningRange.min, _currentLevel.specialPowersSpawningRange.max);
        
        for (int i = 0; i < noOfSpecialPowersToSpawn; i++)
        {
            int index = Random.Range(0, items.Count);
            var coinGo = SpecialPowersManager.Instance.SpawnSpecialPower();
            coinGo.transform.position = items[index].transform.position;
            coinGo.transform.parent = items[index].transform.parent;;
            
            Destroy(items[index]);
            items[index] = coinGo;
        }
    }

    /// <summary>
    /// Replaces random coins with ammo pickups that share the damage budget. A budget of 1000 over
    /// 4 pickups gives 250 each, and each pickup is requested with 250 * 1.3 = 325.
    /// </summary>
    private void SpawnAmmo(List<GameObject> items)
    {
        int noOfItems = Random.Range(_currentLevel.ammoSpwaningRange.min, _currentLevel.ammoSpwaningRange.max);
        float damagePerItem = GetTotalDamageAmmo() / noOfItems;
        for (int i = 0; i < noOfItems; i++)
        {
            int index = Random.Range(0, items.Count);

            
            var coinGo = SpecialPowersManager.Instance.SpawnAmmo(damagePerItem * 1.3f, _currentLevel.maxGun);
            coinGo.transform.position = items[index].transform.position;
            coinGo.transform.parent = items[index].transform.parent;;
            
            Destroy(items[index]);
            items[index] = coinGo;
        }
    }
    
    /// <summary>
    /// Scales the cat damage budget by gatozRatio: a budget of 2000 with the default 0.1 gives 200.
    /// </summary>
    public float GetGatozHealth()
    {
        return GetTotalDamageAmmo() * gatozRatio;
    }

    /// <summary>
    /// Maps level id to an interpolation factor across the level list. With 11 levels, id 6 gives
    /// 5/10 = 0.5. Callers pass it to Mathf.Lerp, which clamps the factor to 0 to 1.
    /// </summary>
    public float LevelRatio()
    {
        return ( _currentLevel.id- 1) / (float)(levels.Count -1);
    }
    
    /// <summary>
    /// Uses the level-design data's coin range when present, otherwise interpolates by level ratio.
    /// A ratio of 0.5 with the defaults gives (int)Lerp(20, 500, 0.5) = 260.
    /// </summary>
    private int GetNumberOfCoins()
    {
        if (PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData != null)
        {
            LevelDesignData data = PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData;
            return Random.Range(data.minCoinsPerLevel,data.maxCoinsPerLevel);
        }
        
        return (int) Mathf.Lerp(coinsFirstLevel, coinsLastLevel, LevelRatio());
    }

    /// <summary>
    /// Returns the total cat health to spawn. Loaded level-design data takes priority. Otherwise,
    /// positive designer values first overwrite the serialized endpoint fields, and the budget is
    /// interpolated between them using Ease.GetValue on the level ratio.
    /// </summary>
    public float GetTotalDamageAmmo()
    {
        if (PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData != null)
        {
            return PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData.catsCumulatedHealth;
        }
        
        if (PersistentSingleton<DataManager>.Instance.DataLevelDesigner.firstLevelCumulatedHealth > 0)
        {
            totalAmmoDamageForFirstLevel = PersistentSingleton<DataManager>.Instance.DataLevelDesigner.firstLevelCumulatedHealth;
        }

        if (PersistentSingleton<DataManager>.Instance.DataLevelDesigner.lastLevelCumulatedHealth > 0)
        {
            totalAmmoDamageForLastLevel = PersistentSingleton<DataManager>.Instance.DataLevelDesigner.lastLevelCumulatedHealth;
        }

        Debug.Log("Total Cumulative Damage:"+Mathf.Lerp (totalAmmoDamageForFirstLevel, totalAmmoDamageForLastLevel, Ease.GetValue(Ease.EaseType.SineEaseIn,LevelRatio(),
            0, 1, 1)));
        
        return Mathf.Lerp
            (totalAmmoDamageForFirstLevel, totalAmmoDamageForLastLevel, Ease.GetValue(Ease.EaseType.QuadEaseIn,LevelRatio(),
                0, 1, 1));
    }

    private int GetNumberOfCats()
    {
        return (int) Mathf.Lerp(catsForFirstLevel, catsForLastLevel, LevelRatio());
    }

    private float MinCoinsDistBetween()
    {
        return minItemSpawningDist;
    }
    
    private float MinCatDistBetween()
    {
        return Random.Range(minItemSpawningDist, 5 * minItemSpawningDist);
    }
    private Spawner AddSpawningPaths(LevelPiece levelPiece)
    {
        Spawner spawner = levelPiece.GetComponent<Spawner>();
        return spawner;
    }

    /// <summary>
    /// Picks one prefab by weight and instantiates it. The source list is, in order of preference:
    /// the argument, the level's override list, then the global list. Each weight is interpolated
    /// by the same id ratio as LevelRatio. The roll is compared with running totals that start from
    /// the second entry. The first entry is used when no total reaches the roll.
    /// </summary>
    private GameObject InstantiateCat(List<PrefabProbability> prefabProdParam = null)
    {
        List<PrefabProbability> source;
        if (prefabProdParam != null)
        {
            source = prefabProdParam;
        }
        else if (_currentLevel.catPrefabsOverrride.Count > 0)
        {
            source = _currentLevel.catPrefabsOverrride;
        }
        else
        {
            source = catPrefabs;
        }
        
        float ratio = (_currentLevel.id - 1) / (float)(levels.Count - 1);
        
        List<float> probs = new List<float>();
        
        float sumProbs = 0f;
        for (int i = 0; i < source.Count; i++)
        {
            float prob = Mathf.Lerp(source[i].probabilityForFirstLevel, source[i].probabilityForLastLevel, ratio);
            probs.Add(prob);
            sumProbs += prob;
        }
        
        float randomProb = Random.Range(0f, sumProbs);
        int index = 0;
        
        float currentProb = 0;
        for (int i = 1; i < probs.Count; i++)
        {
            currentProb += probs[i];
            if (currentProb >= randomProb)
            {
                index = i;
                break;
            }
        }
        
        GameObject prefab = source[index].prefab;
        GameObject enemy = Instantiate(prefab);
        return enemy;
    }

    /// <summary>
    /// Instantiates a random coin prefab and ignores its argument; the parameter only matches the
    /// delegate shape SpawnItems expects.
    /// </summary>
    private GameObject InstntiateCoinSpecialPowerOrAmmo(List<PrefabProbability> prefabProParam = null)
    {
        GameObject prefab = coinsPrefabs[Random.Range(0,coinsPrefabs.Count)];
        GameObject item = Instantiate(prefab);
        return item;
    }

    /// <summary>
    /// Spawns cats until their combined health uses up the damage budget. A cat without a Health
    /// component counts as 10. A budget of 100 with 30-health cats spawns four: 100, 70, 40, 10,
    /// then -20. Paths with fewer than two points are dropped first, because placement needs a
    /// segment. Spawners with no paths, or with disableCats set, are removed from _spawners for
    /// good.
    /// </summary>
    private void SpawnCats(float damage, Func<List<PrefabProbability>,GameObject> instantiateFunc, Func<float> minDistBetweenSpawns, float elevation)
    {
        
        _spawners.ForEach(y => y.spawningPaths.RemoveAll(k => k.path.Count < 2));
        _spawners.RemoveAll(y => y.spawningPaths.Count == 0 || y.disableCats == true);

        if (_spawners.Count == 0)
        {
            return;
        }
        
        List<Spawner.SpawnObjectOnPath> objectsOnPaths = new List<Spawner.SpawnObjectOnPath>();
        
        int noDeaths = 0;

        // The special level with id 0 gets half again as much cat health.
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel && PersistentSingleton<DataManager>.Instance.DataProgress.currentSpecialLevelId == 0)
        {
            damage = damage * 1.5f;
        }
        
        while (damage > 0)
        {
            GameObject item = SpanwItem(instantiateFunc,  objectsOnPaths);
            Health healthComponent = item.GetComponent<Health>();
            if (healthComponent == null)
            {
                noDeaths++;
            }
            damage -= healthComponent != null ? healthComponent.InitialHealth : 10;
        }

        Debug.Log("Cats without health:"+noDeaths);
        DistributeObjectsAlongPath(objectsOnPaths, minDistBetweenSpawns, elevation);
    }

    /// <summary>
    /// Chooses a random spawner, then one of its paths weighted by length raised to 2 *
    /// moreCatOnLongerPlatforms. It instantiates the object under that spawner and appends it to
    /// the per-path group in objectsOnPaths, creating the group on first use.
    /// DistributeObjectsAlongPath later positions each group as a unit.
    /// </summary>
    private GameObject SpanwItem(Func<List<PrefabProbability>,GameObject> instantiateFunc, List<Spawner.SpawnObjectOnPath> objectsOnPaths)
    {
        Spawner spawner = _spawners[Random.Range(0, _spawners.Count)];
        
        List<float> probabilities = new List<float>();
        spawner.spawningPaths.ForEach(y => probabilities.Add(Mathf.Pow(y.PathLength, 2 * _currentLevel.moreCatOnLongerPlatforms)));
        
        Spawner.SpawningPath sp = spawner.spawningPaths[Util.GetRandomIndex(probabilities)];

        GameObject item = instantiateFunc.Invoke(null);
        item.transform.parent = spawner.transform;
        
        Spawner.SpawnObjectOnPath itemOnPath = objectsOnPaths.Find(y => y.spawningPath == sp);
        if (itemOnPath == null)
        {
            itemOnPath = new Spawner.SpawnObjectOnPath();
            itemOnPath.spawningPath = sp;
            objectsOnPaths.Add(itemOnPath);
        }
        
        itemOnPath.objects.Add(item);
        itemOnPath.parent = spawner.transform;

        return item;
    }

    /// <summary>
    /// Spawns a fixed number of objects on the surviving spawners and lays them out. It returns
    /// them in spawn order so callers can replace some. It returns null when no spawner has a
    /// usable path.
    /// </summary>
    private List<GameObject> SpawnItems(int noOfItems, Func<List<PrefabProbability>,GameObject> instantiateFunc, Func<float> minDistBetweenSpawns, float elevation)
    {
        _spawners.ForEach(y => y.spawningPaths.RemoveAll(k => k.path.Count < 2));
        _spawners.RemoveAll(y => y.spawningPaths.Count == 0);

        if (_spawners.Count == 0)
        {
            return null;
        }
        
        List<Spawner.SpawnObjectOnPath> objectsOnPaths = new List<Spawner.SpawnObjectOnPath>();
        List<GameObject> items = new List<GameObject>();

        for (int i = 0; i < noOfItems; i++)
        {
            items.Add(SpanwItem(instantiateFunc, objectsOnPaths));
        }
        
        DistributeObjectsAlongPath(objectsOnPaths, minDistBetweenSpawns, elevation);
        return items;
    }

    /// <summary>
    /// For each path group, the first object goes at a random fraction of a random segment. Each
    /// following object is stepped forward along the path from the previous one by
    /// minDistBetweenSpawns.
    /// </summary>
    private void DistributeObjectsAlongPath(List<Spawner.SpawnObjectOnPath> objectsOnPaths, Func<float> minDistBetweenSpawns, float elevation)
    {
        objectsOnPaths.ForEach
        (
            y => {
                if (y.objects.Count > 0 && y.spawningPath.path.Count > 0)
                {
                    Spawner.SpawningPath innerSp = y.spawningPath;
                    
                    // Starts at 1 so the segment from index-1 to index always exists; the path has
                    // at least two points after pruning.
                    int lastIndex = Random.Range(1, innerSp.path.Count);
                    Vector3 lastStartPoint = innerSp.path[lastIndex - 1];
                    Vector3 lastEndPoint = innerSp.path[lastIndex];

                    Vector3 lastPosition = MoveObjectToSpawnPoint(y.objects[0], y.parent.position, lastStartPoint, lastEndPoint, UnityEngine.Random.Range(0f, 1f), elevation);          
                    for (var i = 1; i < y.objects.Count; i++)
                    {
                        PlaceOnPath(ref lastStartPoint, ref lastEndPoint, ref lastPosition, ref lastIndex, innerSp.path, y.objects[i], 
                            y.parent.position, minDistBetweenSpawns, elevation);
                    }
                }
            }
        );
    }

    /// <summary>
    /// Advances along the path by one spacing from the previous spawn point. When the step
    /// overshoots the current segment, the leftover distance carries into the next segment,
    /// wrapping from the last segment back to the first. For example, one unit before a segment's
    /// end with spacing 3, it subtracts 1 and lands two units into the next segment. The loop
    /// condition also depends on Safe.ExitWhileAfter(1000). All ref values are updated so the next
    /// call continues from here.
    /// </summary>
    private void PlaceOnPath(ref Vector3 lastStartPoint, ref Vector3 lastEndPoint, ref Vector3 lastSpawnPoinOnPath, ref int lastIndex, List<Vector3> path, 
        GameObject go, Vector3 parentPos, Func<float> minDistBetweenSpawns, float elevation)
    {
        Vector3 localSpacePosition = lastEndPoint - lastSpawnPoinOnPath;
        float distBetweenPoints = minDistBetweenSpawns();
        
        Vector3 localSpawnPoint = lastSpawnPoinOnPath + localSpacePosition.normalized * distBetweenPoints;
        
        
        while (Vector3.Distance(lastSpawnPoinOnPath, lastEndPoint) < Vector3.Distance(lastSpawnPoinOnPath, localSpawnPoint) && Safe.ExitWhileAfter(1000))
        {
            distBetweenPoints -= Vector3.Distance(lastSpawnPoinOnPath, lastEndPoint);
            
            lastIndex = lastIndex + 1;
            if (lastIndex > path.Count - 1)
            {
                lastIndex = 1;
                lastStartPoint = path[0];
                lastEndPoint = path[lastIndex];
            }
            else
            {
                lastStartPoint = lastEndPoint;
                lastEndPoint = path[lastIndex];
            }

            localSpacePosition = lastEndPoint - lastStartPoint;
            localSpawnPoint = lastStartPoint + localSpacePosition.normalized * distBetweenPoints;
            // Resets the reference point to the new segment's start so the next distance check
            // measures from there.
            lastSpawnPoinOnPath = lastStartPoint;
        }
        
        //Place Object
        lastSpawnPoinOnPath = MoveObjectToSpawnPoint(go, parentPos, localSpawnPoint, lastEndPoint, 0f, elevation);
    }
    
    /// <summary>
    /// Sets the object's world position to the interpolated point plus an offset along the segment
    /// normal. z is forced to the parent's z plus itemLocalDepth. The returned point omits the
    /// elevation and stays in path space, so walking continues on the path itself.
    /// </summary>
    private Vector3 MoveObjectToSpawnPoint(GameObject go, Vector3 parentPos, Vector3 localStartPoint, Vector3 localEndPoint, float localDistBetweenPoints, float elevation)
    {
        Vector3 localSpacePosition = localEndPoint - localStartPoint;
        var elevationVector = Vector3.Cross(localSpacePosition, new Vector3(0,0,-1)).normalized * elevation;
        Vector3 newPosition = parentPos + localStartPoint + localSpacePosition * localDistBetweenPoints
                                        + elevationVector;
        newPosition.z = parentPos.z + itemLocalDepth;
        go.transform.position = newPosition;
        return localStartPoint + localSpacePosition * localDistBetweenPoints;
    }

    private List<CoinSpawner> ReplaceCoins(LevelPiece levelPiece)
    {
        List<CoinSpawner> list = new List<CoinSpawner>();
        CoinSpawner[] init = levelPiece.transform.GetComponentsInChildren<CoinSpawner>();
        Coin[] coinsToTransform = levelPiece.transform.GetComponentsInChildren<Coin>();
        list.AddRange(init);

        for (int i = 0; i < coinsToTransform.Length; i++)
        {
            GameObject go = Instantiate(coinsSpawnerPrefab.gameObject, transform);
            list.Add(go.GetComponent<CoinSpawner>());
                
            go.transform.position = coinsToTransform[i].transform.position;
            go.transform.parent = coinsToTransform[i].transform.parent;
            Destroy(coinsToTransform[i].gameObject);
        }
        
        return list;
    }

    private void GetAllPathTerrains(Transform parent, ref List<Ferr2DT_PathTerrain> list, ref List<SpriteRenderer> items)
    {
        Ferr2DT_PathTerrain comp = parent.GetComponent<Ferr2DT_PathTerrain>();
        if (comp != null)
        {
            list.Add(comp);
        }

        if (parent.tag == "Item")
        {
            var spriteRenderer = parent.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                items.Add(spriteRenderer);
            }
        }

        for (int i = 0; i < parent.childCount; i++)
        {
            GetAllPathTerrains(parent.GetChild(i), ref list, ref items);
        }
    }

    /// <summary>
    /// Culls pieces and parallax tiles by camera view. An object stays active while any part of it
    /// lies within the viewport widened by 20% of its width on each side: a 20-unit-wide view adds
    /// 4 units per side. Before a level piece is turned off, cats outside it and its neighbors are
    /// moved to the adjacent pieces, so active cats are not hidden along with the piece.
    /// </summary>
    public void Update()
    {
        Vector3 screenSpaceLeft = _camera.ViewportToWorldPoint(new Vector3(0,0,0));
        Vector3 screenSpaceRight = _camera.ViewportToWorldPoint(new Vector3(1,0,0));
        float screenWidth = screenSpaceRight.x -  screenSpaceLeft.x;
        float screenReservedSpace = screenWidth * 0.2f;
        for (int i = 0; i < _levelPieces.Count; i++)
        {
            LevelPiece levelPiece = _levelPieces[i];
            if (levelPiece.transform.position.x < screenSpaceRight.x + screenReservedSpace && 
                screenSpaceLeft.x -screenReservedSpace < levelPiece.transform.position.x + levelPiece.size.x)
            {
                //Activate
                if (levelPiece.gameObject.activeSelf == false)
                {
                    levelPiece.gameObject.SetActive(true);
                }
            }
            else
            {
                if (levelPiece.gameObject.activeSelf)
                {
                    CheckOutside(i);
                    
                    if (i > 0)
                    {
                        CheckOutside(i - 1);
                    }
                    if (i < _levelPieces.Count - 1)
                    {
                        CheckOutside(i + 1);
                    }
                    
                    levelPiece.gameObject.SetActive(false);
                }
            }
        }
        
        for (int i = 0; i < _parallaxPieces.Count; i++)
        {
            LevelPiece levelPiece = _parallaxPieces[i];
            if (levelPiece.transform.position.x < screenSpaceRight.x + screenReservedSpace && 
                screenSpaceLeft.x -screenReservedSpace < levelPiece.transform.position.x + levelPiece.size.x)
            {
                //Activate
                if (levelPiece.gameObject.activeSelf == false)
                {
                    levelPiece.gameObject.SetActive(true);
                }
            }
            else
            {
                if (levelPiece.gameObject.activeSelf)
                {
                    levelPiece.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Moves cats that have left piece i into the neighboring piece on that side. At the first or
    /// last piece, there is no neighbor, so the cats are re-parented to the same piece.
    /// </summary>
    public void CheckOutside(int i)
    {
        var listOnLeft = _levelPieces[i].CatsOutsideOnLeft();
        var listOnRight = _levelPieces[i].CatsOutsideOnRight();
        
        if (i > 0)
        {
            _levelPieces[i-1].ParentThis(listOnLeft);
        }
        else
        {
            _levelPieces[i].ParentThis(listOnLeft);
        }

        if (i < _levelPieces.Count - 1)
        {
            _levelPieces[i+1].ParentThis(listOnRight);
        }
        else
        {
            _levelPieces[i].ParentThis(listOnRight);
        }
    }
}
