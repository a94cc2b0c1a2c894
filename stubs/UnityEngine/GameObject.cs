// Stand-in for UnityEngine.GameObject: active state through the hierarchy, tag, layer, components
// (add, get in self and children, by type or interface).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelf_ = true, asset, keep;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string can be assigned here. In Unity, setting a tag that is not defined in the tag
        /// manager throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            objName = name;
            Engine.Suspend(() => { AddComponentRaw(typeof(Transform)); foreach (var t in components) AddComponentRaw(t); });
            Engine.objects.Add(this);
            Engine.RefreshObject(this);
        }

        internal bool Live
        {
            get
            {
                if (destroyed) return false;
                for (var t = transform; t != null; t = t.parent) if (t.gameObject.asset) return false;
                return true;
            }
        }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            foreach (var t in Engine.Hierarchy(transform)) Engine.RefreshObject(t.gameObject);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            Component c = null;
            Engine.Suspend(() => c = AddComponentRaw(t));
            Engine.RefreshObject(this);
            return c;
        }
        internal Component AddComponentRaw(Type t, bool require = true)
        {
            if (require) foreach (var a in t.GetCustomAttributes(typeof(RequireComponent), true))   // [RequireComponent] first
                foreach (var need in a.GetType().GetFields().Select(f => f.GetValue(a)).OfType<Type>())
                    if (GetComponent(need) == null) AddComponentRaw(need);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            if (c is Transform nt)
            {   // a Transform (or RectTransform) replaces the one the object has
                var old = transform;
                transform = nt;
                if (old != null) { nt.TakeOver(old); comps[0] = nt; old.destroyed = true; return nt; }
                comps.Insert(0, nt);
                return nt;
            }
            comps.Add(c);
            if (c is Collider col) Physics.colliders.Add(col);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => comps.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Hierarchy(transform).Where(x => includeInactive || x.gameObject.activeInHierarchy).SelectMany(x => x.gameObject.GetComponents<T>()).ToArray();
    }
}
