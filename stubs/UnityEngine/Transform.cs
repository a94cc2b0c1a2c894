// Stand-in for UnityEngine.Transform: local pose, world pose through the hierarchy (position, rotation,
// lossy scale), Euler angles in Unity's Z, X, Y order, parenting that keeps the world (or local) pose,
// children by index, name or path, sibling order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentField;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        public Vector3 localPosition { get => lp; set { lp = value; Dirty(); } }
        public Quaternion localRotation { get => lr; set { lr = value; Dirty(); } }
        public Vector3 localScale { get => ls; set { ls = value; Dirty(); } }

        // The world pose, kept until this transform or one above it changes: origin, linear map's columns
        // (exact through non-uniform scales), rotation and lossy scale. A dirty transform has dirty children.
        bool dirty = true;
        void Dirty() { if (dirty) return; dirty = true; foreach (var c in children) c.Dirty(); }
        Vector3 wp, cx, cy, cz, wsc;
        Quaternion wr;
        void World()
        {
            if (!dirty) return;
            Vector3 x = lr * new Vector3(ls.x, 0, 0), y = lr * new Vector3(0, ls.y, 0), z = lr * new Vector3(0, 0, ls.z);
            if (parentField == null) { wp = lp; cx = x; cy = y; cz = z; wr = lr; wsc = ls; }
            else
            {
                var p = parentField; p.World();
                wp = p.wp + p.Apply(lp); cx = p.Apply(x); cy = p.Apply(y); cz = p.Apply(z);
                wr = p.wr * lr; wsc = new Vector3(p.wsc.x * ls.x, p.wsc.y * ls.y, p.wsc.z * ls.z);
            }
            dirty = false;
        }
        Vector3 Apply(Vector3 v) => cx * v.x + cy * v.y + cz * v.z;

        protected Transform() { }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(p, worldPositionStays);
            if (was != gameObject.activeInHierarchy)
                foreach (var t in Engine.Hierarchy(this)) Engine.RefreshObject(t.gameObject);
        }
        internal void SetParentRaw(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            for (var x = p; x != null; x = x.parentField)
                if (x == this) { Host.Print("Can't parent " + name + " under itself or a child of it."); return; }
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            parentField?.children.RemoveAll(t => ReferenceEquals(t, this));
            parentField = p; dirty = false; Dirty();
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos; rotation = rot;
            var ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // a RectTransform replacing the plain Transform takes its place in the hierarchy
        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition; localRotation = old.localRotation; localScale = old.localScale;
            parentField = old.parentField; children = old.children; dirty = false; Dirty();
            if (parentField != null) parentField.children[parentField.children.FindIndex(t => ReferenceEquals(t, old))] = this;
            foreach (var c in children) c.parentField = this;
        }

        // ---- world pose ----
        public Vector3 position
        {
            get { World(); return wp; }
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get { World(); return wr; }
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 lossyScale { get { World(); return wsc; } }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) { World(); return wp + Apply(p); }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentField != null) p = parentField.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // turns about its own axes (Z, X, Y order)
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        // ---- children ----
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
        // a child by name, or a path "A/B" down the hierarchy (inactive children included)
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        /// <summary>
        /// A root transform reports 0 here and SetSiblingIndex leaves it where it is, while Unity
        /// gives and changes its place among the root objects of its scene.
        /// </summary>
        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.FindIndex(t => ReferenceEquals(t, this));
        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            var l = parentField.children;
            l.RemoveAll(t => ReferenceEquals(t, this));
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }
        /// <summary>
        /// The children are copied first, so reparenting or destroying children during a foreach
        /// does not change what is visited, unlike Unity, whose enumerator reads the live child
        /// list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
