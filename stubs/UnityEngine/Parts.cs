// Stand-in for UnityEngine's parts that only hold state (nothing is drawn or heard): Shader, Material, Mesh,
// MeshFilter, Renderer (+ MeshRenderer, TrailRenderer, ParticleSystemRenderer), ParticleSystem, AudioClip,
// AudioSource, Light, RectTransform, TextAsset; and the device and services: Screen, Application, Debug,
// Handheld, QualitySettings, RenderSettings, RemoteSettings, Social; the inspector attributes.
// Device and service lines go out through Host.Device, log lines through Host.Print.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    // ---------------- assets ----------------
    public class Shader : Object
    {
        /// <summary>Every shader exists here: nothing is drawn.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
        Material() { }   // for Instantiate
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        public Bounds bounds;
        // Unity hands out and takes copies of the arrays
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
        public int[] triangles
        {
            get => (int[])tris.Clone();
            // Indices are checked only against the vertex count. Unity also rejects an index count
            // that is not a multiple of 3, which this setter accepts.
            set
            {
                foreach (int i in value)
                    if (i < 0 || i >= verts.Length) { Debug.LogError("Mesh.triangles: some indices are referencing out of bounds vertices."); return; }
                tris = (int[])value.Clone();
            }
        }
        public int vertexCount => verts.Length;
        public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0]; bounds = default; }
        public void RecalculateBounds()
        {
            bounds = verts.Length > 0 ? new Bounds(verts[0], Vector3.zero) : default;
            foreach (var v in verts) bounds.Encapsulate(v);
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept. The length, channel count, frequency and stream flag are ignored,
        /// whereas Unity builds a clip of that length and format.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    // ---------------- components ----------------
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;   // Unity gives a renderer its own material copies on the first .material(s) read
        public bool enabled = true;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set { shared = (Material[])value.Clone(); instanced = false; }
        }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
        /// <summary>A view on the system: setting a property writes it to the system, as Unity's modules do.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startRotation { get => ps.rotation; set => ps.rotation = value; }
            public MinMaxGradient startColor { get => ps.color; set => ps.color = value; }
        }

        MinMaxCurve lifetime = 5, rotation;
        MinMaxGradient color = Color.white;

        public MainModule main => new MainModule(this);
        [Obsolete("startLifetime property is deprecated. Use main.startLifetime instead.")]
        public float startLifetime { get => lifetime.constant; set => lifetime = value; }

        /// <summary>
        /// Play and Stop change nothing here, so no emission starts or ends; in Unity they start
        /// and stop the system's emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void Clear() { }   // no particle is simulated, so none is left to remove
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;

        public void Play()
        {
            if (!CanPlay() || clip == null) return;
            Sound(clip);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (CanPlay()) Sound(clip);
        }
        /// <summary>
        /// Stop and Pause do nothing, because Sound only sends one device line per call and there
        /// is no running playback to end; Unity halts the playing clip.
        /// </summary>
        public void Stop() { }
        public void Pause() { }

        bool CanPlay()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
        /// <summary>
        /// Only the clip's name is sent. Volume, pitch and PlayOneShot's volumeScale never reach
        /// the device line, whereas Unity plays the sound at that volume and pitch.
        /// </summary>
        void Sound(AudioClip c) => Host.Device("audio", c.name);
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>The UI's Transform. No layout runs: anchoredPosition is the local position's x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    // ---------------- device and services ----------------
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow }

    /// <summary>A portrait phone.</summary>
    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hindi
    }

    public static class Application
    {
        public static string identifier => Host.Identifier;
        public static SystemLanguage systemLanguage => Host.Language;
        public static int targetFrameRate = -1;
        public static void OpenURL(string url) => Host.Device("url", url);
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Host.Print(Text(message));
        /// <summary>
        /// Warnings and errors go out exactly like Log lines, with nothing to mark their level,
        /// unlike Unity's console, which tags each line by severity.
        /// </summary>
        public static void LogWarning(object message) => Host.Print(Text(message));
        public static void LogError(object message) => Host.Print(Text(message));
    }

    public static class Handheld
    {
        public static void Vibrate() => Host.Device("haptic", "vibrate");
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static readonly string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
        internal static void Reset() => level = 2;
    }

    /// <summary>The scene's render settings; Host.Reset puts back the defaults.</summary>
    public static class RenderSettings
    {
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f);
        internal static void Reset() { fogColor = new Color(0.5f, 0.5f, 0.5f); }
    }

    /// <summary>Remote settings never arrive (no network): Updated is never raised.</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        internal static void Reset() => Updated = null;
    }

    /// <summary>The platform's sign-in service with no signed-in player: reports fail, the board can't open.</summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Host.Device("leaderboard", "report " + score + " to " + board + " refused: not signed in");
            callback?.Invoke(false);
        }
        public static void ShowLeaderboardUI() => Host.Device("leaderboard", "can't open: not signed in");
    }

    // ---------------- inspector attributes ----------------
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type can be given; Unity's attribute also takes two or three types,
        /// kept in m_Type1 and m_Type2.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}

namespace UnityEngine
{
    /// <summary>Not Unity's: puts the static settings of this file back to their defaults (Host.Reset calls it).</summary>
    internal static class Settings
    {
        internal static void Reset()
        {
            QualitySettings.Reset(); RenderSettings.Reset(); RemoteSettings.Reset();
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow; Application.targetFrameRate = -1;
        }
    }
}
