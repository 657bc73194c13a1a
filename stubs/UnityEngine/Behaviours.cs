// Stand-in for the game engine (UnityEngine): Behaviour, MonoBehaviour (coroutines) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Behaviour : Component {
        internal bool en = true;
        internal override bool On => en;
        public bool enabled { get => en; set { if (en == value) return; en = value; Engine.Refresh(this); } }
        public bool isActiveAndEnabled => live;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;
        internal readonly List<Coroutine> cos = new List<Coroutine>();
        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(routine);
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(cos.Find(c => c.routine == routine));
        public void StopAllCoroutines() => Scheduler.StopAll(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Send(o, Msg.Awake);
            Engine.Send(o, Msg.OnEnable);
            return o;
        }
    }
}
