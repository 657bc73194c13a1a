// Stand-in for the game engine (UnityEngine): coroutines and the instructions they yield.
using System;
using System.Collections;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Coroutine parent, child;
        internal int kind, frame;
        internal double until;
        internal bool done, running;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    internal static class Scheduler {
        const int NextFrame = 0, Seconds = 1, EndOfFrame = 2, Child = 3;

        internal static Coroutine Start(MonoBehaviour o, IEnumerator routine) {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (o.destroyed || !o.go.scene || !o.go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + o.name + "' is inactive!");
                return null;
            }
            return Begin(o, routine, null);
        }

        static Coroutine Begin(MonoBehaviour o, IEnumerator routine, Coroutine parent) {
            var c = new Coroutine { owner = o, routine = routine, parent = parent };
            if (parent != null) { parent.kind = Child; parent.child = c; }
            o.cos.Add(c);
            Engine.coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine to its next yield; a nested routine that ends at once lets the parent carry on.
        static void Advance(Coroutine c) {
            c.running = true;
            try {
                while (!c.done) {
                    bool more;
                    try { more = c.routine.MoveNext(); }
                    catch (Exception e) { Stop(c); Engine.Report(e); return; }
                    if (c.done) return;
                    if (!more) { Finish(c); return; }
                    c.frame = Time.frameCount;
                    switch (c.routine.Current) {
                        case WaitForSeconds w: c.kind = Seconds; c.until = Time.t + w.seconds; return;
                        case WaitForEndOfFrame _: c.kind = EndOfFrame; return;
                        case Coroutine k when !k.done: c.kind = Child; c.child = k; k.parent = c; return;
                        case IEnumerator e: if (Begin(c.owner, e, c).done) continue; return;
                        default: c.kind = NextFrame; return;
                    }
                }
            } finally { c.running = false; }
        }

        static void Finish(Coroutine c) {
            c.done = true;
            c.owner.cos.Remove(c);
            var p = c.parent;
            if (p != null && p.child == c && !p.done) { p.child = null; if (!p.running) Advance(p); }
        }

        /// <summary>
        /// Stopping a coroutine here also stops the child it waits on, through c.child, even a
        /// child begun by its own StartCoroutine call. In Unity, a coroutine begun with
        /// StartCoroutine keeps running when the coroutine waiting on it is stopped.
        /// </summary>
        internal static void Stop(Coroutine c) {
            if (c == null || c.done) return;
            c.done = true;
            c.owner.cos.Remove(c);
            Stop(c.child);
        }

        internal static void StopAll(MonoBehaviour o) { foreach (var c in o.cos.ToArray()) Stop(c); }

        internal static void Pass(bool endOfFrame) {
            var list = Engine.coroutines;
            int n = list.Count, f = Time.frameCount;
            for (int i = 0; i < n; i++) {
                var c = list[i];
                if (c.done || c.running) continue;
                if (endOfFrame ? c.kind == EndOfFrame : c.frame < f && (c.kind == NextFrame || c.kind == Seconds && Time.t >= c.until - 1e-5)) Advance(c);
            }
        }
    }
}
