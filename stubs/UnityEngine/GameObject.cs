// Stand-in for the game engine (UnityEngine): GameObject and Component (components, activation, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal const int Scene = 0, Prefab = 1, Bare = 2;
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, scene, dontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Scene) { }
        public GameObject(string name, params Type[] components) : this(name, Scene) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, int mode) {
            objName = name;
            scene = mode == Scene;
            if (mode == Bare) return;
            transform = new Transform { go = this };
            comps.Add(transform);
            if (scene) Engine.objects.Add(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag and compared as plain text in this stub. Unity reports
        /// an error when a tag that is not defined is set or compared.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (scene && was != activeInHierarchy) Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) return type == typeof(RectTransform) ? ToRect() : transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (scene) {
                if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
                Engine.Refresh(c);
            }
            return c;
        }

        // Adding a UI component turns the plain Transform into a RectTransform, as in the engine.
        RectTransform ToRect() {
            if (transform is RectTransform r) return r;
            var old = transform;
            r = new RectTransform { go = this, lp = old.lp, lr = old.lr, ls = old.ls, parentT = old.parentT };
            r.children.AddRange(old.children);
            foreach (var c in r.children) c.parentT = r;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = r;
            comps[comps.IndexOf(old)] = r;
            transform = r;
            old.destroyed = true;
            return r;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { var r = new List<T>(); foreach (var c in comps) if (c is T t && !c.destroyed) r.Add(t); return r.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var r = new List<T>(); Collect(this, includeInactive, r); return r.ToArray(); }
        static void Collect<T>(GameObject g, bool inactive, List<T> r) {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.comps) if (c is T t && !c.destroyed) r.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.go, inactive, r);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) { var a = GetComponentsInParent<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) {
            var r = new List<T>();
            for (var t = transform; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) foreach (var c in t.go.comps) if (c is T x && !c.destroyed) r.Add(x);
            return r.ToArray();
        }

        public static GameObject Find(string name) {
            // Only the object's own name is matched here, unlike Unity, which also accepts a
            // hierarchy path such as "Parent/Child".
            foreach (var g in Engine.objects) if (!g.destroyed && g.objName == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object {
        internal GameObject go;
        internal bool live, awakened;
        internal virtual bool On => true;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
    }
}
