// Plain stand-in for Unity's ParticleSystem: Play emits maxParticles particles, rateOverTime a second,
// that live startLifetime seconds (they do not move by themselves); view args `ParticleSystem(startLifetime=1, maxParticles=10)`.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
        }

        // The view-settable values; a struct, so each clone has its own.
        internal struct Settings
        {
            public float startLifetime, rateOverTime;
            public int maxParticles;
            public bool prewarm;
            public ParticleSystemSimulationSpace simulationSpace;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem p) { ps = p; }
            public int maxParticles { get => ps.mSettings.maxParticles; set => ps.mSettings.maxParticles = value; }
            /// <summary>
            /// Prewarm is stored but never read, so Play always starts empty; Unity pre-simulates a
            /// full cycle of a looping system.
            /// </summary>
            public bool prewarm { get => ps.mSettings.prewarm; set => ps.mSettings.prewarm = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.mSettings.simulationSpace; set => ps.mSettings.simulationSpace = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem p) { ps = p; }
            public MinMaxCurve rateOverTime { get => ps.mSettings.rateOverTime; set => ps.mSettings.rateOverTime = value.constant; }
        }

        internal Settings mSettings = new Settings { startLifetime = 5f, maxParticles = 1000, rateOverTime = 10f };
        List<Particle> mParticles = new List<Particle>();
        int mToEmit;
        float mEmitTime;
        bool mHooked;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public int particleCount => mParticles.Count;

        /// <summary>Emits maxParticles (here and in child systems), the first at once, unless particles are still alive.</summary>
        public void Play(bool withChildren = true)
        {
            // Each Play emits maxParticles particles in total and then stops; Unity emits for the
            // system's duration, loops if set, and uses maxParticles only as a cap on living
            // particles.
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
                ps.Emit();
        }

        void Emit()
        {
            if (mParticles.Count > 0 || mToEmit > 0) return;
            mToEmit = mSettings.maxParticles;
            mEmitTime = 0;
            EmitDue();
            if (mParticles.Count > 0 && !mHooked) { mHooked = true; EngineHost.FrameHooks += Tick; }
        }

        void EmitDue()
        {
            Vector3 at = mSettings.simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
            // With rateOverTime zero or less all remaining particles come out at once, where Unity
            // emits none over time.
            int due = mSettings.rateOverTime > 0 ? 1 + (int)(mEmitTime * mSettings.rateOverTime) : mToEmit;
            for (int emitted = mSettings.maxParticles - mToEmit; mToEmit > 0 && emitted < due; emitted++, mToEmit--)
                mParticles.Add(new Particle { position = at, remainingLifetime = mSettings.startLifetime });
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                ps.mParticles.Clear();
                ps.mToEmit = 0;
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
                if (ps.mParticles.Count > 0 || ps.mToEmit > 0) return true;
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, mParticles.Count);
            mParticles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            mParticles.Clear();
            for (int i = 0; i < size; i++) mParticles.Add(particles[i]);
        }

        void Tick(float dt)
        {
            if (this == null || mParticles.Count == 0 && mToEmit == 0) { EngineHost.FrameHooks -= Tick; mHooked = false; return; }
            if (!gameObject.activeInHierarchy) return;
            for (int i = mParticles.Count - 1; i >= 0; i--)
            {
                Particle p = mParticles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0) mParticles.RemoveAt(i);
                else mParticles[i] = p;
            }
            mEmitTime += dt;
            EmitDue();
        }

        protected internal override void OnCloned(Component source)
        {
            base.OnCloned(source);
            mParticles = new List<Particle>();
            mToEmit = 0;
            mHooked = false;
        }

        protected internal override void ApplyViewArgs(string args)
        {
            object s = mSettings;
            ViewArgs.Apply(s, args);
            mSettings = (Settings)s;
        }
    }
}
