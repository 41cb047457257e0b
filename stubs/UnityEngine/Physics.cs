// Stand-in for the engine (UnityEngine): physics queries, colliders, rigidbodies and trigger/collision messages, tested on world axis-aligned bounds, for running the game's scripts outside the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned box given by its center and half size.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        public Vector3 min { get { return center - extents; } }

        public Vector3 max { get { return center + extents; } }

        /// <summary>
        /// True when the point lies inside or on the box.
        /// </summary>
        public bool Contains(Vector3 point)
        {
            Vector3 a = min;
            Vector3 b = max;
            return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
        }

        /// <summary>
        /// True when the two boxes overlap or touch.
        /// </summary>
        public bool Intersects(Bounds bounds)
        {
            Vector3 a = min;
            Vector3 b = max;
            Vector3 c = bounds.min;
            Vector3 d = bounds.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        /// <summary>
        /// Grows the box to include the point.
        /// </summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 a = min;
            Vector3 b = max;
            Vector3 lo = new Vector3(Math.Min(a.x, point.x), Math.Min(a.y, point.y), Math.Min(a.z, point.z));
            Vector3 hi = new Vector3(Math.Max(b.x, point.x), Math.Max(b.y, point.y), Math.Max(b.z, point.z));
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }

        /// <summary>
        /// Slab test: the entry distance (negative when the origin is inside) and the normal of the
        /// face entered.
        /// </summary>
        internal bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            Vector3 a = min;
            Vector3 b = max;
            float[] lo = { a.x, a.y, a.z };
            float[] hi = { b.x, b.y, b.z };
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            int axis = 0;
            float sign = 0f;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                // Entering through the low face means the face normal points to the negative side.
                float entrySign = t1 < t2 ? -1f : 1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                    sign = entrySign;
                }
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar || tFar < 0f)
                {
                    return false;
                }
            }
            distance = tNear;
            normal = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return true;
        }

        /// <summary>
        /// The point of the box nearest to the given point.
        /// </summary>
        internal Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 a = min;
            Vector3 b = max;
            return new Vector3(Math.Clamp(point.x, a.x, b.x), Math.Clamp(point.y, a.y, b.y), Math.Clamp(point.z, a.z, b.z));
        }

        /// <summary>
        /// The world box around the eight corners of a local box put through the transform.
        /// </summary>
        internal static Bounds FromLocal(Transform transform, Vector3 localCenter, Vector3 localExtents)
        {
            Bounds result = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    localCenter.x + ((i & 1) == 0 ? -localExtents.x : localExtents.x),
                    localCenter.y + ((i & 2) == 0 ? -localExtents.y : localExtents.y),
                    localCenter.z + ((i & 4) == 0 ? -localExtents.z : localExtents.z));
                result.Encapsulate(transform.TransformPoint(corner));
            }
            return result;
        }
    }

    /// <summary>
    /// A half-line from origin along a normalized direction.
    /// </summary>
    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get { return m_origin; } }

        public Vector3 direction { get { return m_direction; } }
    }

    /// <summary>
    /// What a physics query hit.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }

        /// <summary>
        /// The hit collider's transform, or null when nothing was hit.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// Layer names and masks. Names get numbers on first use, from 8 up; the engine's built-in
    /// layers keep their numbers.
    /// </summary>
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "Ignore Raycast", 2 }, { "UI", 5 }
        };
        private static int s_nextLayer = 8;

        /// <summary>
        /// The layer number of the name, given the next free number on first use.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            lock (s_layers)
            {
                if (!s_layers.TryGetValue(layerName, out int layer))
                {
                    layer = s_nextLayer++;
                    s_layers.Add(layerName, layer);
                }
                return layer;
            }
        }

        /// <summary>
        /// The mask with the bit of each named layer set.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                mask |= 1 << NameToLayer(layerName);
            }
            return mask;
        }
    }

    public enum ForceMode
    {
        Impulse = 1
    }

    /// <summary>
    /// Base of the colliders; its shape is given by the subclasses as world bounds.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>
        /// The shape's world axis-aligned box; a bare Collider is a point at its transform.
        /// </summary>
        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>
        /// The Rigidbody on this object or a parent, or null.
        /// </summary>
        internal Rigidbody AttachedRigidbody()
        {
            return GetComponentInParent<Rigidbody>();
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return Bounds.FromLocal(transform, center, size * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 worldCenter = transform.position;
            // The largest world length of a local radius along the three axes covers scale.
            float worldRadius = Math.Max(Vector3.Distance(transform.TransformPoint(Vector3.right * radius), worldCenter),
                Math.Max(Vector3.Distance(transform.TransformPoint(Vector3.up * radius), worldCenter),
                    Vector3.Distance(transform.TransformPoint(Vector3.forward * radius), worldCenter)));
            return new Bounds(worldCenter, Vector3.one * (worldRadius * 2f));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// The axis of the capsule's length: 0 x, 1 y, 2 z.
        /// </summary>
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds()
        {
            float half = Math.Max(height * 0.5f, radius);
            Vector3 extents = direction == 0 ? new Vector3(half, radius, radius)
                : direction == 2 ? new Vector3(radius, radius, half) : new Vector3(radius, half, radius);
            return Bounds.FromLocal(transform, center, extents);
        }
    }

    /// <summary>
    /// Holds its values only: no gravity, forces or motion are simulated.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;

        public Vector3 position { get { return transform.position; } }

        /// <summary>
        /// No forces are simulated, so the shards stay where they are.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
        }
    }

    /// <summary>
    /// Sent with OnCollisionEnter/OnCollisionStay: the other side of the contact.
    /// </summary>
    public class Collision
    {
        private readonly Collider m_other;

        internal Collision(Collider other)
        {
            m_other = other;
        }

        public GameObject gameObject { get { return m_other.gameObject; } }
    }

    /// <summary>
    /// Queries against the enabled, non-trigger colliders of active objects, and the per-step
    /// trigger and collision messages; shapes are their world axis-aligned bounds.
    /// </summary>
    public static class Physics
    {
        /// <summary>
        /// Every layer but "Ignore Raycast".
        /// </summary>
        private const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(Collider, Collider)> s_triggerPairs = new HashSet<(Collider, Collider)>(PairComparer.Instance);
        private static HashSet<(Collider, Collider)> s_collisionPairs = new HashSet<(Collider, Collider)>(PairComparer.Instance);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray.origin, ray.direction, Vector3.zero, float.PositiveInfinity, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Cast(origin, direction, Vector3.zero, float.PositiveInfinity, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, Vector3.zero, maxDistance, DefaultRaycastLayers, out hitInfo);
        }

        /// <summary>
        /// The first collider on the segment from start to end.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Cast(start, end - start, Vector3.zero, Vector3.Distance(start, end), DefaultRaycastLayers, out hitInfo);
        }

        /// <summary>
        /// Sweeps the sphere's box along the direction.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, Vector3.one * radius, maxDistance, DefaultRaycastLayers, out hitInfo);
        }

        /// <summary>
        /// Sweeps the box around the capsule (the two end spheres) along the direction.
        /// </summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            Vector3 half = (point2 - point1) * 0.5f;
            Vector3 extents = new Vector3(Math.Abs(half.x) + radius, Math.Abs(half.y) + radius, Math.Abs(half.z) + radius);
            return Cast((point1 + point2) * 0.5f, direction, extents, maxDistance, DefaultRaycastLayers, out hitInfo);
        }

        /// <summary>
        /// Sweeps a box of the given half size from origin: each collider's bounds grow by it and
        /// take a ray. Colliders the box starts in are not hit; the nearest hit wins.
        /// </summary>
        private static bool Cast(Vector3 origin, Vector3 direction, Vector3 halfExtents, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (direction == Vector3.zero)
            {
                return false;
            }
            Vector3 dir = direction.normalized;
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (Collider collider in ActiveColliders())
            {
                if (collider.isTrigger || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds shape = collider.WorldBounds();
                Bounds grown = new Bounds(shape.center, shape.size + halfExtents * 2f);
                if (grown.Contains(origin) || !grown.IntersectRay(origin, dir, out float distance, out Vector3 normal))
                {
                    continue;
                }
                if (distance > maxDistance || distance >= best)
                {
                    continue;
                }
                best = distance;
                found = true;
                hitInfo = new RaycastHit
                {
                    // For a sweep the contact is the collider's point nearest the swept centre.
                    point = shape.ClosestPoint(origin + dir * distance),
                    normal = normal,
                    distance = distance,
                    collider = collider
                };
            }
            return found;
        }

        /// <summary>
        /// Enabled colliders of active objects.
        /// </summary>
        private static List<Collider> ActiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject gameObject in GameObject.AllActive().ToList())
            {
                foreach (Collider collider in gameObject.GetComponents<Collider>())
                {
                    if (collider.enabled)
                    {
                        result.Add(collider);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// One fixed step: overlapping bounds with a trigger send OnTriggerEnter/Stay/Exit, two
        /// solid colliders with a Rigidbody between them OnCollisionEnter/Stay, to both objects.
        /// </summary>
        internal static void Simulate()
        {
            List<Collider> colliders = ActiveColliders();
            List<Bounds> bounds = colliders.Select(c => c.WorldBounds()).ToList();
            List<Rigidbody> bodies = colliders.Select(c => c.AttachedRigidbody()).ToList();
            HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(PairComparer.Instance);
            HashSet<(Collider, Collider)> collisions = new HashSet<(Collider, Collider)>(PairComparer.Instance);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Colliders of one object or one body do not touch each other.
                    if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]) || !bounds[i].Intersects(bounds[j]))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        triggers.Add((a, b));
                    }
                    else if (bodies[i] != null || bodies[j] != null)
                    {
                        collisions.Add((a, b));
                    }
                }
            }

            HashSet<(Collider, Collider)> lastTriggers = s_triggerPairs;
            HashSet<(Collider, Collider)> lastCollisions = s_collisionPairs;
            s_triggerPairs = triggers;
            s_collisionPairs = collisions;

            foreach ((Collider a, Collider b) in triggers)
            {
                string message = lastTriggers.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(a, b, message, b, a);
            }
            foreach ((Collider a, Collider b) in lastTriggers)
            {
                // As in the engine, a pair that ends because one side was disabled, deactivated or
                // destroyed sends no exit.
                if (!triggers.Contains((a, b)) && IsLive(a) && IsLive(b))
                {
                    Send(a, b, "OnTriggerExit", b, a);
                }
            }
            foreach ((Collider a, Collider b) in collisions)
            {
                string message = lastCollisions.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
                Send(a, b, message, new Collision(b), new Collision(a));
            }
        }

        private static void Send(Collider a, Collider b, string message, object argForA, object argForB)
        {
            if (IsLive(a))
            {
                a.gameObject.Dispatch(message, argForA);
            }
            if (IsLive(b))
            {
                b.gameObject.Dispatch(message, argForB);
            }
        }

        private static bool IsLive(Collider collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Unordered pairs by reference, so a destroyed collider still finds its pair.
        /// </summary>
        private sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public static readonly PairComparer Instance = new PairComparer();

            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider, Collider) pair)
            {
                return RuntimeHelpers.GetHashCode(pair.Item1) ^ RuntimeHelpers.GetHashCode(pair.Item2);
            }
        }
    }
}
