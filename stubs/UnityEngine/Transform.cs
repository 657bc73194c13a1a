// Stand-in for the game engine (UnityEngine): Transform hierarchy (local/world position, rotation, scale) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        /// <summary>
        /// Multiplies the scales axis by axis and ignores any parent rotation. Unity derives
        /// lossyScale from the whole world matrix, so the two differ under rotated, non-uniformly
        /// scaled parents.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public Transform Find(string n) {
            var t = this;
            foreach (var part in n.Split('/')) { t = t.children.Find(c => c.go.objName == part); if (t == null) return null; }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make " + name + " a child of its own descendant."); return; }
            SetParentRaw(p, worldPositionStays);
            if (p != null && p.go.scene != go.scene) Engine.SetScene(go, p.go.scene);
            if (go.scene) Engine.RefreshTree(go);
        }
        internal void SetParentRaw(Transform p, bool stays) {
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (!stays) return;
            position = wp; rotation = wr;
            if (p != null) { var s = p.lossyScale; ws = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); }
            ls = ws;
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 v) { var r = lp + lr * Vector3.Scale(ls, v); return parentT == null ? r : parentT.TransformPoint(r); }
        public Vector3 InverseTransformPoint(Vector3 w) {
            var p = Quaternion.Inverse(lr) * ((parentT == null ? w : parentT.InverseTransformPoint(w)) - lp);
            return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
        }
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public void Translate(Vector3 translation) => position += rotation * translation;
    }

    /// <summary>
    /// Holds only sizeDelta, with Unity's default of 100 by 100. There are no anchors, pivot or
    /// rect, so nothing lays UI out from it.
    /// </summary>
    public sealed class RectTransform : Transform {
        internal RectTransform() { }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
