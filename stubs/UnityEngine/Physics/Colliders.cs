// Plain stand-in for Unity's Collider, BoxCollider, SphereCollider, CapsuleCollider, Collider2D and PolygonCollider2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the 3D colliders. Each shape gives its world-space signed distance, which the Physics casts march along.</summary>
    public abstract class Collider : Component
    {
        static readonly List<Collider> all = new List<Collider>();

        public bool enabled = true;
        public bool isTrigger;

        protected Collider() { all.Add(this); }
        protected internal override void OnCloned(Component source) { if (!all.Contains(this)) all.Add(this); }
        protected internal override void ApplyViewArgs(string args) => ViewArgs.Apply(this, args);

        /// <summary>Enabled colliders on active objects, in creation order; destroyed ones are dropped.</summary>
        internal static List<Collider> Live()
        {
            all.RemoveAll(c => c == null);
            return all.FindAll(c => c.enabled && (object)c.gameObject != null && c.gameObject.activeInHierarchy);
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }

        /// <summary>World-space signed distance from p to the surface (negative inside).</summary>
        internal abstract float Distance(Vector3 p);

        public Vector3 ClosestPoint(Vector3 p)
        {
            float d = Distance(p);
            return d <= 0f ? p : p - Normal(p) * d;
        }

        internal Vector3 Normal(Vector3 p)
        {
            const float e = 1e-3f;
            var n = new Vector3(Distance(p + new Vector3(e, 0, 0)) - Distance(p - new Vector3(e, 0, 0)),
                Distance(p + new Vector3(0, e, 0)) - Distance(p - new Vector3(0, e, 0)),
                Distance(p + new Vector3(0, 0, e)) - Distance(p - new Vector3(0, 0, e)));
            return n.normalized;
        }

        internal Vector3 AbsScale { get { Vector3 s = transform.lossyScale; return new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z)); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 Half => Vector3.Scale(size, AbsScale) * 0.5f;

        internal override float Distance(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center)), h = Half;
            Vector3 q = new Vector3(MathF.Abs(l.x) - h.x, MathF.Abs(l.y) - h.y, MathF.Abs(l.z) - h.z);
            return Vector3.Max(q, Vector3.zero).magnitude + MathF.Min(MathF.Max(q.x, MathF.Max(q.y, q.z)), 0f);
        }

        public override Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation; Vector3 h = Half, c = transform.TransformPoint(center);
                var b = new Bounds(c, Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(c + r * new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius { get { Vector3 s = AbsScale; return radius * MathF.Max(s.x, MathF.Max(s.y, s.z)); } }
        internal override float Distance(Vector3 p) => (p - transform.TransformPoint(center)).magnitude - WorldRadius;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        // World end points of the inner segment and the world radius.
        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = AbsScale, axis = Vector3.zero;
            axis[direction] = 1f;
            r = radius * MathF.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            float half = MathF.Max(height * s[direction] * 0.5f - r, 0f);
            Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * half;
            a = c - d; b = c + d;
        }

        internal override float Distance(Vector3 p)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
            return (p - (a + ab * t)).magnitude - r;
        }

        public override Bounds bounds
        {
            get
            {
                Segment(out Vector3 a, out Vector3 b, out float r);
                var bd = new Bounds(a, Vector3.one * (2f * r));
                bd.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
                return bd;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>Keeps its outline; 2D physics is not simulated.</summary>
    public class PolygonCollider2D : Collider2D
    {
        Vector2[] m_Points = new Vector2[0];

        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        protected internal override void OnCloned(Component source) => m_Points = (Vector2[])m_Points.Clone();
    }
}
