// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Invoke by method name, coroutines, print)
// and the yield instructions. The lifecycle messages themselves are called by Engine.cs.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        /// <summary>
        /// Each component takes the next value of Engine.counter when it is constructed, so
        /// components made later get a larger order; Unity's Component has no such field.
        /// </summary>
        internal readonly long order = ++Engine.counter;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; if (this is MonoBehaviour mb) Engine.Refresh(mb); }
        }
        public bool isActiveAndEnabled => enabledField && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal System.Reflection.MethodInfo update, lateUpdate;

        // ---- Invoke: by method name (private ones too), on the game clock; runs while disabled, not once destroyed ----
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.mb, this) && i.name == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => ReferenceEquals(i.mb, this) && i.name == methodName);

        // ---- coroutines: stopped when the object is deactivated or destroyed ----
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopAllCoroutines() { foreach (var c in Engine.routines) if (ReferenceEquals(c.owner, this)) c.done = true; }

        public static void print(object message) => Host.Print(message == null ? "Null" : message.ToString());
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator routine;
        internal double until; internal int frame; internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
