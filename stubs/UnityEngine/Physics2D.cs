// Stand-in for the game engine (UnityEngine): plain 2D physics: collider boxes, trigger enter/exit, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Vector2 Half => Vector2.zero;
        public Bounds bounds {
            get {
                var h = Half; Vector3 lo = new Vector3(float.MaxValue, float.MaxValue), hi = -lo;
                for (int i = 0; i < 4; i++) {
                    var p = transform.TransformPoint(offset + new Vector2(i % 2 == 0 ? -h.x : h.x, i < 2 ? -h.y : h.y));
                    lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
                }
                lo.z = hi.z = transform.position.z;
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Half => size * 0.5f;
    }

    public struct RaycastHit2D {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly Dictionary<long, (Collider2D a, Collider2D b)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();

        static List<(Collider2D c, Bounds b)> Live() {
            var r = new List<(Collider2D, Bounds)>();
            foreach (var g in Engine.objects)
                foreach (var c in g.comps) if (c is Collider2D col && col.live && !col.destroyed) r.Add((col, col.bounds));
            return r;
        }

        // One fixed step: a pair with a trigger in it that starts to overlap gets OnTriggerEnter2D on both sides, OnTriggerExit2D when it stops.
        internal static void Step() {
            // Unlike Unity, this step needs no Rigidbody2D on either side and never sends
            // OnTriggerStay2D.
            var all = Live();
            var now = new Dictionary<long, (Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++) {
                    var (a, ba) = all[i]; var (b, bb) = all[j];
                    if (!a.isTrigger && !b.isTrigger || a.go == b.go || !Overlap(ba, bb)) continue;
                    if (a.id > b.id) (a, b) = (b, a);
                    now[(long)a.id << 32 | (uint)b.id] = (a, b);
                }
            var before = new Dictionary<long, (Collider2D a, Collider2D b)>(contacts);
            contacts.Clear();
            foreach (var kv in now) contacts[kv.Key] = kv.Value;
            foreach (var kv in now)
                if (!before.ContainsKey(kv.Key)) { Tell(kv.Value.Item1, kv.Value.Item2, Msg.OnTriggerEnter2D); Tell(kv.Value.Item2, kv.Value.Item1, Msg.OnTriggerEnter2D); }
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key)) { Tell(kv.Value.a, kv.Value.b, Msg.OnTriggerExit2D); Tell(kv.Value.b, kv.Value.a, Msg.OnTriggerExit2D); }
        }

        static bool Overlap(Bounds a, Bounds b) => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        static void Tell(Collider2D self, Collider2D other, Msg m) {
            if (self.destroyed) return;
            foreach (var c in self.go.comps.ToArray()) if (c is MonoBehaviour mb && mb.live && !mb.destroyed) Engine.Send(mb, m, other);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            var d = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            // Each collider is tested as its axis-aligned bounds, so a rotated box is hit on its
            // enclosing rectangle. Unity casts against the collider's actual shape.
            foreach (var (c, b) in Live()) {
                if ((layerMask & 1 << c.go.layer) == 0) continue;
                float t0 = 0, t1 = distance; int axis = -1;
                for (int k = 0; k < 2; k++) {
                    float o = k == 0 ? origin.x : origin.y, v = k == 0 ? d.x : d.y, lo = k == 0 ? b.min.x : b.min.y, hi = k == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(v) < 1e-9f) { if (o < lo || o > hi) { t0 = float.MaxValue; break; } continue; }
                    float a1 = (lo - o) / v, a2 = (hi - o) / v;
                    if (a1 > a2) (a1, a2) = (a2, a1);
                    if (a1 > t0) { t0 = a1; axis = k; }
                    t1 = Math.Min(t1, a2);
                }
                if (t0 > t1 || t0 >= bestT) continue;
                bestT = t0;
                var n = axis == 0 ? new Vector2(-Math.Sign(d.x), 0) : axis == 1 ? new Vector2(0, -Math.Sign(d.y)) : Vector2.zero;
                best = new RaycastHit2D { point = origin + d * t0, normal = n, distance = t0, collider = c };
            }
            return best;
        }
    }
}
