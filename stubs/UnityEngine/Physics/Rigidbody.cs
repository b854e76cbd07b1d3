// Plain stand-in for Unity's Rigidbody, ForceMode and joints: values are kept and forces recorded; the only dynamics
// simulated is that a non-kinematic body moves by its velocity each fixed step (no gravity, forces or collisions).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct AppliedForce
    {
        public Vector3 force, position;
        public ForceMode mode;
        public override string ToString() => "force " + force + " at " + position + " " + mode;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;

        /// <summary>Stand-in only: every force added, in order (nothing consumes them).</summary>
        public List<AppliedForce> addedForces = new List<AppliedForce>();

        protected internal override void ApplyViewArgs(string args) => ViewArgs.Apply(this, args);
        protected internal override void OnCloned(Component source) => addedForces = new List<AppliedForce>();

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void WakeUp() { }

        /// <summary>The physics step: each active non-kinematic body moves by velocity x dt.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in FindObjectsOfType<Rigidbody>())
            {
                if (!rb.isKinematic && rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * dt;
            }
        }

        void Add(Vector3 f, Vector3 at, ForceMode mode) => addedForces.Add(new AppliedForce { force = f, position = at, mode = mode });

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Add(force, transform.position, mode);
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => Add(force, position, mode);

        /// <summary>As Unity: falls off linearly to zero at `radius`, pointing away from the explosion; nothing beyond it.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 pos = transform.position, from = explosionPosition - Vector3.up * upwardsModifier;
            float dist = (pos - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Add((pos - from).normalized * (explosionForce * scale), pos, mode);
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor;
        public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity;
        protected internal override void ApplyViewArgs(string args) => ViewArgs.Apply(this, args);
    }

    public class ConfigurableJoint : Joint { }
}
