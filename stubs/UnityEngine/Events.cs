// Stand-in for UnityEngine.Events (UnityEvent with none, one and three arguments, UnityAction) and
// UnityEngine.EventSystems (UIBehaviour, EventSystem, event data, EventTrigger). There is no UI hit-testing:
// IsPointerOverGameObject is always false; the host fires triggers and buttons itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>The listener list of the events below (Unity's base is not generic). Invoke calls, in the order
    /// they were added, the listeners present when it starts.</summary>
    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        readonly List<TAction> listeners = new List<TAction>();
        public void AddListener(TAction call) => listeners.Add(call);
        public void RemoveListener(TAction call) => listeners.Remove(call);
        protected TAction[] Calls() => listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var c in Calls()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>> { }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public abstract class UIBehaviour : MonoBehaviour { }

    /// <summary>The scene's event system: current while enabled.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        protected virtual void OnEnable() { if (current == null) current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public enum EventTriggerType
    {
        PointerDown, PointerClick
    }

    /// <summary>Holds entries of event callbacks (the host invokes them).</summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}
