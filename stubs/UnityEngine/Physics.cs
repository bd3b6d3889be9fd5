/*
 * Stand-in for Unity's 2D physics queries: circle and box colliders in world space, and the circle
 * cast, ray cast and circle overlap over the enabled colliders of the active scene objects,
 * triggers included. Casts report each collider once, at its first contact, nearest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray2D
    {
        private Vector2 mOrigin;
        private Vector2 mDirection;

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            mOrigin = origin;
            mDirection = direction.normalized;
        }

        public Vector2 origin { get { return mOrigin; } set { mOrigin = value; } }
        public Vector2 direction { get { return mDirection; } set { mDirection = value.normalized; } }
    }

    public struct RaycastHit2D
    {
        internal Vector2 mPoint;
        internal float mDistance;
        internal Collider2D mCollider;

        public Vector2 point { get { return mPoint; } }
        public float distance { get { return mDistance; } }
        public Collider2D collider { get { return mCollider; } }
        public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
    }

    public struct LayerMask
    {
        /// <summary> The engine's own layers and the game's. </summary>
        private static readonly string[] sLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "DropBubble" };
        internal const int IGNORE_RAYCAST = 2;

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(sLayers, layerName); }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset = Vector2.zero;

        /// <summary> The collider's centre in the world: its offset carried through the transform. </summary>
        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

        /// <summary>
        /// Where a circle of radius r moving from o along the unit direction d first touches this
        /// collider: the distance travelled and the touching point on the collider. A circle that
        /// already touches at o does so at distance 0, at o.
        /// </summary>
        internal abstract bool Cast(Vector2 o, Vector2 d, float r, out float distance, out Vector2 point);

        /// <summary> How far a point lies outside this collider; 0 inside. </summary>
        internal abstract float DistanceTo(Vector2 p);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override float DistanceTo(Vector2 p)
        {
            return Math.Max(0f, (p - WorldCenter).magnitude - WorldRadius);
        }

        internal override bool Cast(Vector2 o, Vector2 d, float r, out float distance, out Vector2 point)
        {
            Vector2 c = WorldCenter;
            float R = WorldRadius;
            point = o;
            if (!Geometry.RayCircle(o, d, c, r + R, out distance)) return false;
            if (distance > 0f && r + R > 0f) point = c + (o + d * distance - c) * (R / (r + R));
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary> Half the box's width and height in the world; the box stays axis-aligned. </summary>
        internal Vector2 WorldHalf
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f);
            }
        }

        private static Vector2 Clamp(Vector2 p, Vector2 half)
        {
            return new Vector2(Math.Max(-half.x, Math.Min(half.x, p.x)), Math.Max(-half.y, Math.Min(half.y, p.y)));
        }

        internal override float DistanceTo(Vector2 p)
        {
            Vector2 m = p - WorldCenter;
            return (m - Clamp(m, WorldHalf)).magnitude;
        }

        /// <summary> The moving circle against the box widened by r, with rounded corners. </summary>
        internal override bool Cast(Vector2 o, Vector2 d, float r, out float distance, out Vector2 point)
        {
            Vector2 c = WorldCenter, h = WorldHalf;
            Vector2 m = o - c;
            distance = 0f;
            point = o;
            if ((m - Clamp(m, h)).magnitude <= r) return true;
            if (d.magnitude == 0f) return false;

            // The first entry into the box grown by r on every side.
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] mo = { m.x, m.y }, dir = { d.x, d.y }, ext = { h.x + r, h.y + r };
            for (int i = 0; i < 2; ++i)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (Math.Abs(mo[i]) > ext[i]) return false;
                    continue;
                }
                float t1 = (-ext[i] - mo[i]) / dir[i], t2 = (ext[i] - mo[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0f) return false;
            float t = Math.Max(near, 0f);
            Vector2 q = m + d * t;
            Vector2 k = Clamp(q, h);
            if ((q - k).magnitude <= r + 1e-5f)
            {
                distance = t;
                point = c + k;
                return true;
            }
            // Entered beside a corner: the circle touches that corner, if anything.
            Vector2 corner = new Vector2(Math.Sign(q.x) * h.x, Math.Sign(q.y) * h.y);
            if (!Geometry.RayCircle(m, d, corner, r, out distance)) return false;
            point = c + corner;
            return true;
        }
    }

    public static class Physics2D
    {
        /// <summary> The enabled colliders of the active scene objects, in scene order. </summary>
        private static IEnumerable<Collider2D> Colliders()
        {
            foreach (GameObject go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy || go.layer == LayerMask.IGNORE_RAYCAST) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled) yield return c;
                }
            }
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            return CircleCastAll(origin, radius, direction, float.PositiveInfinity);
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                float t;
                Vector2 p;
                if (!c.Cast(origin, d, radius, out t, out p) || t > distance) continue;
                hits.Add(new RaycastHit2D { mPoint = p, mDistance = t, mCollider = c });
            }
            return hits.OrderBy(h => h.mDistance).ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return CircleCastAll(origin, 0f, direction, float.PositiveInfinity);
        }

        /// <summary> The colliders touching the circle, nearest first. </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Select(c => new KeyValuePair<Collider2D, float>(c, c.DistanceTo(point)))
                .Where(p => p.Value <= radius).OrderBy(p => p.Value).Select(p => p.Key).ToArray();
        }
    }

    /// <summary> Plane geometry for the physics queries. </summary>
    internal static class Geometry
    {
        internal static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

        /// <summary> The first distance at which a ray from o along unit d is within R of c; 0 when it starts there. </summary>
        internal static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float R, out float t)
        {
            Vector2 m = o - c;
            float cc = Dot(m, m) - R * R;
            t = 0f;
            if (cc <= 0f) return true;
            float b = Dot(m, d);
            float disc = b * b - cc;
            if (b >= 0f || disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }
    }
}
