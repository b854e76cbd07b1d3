// Plain stand-in for Unity's Animator and animation assets: clips come from the view
// (`Animator(open=0.5, t_reload=1.2@1.0:Fn(arg)>Behaviour)`), play when triggered and send their events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName = "";
        public string stringParameter = "";
        public float time;
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
        public float length { get; internal set; }

        /// <summary>A copy of the events, by time; setting replaces them all (null clears).</summary>
        public AnimationEvent[] events
        {
            get => mEvents.ToArray();
            set { mEvents.Clear(); if (value != null) foreach (AnimationEvent e in value) AddEvent(e); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            int i = mEvents.FindLastIndex(e => e.time <= evt.time);
            mEvents.Insert(i + 1, evt);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] mClips = new AnimationClip[0];
        public virtual AnimationClip[] animationClips => mClips.ToArray();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public override AnimationClip[] animationClips => runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];

        /// <summary>The controller's clip of that name (the same object), or null.</summary>
        public AnimationClip this[string name] => animationClips.FirstOrDefault(c => c.name == name);
    }

    public struct AnimatorStateInfo
    {
        internal string mName;
        public float length { get; internal set; }
        /// <summary>
        /// Only the bare state name matches here; Unity also accepts the name qualified by its
        /// layer, as in "Base Layer.Name".
        /// </summary>
        public bool IsName(string name) => name == mName;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// Only OnStateEnter exists and only it is ever called here; Unity also calls
        /// OnStateUpdate, OnStateExit and the other state callbacks.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        RuntimeAnimatorController mController;
        Dictionary<string, string[]> mBehaviourNames = new Dictionary<string, string[]>();
        Dictionary<string, List<StateMachineBehaviour>> mBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        Dictionary<string, object> mParams = new Dictionary<string, object>();
        AnimationClip mClip;
        float mTime;
        int mRun;
        bool mEntering, mHooked;

        public RuntimeAnimatorController runtimeAnimatorController => mController;

        /// <summary>
        /// Besides storing the value, this starts the clip named like the trigger; in Unity a
        /// trigger only sets a parameter, and the controller's transitions decide which state
        /// plays.
        /// </summary>
        public void SetTrigger(string name) { mParams[name] = true; Play(name, -1, 0f); }
        /// <summary>
        /// The Bool, Integer and Float values are only stored and never change what plays here,
        /// where in Unity they drive the controller's transitions.
        /// </summary>
        public void SetBool(string name, bool value) { mParams[name] = value; }
        public void SetInteger(string name, int value) { mParams[name] = value; }
        public int GetInteger(string name) => mParams.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) { mParams[name] = value; }

        /// <summary>Starts the clip named stateName at normalizedTime (the default keeps a clip that is
        /// already playing). Unknown names, or an inactive or disabled Animator, do nothing.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is ignored, and an unknown state name returns silently, where
            // Unity warns that the state could not be found.
            AnimationClip clip = mController != null ? mController.mClips.FirstOrDefault(c => c.name == stateName) : null;
            if (clip == null || !isActiveAndEnabled) return;
            if (float.IsNegativeInfinity(normalizedTime) && clip == mClip) return;
            mParams.Remove(stateName);
            mClip = clip;
            mRun++;
            mTime = Mathf.Max(0f, normalizedTime) * clip.length;
            mEntering = true;
            if (!mHooked) { mHooked = true; EngineHost.FrameHooks += Tick; }
        }

        /// <summary>Advances the playing clip by the frame's scaled time times speed, sending each event
        /// whose time is passed; the state behaviours of a clip just started get OnStateEnter first.</summary>
        void Tick(float dt)
        {
            // A disabled or deactivated Animator drops its state, as Unity resets it on disable.
            if (this == null || mClip == null || !isActiveAndEnabled) { mClip = null; EngineHost.FrameHooks -= Tick; mHooked = false; return; }
            AnimationClip clip = mClip;
            int run = mRun;
            bool first = mEntering;
            if (first)
            {
                mEntering = false;
                var info = new AnimatorStateInfo { mName = clip.name, length = clip.length };
                foreach (StateMachineBehaviour b in BehavioursOf(clip.name))
                {
                    try { b.OnStateEnter(this, info, 0); }
                    catch (Exception ex) { Debug.LogException(ex); }
                    if (this == null || mRun != run) return;
                }
            }
            float from = mTime, to = Mathf.Min(clip.length, mTime + dt * speed);
            mTime = to;
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time > to) break;
                if (e.time < from || (e.time == from && !first)) continue;
                gameObject.SendMessage(e.functionName, e.stringParameter);
                if (this == null || mRun != run) return;
            }
            // A finished clip leaves nothing playing; in Unity the Animator stays in the state,
            // looping the clip if it loops, until a transition leaves it.
            if (mTime >= clip.length) mClip = null;
        }

        List<StateMachineBehaviour> BehavioursOf(string clip)
        {
            if (!mBehaviours.TryGetValue(clip, out var list))
            {
                list = new List<StateMachineBehaviour>();
                if (mBehaviourNames.TryGetValue(clip, out string[] names))
                    foreach (string n in names)
                    {
                        Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n)).FirstOrDefault(x => x != null);
                        if (t == null) Debug.LogError("Animator " + name + ": unknown state behaviour " + n);
                        else list.Add((StateMachineBehaviour)Activator.CreateInstance(t, true));
                    }
                mBehaviours[clip] = list;
            }
            return list;
        }

        /// <summary>A clone shares the clip assets but starts with its own, idle state.</summary>
        protected internal override void OnCloned(Component source)
        {
            base.OnCloned(source);
            mParams = new Dictionary<string, object>();
            mBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
            mClip = null;
            mHooked = false;
        }

        /// <summary>`name=length` clips separated by commas, each followed by any number of
        /// `@time:Function(parameter)` events and `>BehaviourType` state behaviours.</summary>
        protected internal override void ApplyViewArgs(string args)
        {
            var clips = new List<AnimationClip>();
            foreach (string item in SplitTop(args, ','))
            {
                int eq = item.IndexOf('=');
                if (eq < 0) throw new FormatException("Animator clip needs name=length: " + item);
                var clip = new AnimationClip { name = item.Substring(0, eq).Trim() };
                var behaviours = new List<string>();
                List<string> parts = SplitTop(item.Substring(eq + 1), '@', '>');
                clip.length = Num(parts[0]);
                foreach (string p in parts.Skip(1))
                {
                    if (p[0] == '>') { behaviours.Add(p.Substring(1).Trim()); continue; }
                    int colon = p.IndexOf(':'), open = p.IndexOf('(');
                    var e = new AnimationEvent { time = Num(p.Substring(1, colon - 1)) };
                    e.functionName = (open < 0 ? p.Substring(colon + 1) : p.Substring(colon + 1, open - colon - 1)).Trim();
                    if (open >= 0) e.stringParameter = p.Substring(open + 1, p.LastIndexOf(')') - open - 1);
                    clip.AddEvent(e);
                }
                if (behaviours.Count > 0) mBehaviourNames[clip.name] = behaviours.ToArray();
                clips.Add(clip);
            }
            mController = new RuntimeAnimatorController { name = gameObject.name, mClips = clips.ToArray() };
        }

        static float Num(string s) => float.Parse(s.Trim(), CultureInfo.InvariantCulture);

        /// <summary>Splits at the separators that lie outside parentheses; with several separators
        /// each later part keeps its separator in front.</summary>
        static List<string> SplitTop(string s, params char[] seps)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && seps.Contains(c))
                {
                    parts.Add(s.Substring(start, i - start));
                    start = seps.Length == 1 ? i + 1 : i;
                }
            }
            parts.Add(s.Substring(start));
            return parts.Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }
    }
}
