// Engine stand-in: UnityEngine.Physics2D's queries (RaycastNonAlloc, LinecastNonAlloc,
// BoxCastNonAlloc) and RaycastHit2D. There is no simulation: a query is answered geometrically
// against the enabled 2D colliders of the active objects in the scene whose layer is in the mask,
// one hit per collider, nearest first. A query that starts touching or inside a collider hits it at
// distance 0, as with the engine's default queriesStartInColliders (a ray's normal then faces back
// along the ray; a box's is the side of least overlap).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        private const float Touch = 1e-4f;

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results) { return RaycastNonAlloc(origin, direction, results, float.PositiveInfinity, DefaultRaycastLayers); }
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            return Cast(new[] { origin }, origin, direction, distance, layerMask, results);
        }

        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results) { return LinecastNonAlloc(start, end, results, DefaultRaycastLayers); }
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
        {
            Vector2 d = end - start;
            return Cast(new[] { start }, start, d, d.magnitude, layerMask, results);
        }

        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            double r = angle * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            Vector2 ax = new Vector2(c, s) * (size.x / 2), ay = new Vector2(-s, c) * (size.y / 2);
            return Cast(new[] { origin - ax - ay, origin + ax - ay, origin + ax + ay, origin - ax + ay }, origin, direction, distance, layerMask, results);
        }

        /// <summary>The enabled 2D colliders on active objects of the scene whose layer is in the mask.</summary>
        internal static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject root in World.Roots.ToArray())
                foreach (Collider2D c in root.GetComponentsInChildren<Collider2D>())
                    if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            return list;
        }

        /// <summary>Moves a shape (one point for rays, four corners for boxes) from its centre along the
        /// direction and gives the first contact with each collider.</summary>
        private static int Cast(Vector2[] shape, Vector2 centre, Vector2 direction, float distance, int layerMask, RaycastHit2D[] results)
        {
            float len = direction.magnitude;
            Vector2 v = len > 0 ? direction / len : Vector2.zero;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                RaycastHit2D best = new RaycastHit2D();
                foreach (Vector2[] piece in c.WorldPieces())
                {
                    float t;
                    Vector2 n, p;
                    if (!Sweep(shape, piece, v, distance, out t, out n, out p) || (best.collider != null && t >= best.distance)) continue;
                    best = new RaycastHit2D
                    {
                        collider = c, distance = t, normal = n, point = p, centroid = centre + v * t,
                        fraction = distance > 0 && !float.IsInfinity(distance) ? t / distance : 0
                    };
                }
                if (best.collider != null) hits.Add(best);
            }
            int count = Math.Min(hits.Count, results.Length);
            int i = 0;
            foreach (RaycastHit2D h in hits.OrderBy(h => h.distance).Take(count)) results[i++] = h;
            return count;
        }

        /// <summary>First contact of convex shape a moving along unit v (up to maxT) with convex piece b,
        /// by separating axes. Touching or overlapping at the start is a contact at 0.</summary>
        private static bool Sweep(Vector2[] a, Vector2[] b, Vector2 v, float maxT, out float t, out Vector2 normal, out Vector2 point)
        {
            List<Vector2> axes = new List<Vector2>();
            AddAxes(a, axes);
            AddAxes(b, axes);
            t = 0;
            normal = point = Vector2.zero;
            if (axes.Count == 0) return false;
            bool atStart = true;
            float least = float.MaxValue;
            foreach (Vector2 n in axes)
            {
                float aMin, aMax, bMin, bMax;
                Project(a, n, out aMin, out aMax);
                Project(b, n, out bMin, out bMax);
                float below = aMax - bMin, above = bMax - aMin;
                if (below < -Touch || above < -Touch) { atStart = false; break; }
                if (Math.Min(below, above) < least) { least = Math.Min(below, above); normal = below < above ? -n : n; }
            }
            if (atStart)
            {
                if (a.Length == 1) normal = -v;
            }
            else
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                foreach (Vector2 n in axes)
                {
                    float aMin, aMax, bMin, bMax;
                    Project(a, n, out aMin, out aMax);
                    Project(b, n, out bMin, out bMax);
                    float s = Vector2.Dot(v, n);
                    if (s == 0)
                    {
                        if (aMax < bMin || aMin > bMax) return false;
                        continue;
                    }
                    float t0 = (bMin - aMax) / s, t1 = (bMax - aMin) / s;
                    if (t0 > t1) { float x = t0; t0 = t1; t1 = x; }
                    if (t0 > enter) { enter = t0; normal = s > 0 ? -n : n; }
                    exit = Math.Min(exit, t1);
                }
                if (enter > exit || enter < 0 || enter > maxT) return false;
                t = enter;
            }
            Vector2 shift = v * t;
            Vector2[] moved = a.Select(p => p + shift).ToArray();
            point = Contact(moved, b, normal);
            return true;
        }

        /// <summary>Unit normals of a shape's edges; a segment adds its direction too.</summary>
        private static void AddAxes(Vector2[] shape, List<Vector2> axes)
        {
            int edges = shape.Length == 2 ? 1 : shape.Length > 2 ? shape.Length : 0;
            for (int i = 0; i < edges; i++)
            {
                Vector2 d = shape[(i + 1) % shape.Length] - shape[i];
                float len = d.magnitude;
                if (len < 1e-6f) continue;
                axes.Add(new Vector2(-d.y / len, d.x / len));
                if (shape.Length == 2) axes.Add(d / len);
            }
        }

        private static void Project(Vector2[] shape, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 p in shape)
            {
                float d = Vector2.Dot(p, axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        /// <summary>The contact point: a's corner or b's corner that touches, else the middle of the
        /// touching stretch of two faces (n points from b towards a).</summary>
        private static Vector2 Contact(Vector2[] a, Vector2[] b, Vector2 n)
        {
            List<Vector2> fa = Support(a, -n), fb = Support(b, n);
            if (fa.Count == 1) return fa[0];
            if (fb.Count == 1) return fb[0];
            Vector2 tan = new Vector2(-n.y, n.x);
            float lo = Math.Max(fa.Min(p => Vector2.Dot(p, tan)), fb.Min(p => Vector2.Dot(p, tan)));
            float hi = Math.Min(fa.Max(p => Vector2.Dot(p, tan)), fb.Max(p => Vector2.Dot(p, tan)));
            return fb[0] + tan * ((lo + hi) / 2 - Vector2.Dot(fb[0], tan));
        }

        private static List<Vector2> Support(Vector2[] shape, Vector2 dir)
        {
            float max = shape.Max(p => Vector2.Dot(p, dir));
            return shape.Where(p => Vector2.Dot(p, dir) >= max - Touch).Distinct().ToList();
        }
    }
}
