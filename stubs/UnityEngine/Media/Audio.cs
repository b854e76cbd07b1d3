// Plain stand-in for Unity's AudioSource and AudioClip: nothing is heard; a sound starting prints
// one line `[Sound] <clip name>`.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float spatialBlend;
        bool mPlaying, mPending, mHooked;
        float mStartAt;

        /// <summary>From Play until the clip's length has passed (in real time); a looping source plays on.</summary>
        public bool isPlaying => mPlaying && clip != null && (loop || Time.realtimeSinceStartup < mStartAt + clip.length);

        public void Play() { PlayDelayed(0f); }

        /// <summary>Starts the clip after delay seconds of real time; the line prints when it starts.</summary>
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            mPlaying = true;
            mStartAt = Time.realtimeSinceStartup + Mathf.Max(0f, delay);
            mPending = delay > 0f;
            if (!mPending) { Console.WriteLine("[Sound] " + clip.name); return; }
            if (!mHooked) { mHooked = true; EngineHost.FrameHooks += Tick; }
        }

        void Tick(float dt)
        {
            if (this != null && mPending && Time.realtimeSinceStartup < mStartAt) return;
            EngineHost.FrameHooks -= Tick;
            mHooked = false;
            if (this != null && mPending && clip != null) Console.WriteLine("[Sound] " + clip.name);
            mPending = false;
        }

        protected internal override void OnCloned(Component source) { base.OnCloned(source); mPlaying = mPending = mHooked = false; }
    }
}
