// Stand-in for the game engine (UnityEngine): JsonUtility with the engine's rules (public and [SerializeField] fields,
// lists/arrays, nested [Serializable] classes, enums as numbers, strings/classes/lists never null, depth limit 10).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine {
    public static class JsonUtility {
        const int MaxDepth = 10;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Engine = typeof(JsonUtility).Assembly, Core = typeof(object).Assembly;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> cache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) {
            if (obj == null) return "";
            var s = new MemoryStream();
            using (var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteFields(w, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(s.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type) {
            using (var d = Parse(json)) {
                if (type.IsAbstract || IsRef(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
                var o = New(type);
                Fill(d.RootElement, o, type, 0);
                return Normalize(o, type, 0);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            using (var d = Parse(json)) Fill(d.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
        }

        static JsonDocument Parse(string json) {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            JsonDocument d;
            try { d = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (d.RootElement.ValueKind == JsonValueKind.Object) return d;
            d.Dispose();
            throw new ArgumentException("JSON must represent an object type.");
        }

        static bool Leaf(Type t) => t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr) || t == typeof(string) || t.IsEnum;
        static bool IsRef(Type t) => typeof(Object).IsAssignableFrom(t);
        static bool Composite(Type t) => t != null && !t.IsAbstract && !t.IsArray && !Leaf(t) && !IsRef(t) && !t.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(t)
            && (t.IsValueType && t.Assembly == Engine || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
        static Type Elem(Type t) => t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static bool Single(Type t) => Leaf(t) || IsRef(t) || Composite(t);
        static bool Deep(Type t) => Composite(t) || Composite(Elem(t));
        internal static object New(Type t) => t.IsValueType || t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // Serialized fields, base classes first; engine base classes (Object, Component, Behaviour...) contribute none.
        internal static FieldInfo[] Fields(Type t) => cache.GetOrAdd(t, type => {
            var list = new List<FieldInfo>();
            bool engineStruct = type.IsValueType && type.Assembly == Engine;
            for (; type != null && (engineStruct || type.Assembly != Engine) && type.Assembly != Core; type = type.BaseType)
                list.InsertRange(0, Array.FindAll(type.GetFields(Declared), f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                    && (engineStruct || f.IsPublic || f.IsDefined(typeof(SerializeField))) && (Single(f.FieldType) || Elem(f.FieldType) is Type e && Single(e))));
            return list.ToArray();
        });

        static void WriteFields(Utf8JsonWriter w, object o, Type t, int d) {
            w.WriteStartObject();
            foreach (var f in Fields(t))
                if (d < MaxDepth || !Deep(f.FieldType)) { w.WritePropertyName(f.Name); Write(w, f.GetValue(o), f.FieldType, d); }
            w.WriteEndObject();
        }

        static void Write(Utf8JsonWriter w, object v, Type t, int d) {
            // Object references are always written as an instanceID of 0 in this stub, where Unity
            // writes the referenced object's actual instance ID.
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (Leaf(t)) w.WriteNumberValue(Convert.ToInt64(v));
            else if (IsRef(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", 0); w.WriteEndObject(); }
            else if (Elem(t) is Type e) {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) Write(w, x, e, d);
                w.WriteEndArray();
            }
            else WriteFields(w, v ?? New(t), t, d + 1);
        }

        static void Fill(JsonElement e, object o, Type t, int d) {
            foreach (var f in Fields(t))
                if ((d < MaxDepth || !Deep(f.FieldType)) && e.TryGetProperty(f.Name, out var p)) f.SetValue(o, Read(p, f.FieldType, f.GetValue(o), d));
        }

        static object Read(JsonElement e, Type t, object cur, int d) {
            var k = e.ValueKind;
            if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? "" : cur;
            if (t == typeof(bool)) return k == JsonValueKind.True || k == JsonValueKind.False ? e.GetBoolean() : cur;
            if (Leaf(t)) {
                if (k != JsonValueKind.Number) return cur;
                if (t == typeof(float)) return e.GetSingle();
                object n = e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
                return t.IsEnum ? Enum.ToObject(t, n) : Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
            }
            if (IsRef(t)) return cur;
            if (Elem(t) is Type el) {
                if (k != JsonValueKind.Array && k != JsonValueKind.Null) return cur;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                if (k == JsonValueKind.Array)
                    foreach (var x in e.EnumerateArray()) list.Add(Read(x, el, el == typeof(string) ? "" : Leaf(el) ? Activator.CreateInstance(el) : null, d));
                if (!t.IsArray) return list;
                var a = Array.CreateInstance(el, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (k == JsonValueKind.Null) return Normalize(New(t), t, d + 1);
            if (k != JsonValueKind.Object) return cur;
            var o = cur ?? New(t);
            Fill(e, o, t, d + 1);
            return cur == null ? Normalize(o, t, d + 1) : o;
        }

        // Null strings become "", null lists empty, null [Serializable] objects new instances (as the engine gives them).
        static object Normalize(object o, Type t, int d) {
            foreach (var f in Fields(t)) {
                Type ft = f.FieldType, el = Elem(ft);
                object v = f.GetValue(o);
                if (d >= MaxDepth && Deep(ft)) continue;
                if (ft == typeof(string)) { if (v == null) f.SetValue(o, ""); }
                else if (el != null) {
                    if (v == null) f.SetValue(o, ft.IsArray ? Array.CreateInstance(el, 0) : Activator.CreateInstance(ft));
                    else if (Composite(el)) for (int i = 0, n = ((IList)v).Count; i < n; i++) ((IList)v)[i] = Normalize(((IList)v)[i] ?? New(el), el, d + 1);
                }
                else if (Composite(ft)) f.SetValue(o, Normalize(v ?? New(ft), ft, d + 1));
            }
            return o;
        }
    }
}
