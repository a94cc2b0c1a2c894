// Stand-in for Unity's physics and Camera: colliders (box, sphere) in world space through the
// hierarchy's scale, Rigidbody (state only: objects move by their transforms), trigger messages, Raycast and
// SphereCast with layer masks, LayerMask, and a perspective camera over the 1080x1920 screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
    }

    // A world-space shape: a segment a-b with radius r (sphere) or an oriented box (c, q, h half sizes).
    internal struct Shape
    {
        public bool box; public Vector3 a, b, c, h; public float r; public Quaternion q; public Vector3 min, max;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    foreach (var c in t.gameObject.comps) if (c is Rigidbody rb && !rb.destroyed) return rb;
                return null;
            }
        }
        internal abstract Shape World();
        internal static Shape Round(Vector3 a, Vector3 b, float r) => new Shape
        {
            a = a, b = b, r = r,
            min = new Vector3(Mathf.Min(a.x, b.x) - r, Mathf.Min(a.y, b.y) - r, Mathf.Min(a.z, b.z) - r),
            max = new Vector3(Mathf.Max(a.x, b.x) + r, Mathf.Max(a.y, b.y) + r, Mathf.Max(a.z, b.z) + r),
        };
        internal static float MaxAbs(float x, float y) => Mathf.Max(Mathf.Abs(x), Mathf.Abs(y));
        internal static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Shape World()
        {
            var s = transform.lossyScale; var q = transform.rotation;
            var h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            Vector3 c = transform.TransformPoint(center), ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
            var e = new Vector3(Ext(ax.x, ay.x, az.x, h), Ext(ax.y, ay.y, az.y, h), Ext(ax.z, ay.z, az.z, h));
            return new Shape { box = true, c = c, q = q, h = h, min = c - e, max = c + e };
        }
        static float Ext(float x, float y, float z, Vector3 h) => Mathf.Abs(x) * h.x + Mathf.Abs(y) * h.y + Mathf.Abs(z) * h.z;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Shape World()
        {
            var s = transform.lossyScale; var c = transform.TransformPoint(center);
            return Round(c, c, radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only these built-in names are known here, so NameToLayer gives -1 for any other name,
        /// unlike Unity, which also knows the user layers named in the project settings; GetMask
        /// then leaves such names out.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public static int NameToLayer(string name) => System.Array.IndexOf(names, name);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer;
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool Active(Collider c) => c.enabled && !c.destroyed && c.go.Live && c.go.activeInHierarchy;
        internal static void Reset() { colliders.Clear(); touching.Clear(); }

        // Each frame: OnTriggerEnter on both sides for each pair that starts to overlap (one of them carrying a
        // rigidbody). No forces: there is no collision response.
        internal static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            var act = colliders.Where(Active).ToArray();
            var shapes = act.Select(c => c.World()).ToArray();
            var rbs = act.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < act.Length; i++)
            {
                if (rbs[i] is null) continue;
                for (int j = 0; j < act.Length; j++)
                {
                    // isTrigger is never read, so two solid colliders that start to overlap also
                    // get OnTriggerEnter here, where Unity sends OnCollisionEnter; no
                    // OnTriggerStay or OnTriggerExit is sent for pairs that stay together or part.
                    if (i == j || !Overlap(in shapes[i], in shapes[j]) || (!(rbs[j] is null) && (j < i || ReferenceEquals(rbs[i], rbs[j])))) continue;
                    var key = act[i].order < act[j].order ? (act[i], act[j]) : (act[j], act[i]);
                    if (now.Add(key) && !touching.Contains(key)) enter.Add(key);
                }
            }
            touching = now;
            foreach (var (a, b) in enter) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
        }

        // to the collider's scripts, and to the rigidbody's when it sits on another object (disabled scripts too, as Unity)
        static void Send(Collider self, string message, Collider other)
        {
            var rb = self.attachedRigidbody;
            foreach (var g in rb == null || rb.go == self.go ? new[] { self.go } : new[] { self.go, rb.go })
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Engine.Message(mb, message, other);
        }

        static bool Overlap(in Shape x, in Shape y)
        {
            if (x.max.x < y.min.x || y.max.x < x.min.x || x.max.y < y.min.y || y.max.y < x.min.y || x.max.z < y.min.z || y.max.z < x.min.z) return false;
            if (!x.box && !y.box) return SegSeg(x.a, x.b, y.a, y.b) <= x.r + y.r;
            if (x.box && y.box) return BoxBox(in x, in y);
            var (round, box) = x.box ? (y, x) : (x, y);
            float d = float.MaxValue;   // the segment sampled against the box
            for (int k = 0; k <= 8; k++) d = Mathf.Min(d, BoxDist(box, Vector3.Lerp(round.a, round.b, k / 8f)));
            return d <= round.r;
        }

        static float BoxDist(Shape b, Vector3 p)
        {
            var l = Quaternion.Inverse(b.q) * (p - b.c);
            var k = new Vector3(Mathf.Clamp(l.x, -b.h.x, b.h.x), Mathf.Clamp(l.y, -b.h.y, b.h.y), Mathf.Clamp(l.z, -b.h.z, b.h.z));
            return (l - k).magnitude;
        }

        static bool BoxBox(in Shape x, in Shape y)
        {
            Vector3[] u = { x.q * Vector3.right, x.q * Vector3.up, x.q * Vector3.forward }, v = { y.q * Vector3.right, y.q * Vector3.up, y.q * Vector3.forward };
            var d = y.c - x.c;
            foreach (var axis in u.Concat(v).Concat(u.SelectMany(a => v.Select(b => Vector3.Cross(a, b)))))
            {
                if (axis.sqrMagnitude < 1e-8f) continue;
                float rx = 0, ry = 0;
                for (int i = 0; i < 3; i++) { rx += Mathf.Abs(Vector3.Dot(u[i], axis)) * Collider.At(x.h, i); ry += Mathf.Abs(Vector3.Dot(v[i], axis)) * Collider.At(y.h, i); }
                if (Mathf.Abs(Vector3.Dot(d, axis)) > rx + ry + 1e-5f) return false;
            }
            return true;
        }

        // the distance between segments p1-q1 and p2-q2
        static float SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s = 0, t = 0;
            if (a < 1e-10f && e < 1e-10f) return r.magnitude;
            if (a < 1e-10f) t = Mathf.Clamp01(f / e);
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-10f) s = Mathf.Clamp01(-c / a);
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den > 1e-10f ? Mathf.Clamp01((b * f - c * e) / den) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return (p1 + d1 * s - (p2 + d2 * t)).magnitude;
        }

        // ---- queries: the nearest collider on the layers of the mask; one the ray starts inside of is not hit ----
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, 0, ray.direction, out hit, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, radius, direction, out hit, maxDistance, layerMask);

        static bool Cast(Vector3 o, float radius, Vector3 dir, out RaycastHit hit, float max, int mask)
        {
            hit = default; dir = dir.normalized;
            float best = float.MaxValue;
            foreach (var c in colliders.ToArray())
            {
                if (!Active(c) || (mask & 1 << c.go.layer) == 0) continue;
                var s = c.World();
                // With the default infinite distance, sphere colliders are searched only out to
                // 1e6, so one farther away is missed, while Unity has no such limit; boxes go
                // through the slab test and have none.
                float t = s.box ? BoxEntry(s, o, dir, radius) : RoundEntry(s, o, dir, radius, Mathf.Min(max, 1e6f));
                // For a SphereCast the point stored is the sphere's centre where it first touches,
                // whereas Unity reports the contact point on the collider's surface.
                if (t >= 0 && t <= max && t < best) { best = t; hit = new RaycastHit { collider = c, point = o + dir * t }; }
            }
            return hit.collider != null;
        }

        // where the ray (grown by radius) enters the box: slab test in the box's frame; -1 for none or inside
        static float BoxEntry(Shape b, Vector3 o, Vector3 dir, float radius)
        {
            Vector3 lo = Quaternion.Inverse(b.q) * (o - b.c), ld = Quaternion.Inverse(b.q) * dir;
            float t0 = float.MinValue, t1 = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                // Growing each half size by the cast radius turns the box into a larger box with
                // sharp corners, so a sphere cast passing near a corner or edge can hit here where
                // Unity's exact sweep misses.
                float h = Collider.At(b.h, i) + radius, li = Collider.At(lo, i), di = Collider.At(ld, i);
                if (Mathf.Abs(di) < 1e-9f) { if (Mathf.Abs(li) > h) return -1; continue; }
                float a = (-h - li) / di, z = (h - li) / di;
                t0 = Mathf.Max(t0, Mathf.Min(a, z)); t1 = Mathf.Min(t1, Mathf.Max(a, z));
            }
            return t0 <= t1 && t0 >= 0 ? t0 : -1;
        }

        // where the ray comes within r + radius of the segment: found by halving; -1 for none or inside
        static float RoundEntry(Shape s, Vector3 o, Vector3 dir, float radius, float max)
        {
            float reach = s.r + radius;
            if (SegSeg(o, o, s.a, s.b) <= reach || SegSeg(o, o + dir * max, s.a, s.b) > reach) return -1;
            float lo = 0, hi = max;
            for (int k = 0; k < 40; k++) { float m = (lo + hi) / 2; if (SegSeg(o, o + dir * m, s.a, s.b) <= reach) hi = m; else lo = m; }
            return hi;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

        // the first enabled camera tagged MainCamera
        public static Camera main => Engine.objects.Where(g => g.Live && g.activeInHierarchy && g.tag == "MainCamera")
            .SelectMany(g => g.comps.OfType<Camera>()).FirstOrDefault(c => c.enabled && !c.destroyed);
        public float aspect => Screen.width / (float)Screen.height;
        float Tan => (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // the camera-space point at depth z (along forward) under screen point p
        Vector3 Local(Vector3 p, float z)
        {
            float x = p.x / Screen.width * 2 - 1, y = p.y / Screen.height * 2 - 1;
            float th = Tan;
            return new Vector3(x * th * aspect * z, y * th * z, z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * Local(p, p.z);
        public Ray ScreenPointToRay(Vector3 p)
        {
            var o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(o, o - transform.position);
        }
    }
}
