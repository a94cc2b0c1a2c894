// Stand-in for Unity's player loop and Time: lifecycle messages found by reflection (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), invokes, coroutines, deferred and delayed destroys, scene loads.
// A script exception is printed with its stack (Host.Report) and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here this is just deltaTime. Unity smooths it over recent frames instead.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        /// <summary>
        /// This is the sum of every frame's Host.FrameTime, not a reading of the real clock as in
        /// Unity. With FrameTime 1/60, 120 frames give about 2 seconds.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;
        public static int frameCount { get; private set; }
        public static float timeScale = 1;
        internal static void Advance()
        {
            frameCount++;
            // Every frame lasts exactly Host.FrameTime, however long it took to run, where Unity
            // measures the real time between frames. With timeScale 0.5 and FrameTime 1/60,
            // deltaTime is 1/120 while unscaledDeltaTime stays 1/60.
            unscaledDeltaTime = Host.FrameTime; deltaTime = Host.FrameTime * timeScale;
            real += unscaledDeltaTime; now += deltaTime;
        }
        internal static void Reset() { now = real = 0; deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    internal static class Engine
    {
        internal static long counter;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static int suspended;
        static bool loading, inFrame, loadPending;
        const double Eps = 1e-4;

        internal class Invocation { public MonoBehaviour mb; public string name; public MethodInfo m; public double at; }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        // an instance method by name, private ones and those of base classes included
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }
        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (Exception e) { Host.Report(e); return null; }
        }
        internal static object Message(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name);
            return m == null ? null : Call(target, m, args);
        }

        internal static void Suspend(Action a) { suspended++; try { a(); } finally { suspended--; } }

        internal static List<Transform> Hierarchy(Transform t)
        {
            var l = new List<Transform>();
            void Add(Transform x) { l.Add(x); foreach (var c in x.children) Add(c); }
            Add(t);
            return l;
        }

        // ---- lifecycle: brings a script to the state its object and enabled flag call for ----
        internal static void RefreshObject(GameObject g) { foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb) Refresh(mb); }
        internal static void Refresh(MonoBehaviour mb)
        {
            if (suspended > 0 || loading || mb.destroyed) return;
            bool Active() => !mb.destroyed && mb.go.Live && mb.go.activeInHierarchy;
            if (Active() && !mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            bool want = Active() && mb.enabledField;
            if (want && !mb.onEnabled)
            {
                mb.onEnabled = true;
                if (!mb.started) startQueue.Add(mb);
                Message(mb, "OnEnable");
            }
            else if (!want && mb.onEnabled)
            {
                mb.onEnabled = false;
                if (!Active()) mb.StopAllCoroutines();
                Message(mb, "OnDisable");
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float t) => destroys.Add((o, t > 0 ? Time.now + t : -1));
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = Hierarchy(g.transform).Select(t => t.gameObject).ToList();
                var mbs = all.SelectMany(x => x.comps.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in mbs) if (mb.onEnabled && !mb.destroyed) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                foreach (var mb in mbs) if (mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
                g.transform.parent?.children.RemoveAll(t => ReferenceEquals(t, g.transform));
            }
            else if (o is Transform) Host.Print("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go.comps.RemoveAll(x => ReferenceEquals(x, c));
            }
            else o.destroyed = true;
        }

        // ---- invokes and coroutines ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) { Host.Print("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Invocation { mb = mb, name = name, m = m, at = Time.now + time });
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
        {
            if (!mb.go.activeInHierarchy)
            {
                Host.Print("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = e };
            routines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            try { if (!c.routine.MoveNext()) { c.done = true; return; } }
            catch (Exception e) { Host.Report(e); c.done = true; return; }
            // Any other yielded value, such as another coroutine or a nested enumerator, also
            // waits only one frame here. Unity waits for that routine to finish.
            var y = c.routine.Current;
            // WaitForSeconds waits on the game clock; anything else (null) waits for the next frame
            c.frame = Time.frameCount; c.until = Time.now + (y is WaitForSeconds w ? w.seconds : 0);
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame || c.frame >= Time.frameCount) return false;
            return Time.now >= c.until - Eps;
        }
        static void RunRoutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        // ---- the frame ----
        internal static void Frame()
        {
            if (inFrame) return;
            inFrame = true;
            Time.Advance();
            Input.Advance();
            RunStarts();
            Physics.Step();
            RunStarts();
            Each(false);
            foreach (var i in invokes.Where(i => i.at <= Time.now + Eps).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(i)) continue;   // cancelled meanwhile
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                invokes.Remove(i);
                Call(i.mb, i.m);
            }
            RunRoutines(false);
            Each(true);
            RunRoutines(true);
            var due = destroys.Where(d => d.at <= Time.now + Eps).ToList();
            destroys.RemoveAll(d => d.at <= Time.now + Eps);
            foreach (var d in due) DestroyNow(d.obj);
            if (loadPending) Load();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.mb.destroyed);
            inFrame = false;
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.OrderBy(m => m.order).ToList();
                startQueue.Clear();
                foreach (var mb in batch)
                    if (!mb.started && mb.onEnabled && !mb.destroyed)
                    {
                        mb.started = true;
                        // A Start declared as IEnumerator only has its enumerator created and
                        // dropped here, so none of its body runs. Unity runs such a Start as a
                        // coroutine.
                        Message(mb, "Start");
                    }
            }
        }

        internal static void Added(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            mb.update = FindMethod(mb.GetType(), "Update"); mb.lateUpdate = FindMethod(mb.GetType(), "LateUpdate");
        }
        static void Each(bool late)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.onEnabled && !mb.destroyed && (late ? mb.lateUpdate : mb.update) is MethodInfo m) Call(mb, m);
        }

        // ---- scenes ----
        // the scripts' LoadScene waits for the end of the (next) frame, as Unity's; the host's loads at once between frames
        internal static void RequestLoad(bool now) { if (inFrame || !now) loadPending = true; else Load(); }
        static void Load()
        {
            loadPending = false;
            foreach (var g in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            loading = true;
            try { Host.sceneBuild?.Invoke(); }
            catch (Exception e) { Host.Report(e); }
            finally { loading = false; }
            foreach (var g in objects.ToList()) if (!g.destroyed) RefreshObject(g);
        }

        internal static void ResetAll()
        {
            for (int k = 0; k < 10 && objects.Any(g => !g.destroyed); k++)   // OnDestroy may create objects: those go too
                foreach (var g in objects.Where(g => !g.destroyed && g.transform.root == g.transform).ToList()) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); startQueue.Clear(); invokes.Clear(); routines.Clear(); destroys.Clear();
            Physics.Reset();
            Time.Reset();
            suspended = 0; loading = inFrame = loadPending = false;
        }
    }
}
