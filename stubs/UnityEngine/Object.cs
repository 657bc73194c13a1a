// Stand-in for the game engine (UnityEngine): Object (destroyed objects compare equal to null), Instantiate as a deep copy, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        static int ids;
        internal readonly int id = ++ids;
        internal bool destroyed;
        internal MethodInfo[] handlers;
        internal string objName = "";

        public string name {
            get => this is Component c ? c.go.objName : objName;
            set { if (this is Component c) c.go.objName = value; else objName = value; }
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
        public override int GetHashCode() => id;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static Object Instantiate(Object original) => Clone(original, null, true, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, false, default, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Engine.pendingDestroy.Add((obj, Time.t + t)); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// This stub flags the GameObject of any object, root or nested, and leaves it where it is.
        /// Unity applies DontDestroyOnLoad only to root GameObjects or to components on them.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        public static Object FindObjectOfType(Type type) { var all = Find(type, true); return all.Count > 0 ? all[0] : null; }
        public static Object[] FindObjectsOfType(Type type) => Find(type, false).ToArray();
        static List<Object> Find(Type type, bool first) {
            var r = new List<Object>();
            foreach (var go in Engine.objects) {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (var c in go.comps) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
                if (first && r.Count > 0) break;
            }
            return r;
        }

        // Instantiate: copy the hierarchy, re-point references into it, place it, then wake the copy.
        static Object Clone(Object original, Transform parent, bool worldStays, bool place, Vector3 pos, Quaternion rot) {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is not GameObject && original is not Component) {
                var o = (Object)JsonUtility.New(original.GetType());
                map[original] = o;
                CopyFields(original, o, map);
                o.name = original.name + "(Clone)";
                if (o is ScriptableObject) { Engine.Send(o, Msg.Awake); Engine.Send(o, Msg.OnEnable); }
                return o;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var copy = CopyTree(src, map);
            copy.objName = src.objName + "(Clone)";
            foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            var t = copy.transform;
            if (parent == null || worldStays) { t.lp = src.transform.position; t.lr = src.transform.rotation; t.ls = src.transform.lossyScale; }
            if (parent != null) t.SetParentRaw(parent, worldStays);
            if (place) { t.position = pos; t.rotation = rot; }
            Engine.SetScene(copy, parent == null || parent.gameObject.scene);
            if (copy.scene) Engine.RefreshTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map) {
            var g = new GameObject(s.objName, GameObject.Bare) { active = s.active, layer = s.layer, tag = s.tag };
            map[s] = g;
            foreach (var c in s.comps) {
                var c2 = (Component)JsonUtility.New(c.GetType());
                c2.go = g; g.comps.Add(c2); map[c] = c2;
                if (c2 is Transform tr) { g.transform = tr; tr.lp = s.transform.lp; tr.lr = s.transform.lr; tr.ls = s.transform.ls; }
                if (c is Behaviour b) ((Behaviour)c2).en = b.en;
            }
            foreach (var ch in s.transform.children) {
                var gc = CopyTree(ch.gameObject, map);
                gc.transform.parentT = g.transform; g.transform.children.Add(gc.transform);
            }
            return g;
        }

        // Fields a copy takes: the game's serialized fields (JsonUtility's rule) and the engine's own component state.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] plumbing = { typeof(Object), typeof(GameObject), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static FieldInfo[] Fields(Type type) {
            if (fieldCache.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>(JsonUtility.Fields(type));
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                if (t.Assembly == typeof(Object).Assembly && Array.IndexOf(plumbing, t) < 0)
                    list.AddRange(Array.FindAll(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => !typeof(Delegate).IsAssignableFrom(f.FieldType)));
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth = 0) {
            foreach (var f in Fields(s.GetType())) f.SetValue(d, Copy(f.GetValue(s), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth) {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate) return null;
            // Every UnityEvent in a copy starts empty here and loses its persistent listeners.
            // Unity's Instantiate carries the serialized listeners over to the clone.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Array a) {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in l) n.Add(Copy(x, map, depth + 1));
                return n;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly || depth > 10 || !t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var c = t.IsValueType ? memberwise.Invoke(v, null) : JsonUtility.New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
