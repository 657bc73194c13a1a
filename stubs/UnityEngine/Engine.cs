// Stand-in for the game engine (UnityEngine): the host API (frames, reset, settings) and the message machinery behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    internal enum Msg { Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter2D, OnTriggerExit2D, OnApplicationFocus, OnApplicationPause }

    public static class Engine {
        public static bool ThrowOnError;
        public static string Version = "1.0";
        public static string Identifier = "com.example.game";
        public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
        public static readonly List<string> Logs = new List<string>();
        public static int Frame => Time.frameCount;

        internal static readonly List<GameObject> objects = new List<GameObject>(), prefabs = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly Dictionary<int, string> layers = new Dictionary<int, string>();
        internal static bool inStep;
        internal static string pendingScene;
        static bool resetting;
        static Exception reported;

        static Engine() { DefaultLayers(); }
        static void DefaultLayers() {
            layers.Clear();
            // Only layer 0 and layers 8 to 11 get names here. Unity's other built-in layers
            // (TransparentFX, Ignore Raycast, Water, UI) stay unnamed, so NameToLayer("UI") gives
            // -1 here instead of 5 unless SetLayerName adds it.
            layers[0] = "Default"; layers[8] = "Player"; layers[9] = "Enemies"; layers[10] = "Platforms"; layers[11] = "Projectiles";
        }

        public static void SetLayerName(int layer, string name) => layers[layer] = name;
        public static void PressKey(KeyCode key) => pressed.Add(key);

        // A prefab: an asset GameObject outside the scene; it never gets messages, its copies are ordinary scene objects.
        public static GameObject CreatePrefab(string name) { var g = new GameObject(name, GameObject.Prefab); prefabs.Add(g); return g; }

        public static void SendApplicationFocus(bool focus) => SendAll(Msg.OnApplicationFocus, focus);
        public static void SendApplicationPause(bool pause) => SendAll(Msg.OnApplicationPause, pause);
        static void SendAll(Msg m, object arg) { foreach (var b in behaviours.ToArray()) if (b.live && !b.destroyed) Send(b, m, arg); }

        public static void Run(int frames, float deltaTime = 1f / 60f) { for (int i = 0; i < frames; i++) Step(deltaTime); }
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f) => Run((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);

        public static void Step(float deltaTime = 1f / 60f) {
            inStep = true;
            try {
                Time.Advance(deltaTime);
                up.Clear(); up.UnionWith(down); down.Clear(); down.UnionWith(pressed); pressed.Clear();
                var starts = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in starts) if (b.live && !b.started && !b.destroyed) { b.started = true; Send(b, Msg.Start); }
                // FixedUpdate and the physics step run once per Step while the time scale is
                // positive, whatever deltaTime is. Unity instead runs them zero or more times per
                // frame to keep pace with its fixed timestep.
                if (Time.timeScale > 0) { Pass(Msg.FixedUpdate); Physics2D.Step(); }
                Pass(Msg.Update);
                Scheduler.Pass(false);
                Pass(Msg.LateUpdate);
                Scheduler.Pass(true);
                for (int i = 0; i < pendingDestroy.Count; i++)
                    if (pendingDestroy[i].at <= Time.t + 1e-5) { var o = pendingDestroy[i].obj; pendingDestroy.RemoveAt(i--); DestroyNow(o); }
                behaviours.RemoveAll(b => b.destroyed || !b.go.scene);
                coroutines.RemoveAll(c => c.done);
            } finally { inStep = false; }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; SceneManager.Apply(s); }
        }

        static void Pass(Msg m) {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++) { var b = behaviours[i]; if (b.live && b.started && !b.destroyed) Send(b, m); }
        }

        public static void Reset() {
            resetting = true;
            try {
                for (int k = 0; k < 5 && objects.Count > 0; k++)
                    foreach (var g in objects.ToArray()) if (g.transform.parentT == null) DestroyNow(g);
            } finally { resetting = false; }
            foreach (var g in objects) g.destroyed = true;
            foreach (var g in prefabs) Mark(g);
            objects.Clear(); prefabs.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            pressed.Clear(); down.Clear(); up.Clear(); Logs.Clear();
            pendingScene = null; inStep = false; reported = null;
            Physics2D.contacts.Clear();
            Time.Reset(); Random.Reset(); SceneManager.Reset(); DefaultLayers();
        }
        static void Mark(GameObject g) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; foreach (var ch in g.transform.children) Mark(ch.go); }

        internal static void Write(string level, object message) {
            var s = message == null ? "Null" : message.ToString();
            Logs.Add(s);
            Console.WriteLine(level + s);
        }

        internal static void Report(Exception e) {
            if (e != reported) { reported = e; Write("Error: ", e.ToString()); }
            if (ThrowOnError && !resetting) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
        }

        // Messages: found by name on the class or its bases (any access), the most-derived one, looked up once per type.
        static readonly Dictionary<Type, MethodInfo[]> handlerCache = new Dictionary<Type, MethodInfo[]>();
        static readonly string[] names = Enum.GetNames(typeof(Msg));
        static MethodInfo[] Handlers(Object o) {
            if (o.handlers != null) return o.handlers;
            var type = o.GetType();
            if (handlerCache.TryGetValue(type, out var h)) return o.handlers = h;
            h = new MethodInfo[names.Length];
            for (int i = 0; i < h.Length; i++)
                for (var t = type; h[i] == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (mi.Name == names[i] && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= (i >= (int)Msg.OnTriggerEnter2D ? 1 : 0)) { h[i] = mi; break; }
            return o.handlers = handlerCache[type] = h;
        }

        internal static void Send(Object o, Msg m, object arg = null) {
            var mi = Handlers(o)[(int)m];
            if (mi == null) return;
            object r;
            try { r = mi.Invoke(o, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 0 ? null : new[] { arg }, null); }
            catch (Exception e) { Report(e); return; }
            if (r is IEnumerator e2 && o is MonoBehaviour mb) mb.StartCoroutine(e2);
        }

        // Brings a component in line with its object's state: Awake on first activation, OnEnable/OnDisable on changes.
        internal static void Refresh(Component c) {
            var g = c.go;
            if (c.destroyed || !g.scene) return;
            if (!c.awakened && g.activeInHierarchy) { c.awakened = true; Send(c, Msg.Awake); }
            bool act = g.activeInHierarchy && !c.destroyed, want = act && c.On;
            if (want && !c.live) {
                c.live = true;
                Send(c, Msg.OnEnable);
                if (c is MonoBehaviour mb && !mb.started) pendingStart.Add(mb);
            } else if (!want && c.live) { c.live = false; Send(c, Msg.OnDisable); }
            if (!act && c is MonoBehaviour m2) Scheduler.StopAll(m2);
        }

        internal static void RefreshTree(GameObject g) {
            foreach (var c in g.comps.ToArray()) Refresh(c);
            foreach (var ch in g.transform.children.ToArray()) RefreshTree(ch.go);
        }

        // Moves a hierarchy in or out of the scene (instantiated copies; objects parented under a prefab).
        internal static void SetScene(GameObject g, bool scene) {
            if (g.scene != scene) {
                g.scene = scene;
                if (scene) { objects.Add(g); foreach (var c in g.comps) if (c is MonoBehaviour mb) behaviours.Add(mb); }
                else { objects.Remove(g); foreach (var c in g.comps) { c.live = false; if (c is MonoBehaviour mb) Scheduler.StopAll(mb); } }
            }
            foreach (var ch in g.transform.children) SetScene(ch.go, scene);
        }

        internal static void DestroyNow(Object o) {
            if (o is null || o.destroyed) return;
            if (o is GameObject g) {
                Kill(g);
                g.transform.parentT?.children.Remove(g.transform);
            } else if (o is Transform) {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            } else if (o is Component c) {
                Kill(c);
                c.go.comps.Remove(c);
            } else {
                if (o is ScriptableObject) { Send(o, Msg.OnDisable); Send(o, Msg.OnDestroy); }
                o.destroyed = true;
            }
        }

        static void Kill(Component c, bool mark = true) {
            if (c.destroyed) return;
            if (c.live) { c.live = false; Send(c, Msg.OnDisable); }
            if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            if (c.awakened) Send(c, Msg.OnDestroy);
            c.destroyed = mark;
        }

        static void Kill(GameObject g) {
            if (g.destroyed) return;
            foreach (var c in g.comps.ToArray()) if (c.live) { c.live = false; Send(c, Msg.OnDisable); }
            foreach (var c in g.comps.ToArray()) Kill(c, false);
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var ch in g.transform.children.ToArray()) Kill(ch.go);
            g.destroyed = true;
            if (g.scene) objects.Remove(g);
            prefabs.Remove(g);
        }
    }
}
