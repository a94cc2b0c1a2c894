// Stand-in for what Unity's player does around the scripts: not Unity API. The host API of the contract
// (output, device lines, errors, settings, the scene to load, prefabs, the frame clock, the pointer).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();
        public static string PrefsFile = "playerprefs.json";
        public static string Identifier = "com.company.game";
        public static SystemLanguage Language = SystemLanguage.English;
        public static float FrameTime = 1 / 60f;
        internal static Action sceneBuild;

        public static void Print(string line) => Output(line);
        public static void Device(string tag, string what) => Print("[" + tag + "] " + what);

        // A script exception: printed with its stack and kept in Errors; the frame goes on.
        public static void Report(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string s = e.ToString();
            Print(s); Errors.Add(s);
        }

        public static void RegisterScene(Action build) => sceneBuild = build;
        // Loads the scene of build index 0: at once between frames, at the end of the frame inside one.
        public static void LoadScene() => Engine.RequestLoad(true);

        public static void Prefab(GameObject go)
        {
            foreach (var t in Engine.Hierarchy(go.transform)) { t.gameObject.asset = true; Engine.RefreshObject(t.gameObject); }
        }

        public static void Frame() => Engine.Frame();
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Engine.Frame();
        }

        public static void SetPointer(bool down, Vector2 screenPos) { Input.wantDown = down; Input.wantPos = screenPos; }

        public static void Reset()
        {
            Engine.ResetAll();
            Random.InitState(0);
            Settings.Reset();
            PlayerPrefs.Forget();
            Input.Clear();
            Errors.Clear();
        }

        public static IEnumerable<GameObject> LiveObjects() => Engine.objects.Where(g => g.Live).ToList();
    }
}
