// Stand-in for UnityEngine.Object and ScriptableObject: Unity's null rules (a destroyed object equals null
// and is false), names, Instantiate with Unity's copy rules, Destroy (deferred to the frame's end or a delay),
// DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objName = "";
        static int nextId;
        int id;

        public string name
        {
            get => this is Component c ? c.gameObject?.objName : objName;
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }
        /// <summary>
        /// The number is handed out on the first call, counting up from 1, so IDs follow the order
        /// of these calls; Unity gives each object its ID when the object is created.
        /// </summary>
        public int GetInstanceID() => id != 0 ? id : id = ++nextId;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => GetInstanceID();

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }


        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        static Object Clone(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {   // an asset (Material, ScriptableObject, ...)
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            // 1. the hierarchy's objects and component shells, without lifecycle
            var pairs = new List<(Component from, Component to)>();
            GameObject root = null;
            Engine.Suspend(() => root = CloneTree(src.transform, null, map, pairs).gameObject);
            // 2. the components' fields, now that every reference inside the copy is known
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            root.objName = src.objName + "(Clone)";
            var t = root.transform;
            t.position = src.transform.position; t.rotation = src.transform.rotation;
            // 3. the copy is live: Awake and OnEnable at once (Start before its first Update)
            foreach (var x in Engine.Hierarchy(t)) Engine.RefreshObject(x.gameObject);
            return (Object)map[original];
        }

        static Transform CloneTree(Transform from, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var og = from.gameObject;
            var g = new GameObject(og.objName) { tag = og.tag, layer = og.layer };
            if (from.GetType() != typeof(Transform)) g.AddComponentRaw(from.GetType());
            g.activeSelf_ = og.activeSelf_;
            map[og] = g; map[from] = g.transform;
            var t = g.transform;
            t.localPosition = from.localPosition; t.localRotation = from.localRotation; t.localScale = from.localScale;
            pairs.Add((from, t));
            if (parent != null) t.SetParentRaw(parent, false);
            foreach (var c in og.comps.ToList())
            {
                if (c is Transform) continue;
                var n = g.AddComponentRaw(c.GetType(), false);
                map[c] = n; pairs.Add((c, n));
            }
            foreach (Transform ch in from.children.ToList()) CloneTree(ch, t, map, pairs);
            return t;
        }

        // Unity copies serialized state: for the game's types public and [SerializeField] fields of serializable
        // types; for the engine's own types all their state. Engine bookkeeping (Object, Component, Behaviour,
        // MonoBehaviour, Transform) is never copied here.
        static readonly Type[] bookkeeping = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject) };
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabledField = fb.enabledField;
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var type = t; type != null && Array.IndexOf(bookkeeping, type) < 0 && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
                l.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => IsEngine(type) || IsSerialized(f)));
            return fieldCache[t] = l.ToArray();
        }
        // a struct of plain values only (Vector3, Color, ...): copied as it is
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();
        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || (t.IsValueType && (plainCache.TryGetValue(t, out var p) ? p
            : plainCache[t] = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => Plain(f.FieldType))));

        // a constructed instance when the type has a parameterless constructor, else a blank one
        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;
        static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngine(t)
                || (!typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface && !t.IsAbstract);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (Plain(t) || v is string || v is Type) return v;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (!t.IsValueType && map.TryGetValue(v, out var done)) return done;
            if (v is Delegate d)   // a listener on an object inside the copy points at its copy
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object ot && map.TryGetValue(ot, out var nt)
                    ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length); map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t); map[v] = nl;
                foreach (var x in (IList)v) nl.Add(CopyValue(x, map));
                return nl;
            }
            if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || IsEngine(t))
            {   // structs, [Serializable] classes and the engine's own state by value
                var n = t.IsValueType ? v : New(t);
                if (!t.IsValueType) map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string typeName) =>
            CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t)));
        public static ScriptableObject CreateInstance(Type t)
        {
            if (t == null) return null;
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            Engine.Message(so, "Awake"); Engine.Message(so, "OnEnable");
            return so;
        }
    }
}
