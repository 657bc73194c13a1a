// Test host: each test gets a fresh engine world, its own data folder and fresh service stand-ins,
// and builds the objects its job needs as a scene would.
using System;
using System.IO;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
    protected readonly string dataDir = Directory.CreateTempSubdirectory("game-test-").FullName;

    protected GameTest() {
        Engine.Reset();
        Engine.ThrowOnError = true;
        Engine.Version = "1.0.0";
        Engine.PersistentDataPath = dataDir;
        UnityEngine.Random.InitState(7);
        UM_Store.Reset(); AdNetwork.Reset(); SignInService.Reset(); UM_GameServiceManager.Reset();
        GameAnalyticsSDK.GameAnalytics.Reset();
        EnemiesRegister.enemies.Clear(); EnemiesRegister.gatoz = null; Coin.allCoins.Clear();
    }

    public virtual void Dispose() {
        Engine.Reset();
        Directory.Delete(dataDir, true);
    }

    /// <summary>The persistent DataManager with the shipped inspector data, as the first scene made it.</summary>
    protected static DataManager NewDataManager(Action<DataManager> inspector = null) {
        var go = new GameObject("DataManager");
        go.SetActive(false);
        var dm = go.AddComponent<DataManager>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "DataManager.json")), dm);
        if (inspector != null) inspector(dm);
        go.SetActive(true);
        return dm;
    }

    /// <summary>A scene object with component T (inactive ones get Awake when activated).</summary>
    protected static T Make<T>(string name = null, Transform parent = null, bool active = true) where T : Component {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>A panel with its canvas, given its inspector values before it wakes.</summary>
    protected static T Panel<T>(Action<T> inspector = null, bool canvasActive = true) where T : Panel {
        var p = Make<T>(active: false);
        p.canvas = Make<CanvasGroup>("canvas", p.transform, canvasActive);
        if (inspector != null) inspector(p);
        p.gameObject.SetActive(true);
        return p;
    }

    /// <summary>A gameplay controller layout (its canvas and both hands) under parent.</summary>
    protected static PanelGameplay.Controller Pad(Transform parent = null) => new PanelGameplay.Controller {
        canvas = Make<CanvasGroup>("pad", parent), leftHanded = Make<CanvasGroup>("left", parent).transform, rightHanded = Make<CanvasGroup>("right", parent).transform
    };

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static DataProgress Saved(DataManager dm) => ExportManager.ImportPersistent<DataProgress>(dm.dataProgressFilename);

    protected static Sprite BlankSprite(int w = 100, int h = 100) => Sprite.Create(null, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
    protected static AudioClip BlankClip(string name = "clip") => AudioClip.Create(name, 4410, 1, 44100, false);
}
