// Plain stand-in for Unity's Physics queries, RaycastHit, LayerMask and Collision. Casts test the live colliders' real shapes; nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; set; }
        /// <summary>
        /// Always the collider's own transform; Unity's RaycastHit.transform gives the attached
        /// rigidbody's transform instead when the hit collider has one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
    }

    /// <summary>Collision details; made by whoever raises OnCollisionEnter, since no collisions are simulated.</summary>
    public class Collision
    {
        public Collision() { }
        public Collision(Collider collider, Vector3 impulse = default, Vector3 relativeVelocity = default)
        {
            this.collider = collider; this.impulse = impulse; this.relativeVelocity = relativeVelocity;
        }

        /// <summary>
        /// Carries no contact points; Unity's Collision also gives contacts, contactCount and
        /// GetContact.
        /// </summary>
        public Collider collider;
        public Vector3 impulse, relativeVelocity;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        // Sphere-traces a ray widened by `radius` against one collider. Returns false on a miss;
        // `start` tells that the widened ray's origin already overlaps the collider.
        static bool Cast(Collider c, Vector3 o, Vector3 d, float radius, float max, out float t, out bool start)
        {
            t = 0f;
            start = c.Distance(o) - radius <= 0f;
            if (start) return true;
            // Sphere tracing gives up after 200 steps, once past the max distance, or when a step
            // exceeds 1e7. A ray that grazes a collider's edge can therefore be reported as a miss
            // where Unity's exact cast would hit.
            for (int i = 0; i < 200; i++)
            {
                float s = c.Distance(o + d * t) - radius;
                if (s < 1e-4f) return t <= max;
                t += s;
                if (t > max || s > 1e7f) return false;
            }
            return false;
        }

        static List<RaycastHit> CastAll(Vector3 o, Vector3 d, float radius, float max, int mask, bool skipStartInside)
        {
            var hits = new List<RaycastHit>();
            d = d.normalized;
            if (d == Vector3.zero) return hits;
            foreach (Collider c in Collider.Live())
            {
                if (!InMask(c, mask) || !Cast(c, o, d, radius, max, out float t, out bool start)) continue;
                if (start)
                {
                    // As Unity: a cast does not see a collider around a ray's origin; a widened cast reports it at distance 0.
                    if (!skipStartInside) hits.Add(new RaycastHit { collider = c, distance = 0f, point = Vector3.zero, normal = -d });
                    continue;
                }
                Vector3 p = o + d * t, n = c.Normal(p);
                hits.Add(new RaycastHit { collider = c, distance = t, point = p - n * radius, normal = n });
            }
            return hits;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => CastAll(origin, direction, 0f, maxDistance, layerMask, true).ToArray();
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);

        /// <summary>Nearest hit first.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            List<RaycastHit> hits = CastAll(origin, direction, 0f, maxDistance, layerMask, true);
            if (hits.Count == 0) return false;
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            hitInfo = hits[0];
            return true;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);

        /// <summary>A ray from the capsule's middle, widened by its radius plus half its length; hits in no set order.</summary>
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => CastAll((point1 + point2) * 0.5f, direction, radius + (point1 - point2).magnitude * 0.5f, maxDistance, layerMask, false).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
            => Collider.Live().FindAll(c => InMask(c, layerMask) && c.Distance(position) <= radius).ToArray();
    }
}
