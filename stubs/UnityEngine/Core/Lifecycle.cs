// Plain stand-in for Unity's engine part: the player loop (Awake/OnEnable/Start/Update..., destruction, Invoke).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int suspended;

        // Instance method by name and parameter count, any visibility, most derived first (cached per type).
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo c in t.GetMethods(flags))
                {
                    if (c.Name == name && !c.IsGenericMethodDefinition && c.GetParameters().Length == argc) { m = c; break; }
                }
            }
            return methods[(type, name, argc)] = m;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return;
            object r = Call(mb, m, args.Length == 0 ? null : args);
            if (r is System.Collections.IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
        }

        // Brings one component in line with its object's state: Awake once active, OnEnable/OnDisable as it changes.
        internal static void Sync(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || suspended > 0) return;
            bool active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                live.Add(mb);
                Message(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool on = active && mb.enabled && mb.go.activeInHierarchy;
            if (on && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Message(mb, "OnEnable");
            }
            else if (!on && mb.onEnabled)
            {
                mb.onEnabled = false;
                Message(mb, "OnDisable");
                if (!mb.go.activeInHierarchy) Coroutine.StopAll(mb, null);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Sync(c);
            foreach (Transform t in go.tr.children.ToArray()) SyncTree(t.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.activeFlag = false;
                    SyncTree(go);
                }
                MarkDestroyed(go);
                go.tr.Detach();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled) b.enabled = false;
                Finish(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Finish(c);
            foreach (Transform t in go.tr.children.ToArray()) MarkDestroyed(t.gameObject);
            go.destroyed = true;
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                Message(mb, "OnDestroy");
                Coroutine.StopAll(mb, null);
                Invoker.Cancel(mb, null);
            }
            c.destroyed = true;
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (mb.onEnabled && !mb.destroyed) yield return mb;
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Running())
                {
                    if (mb.started) continue;
                    mb.started = any = true;
                    Message(mb, "Start");
                }
                if (!any) return;
            }
        }

        static void RunAll(string name)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started && mb.onEnabled && !mb.destroyed) Message(mb, name);
            }
        }

        internal static void Broadcast(string name, bool value)
        {
            foreach (MonoBehaviour mb in Running()) Message(mb, name, value);
        }

        static float fixedAccum;

        internal static void Frame(float dt, Action<float> hooks)
        {
            Time.Advance(dt);
            Input.NextFrame();
            SceneManagement.SceneManager.ProcessPending();
            RunStarts();
            fixedAccum += Time.deltaTime;
            for (int n = 0; fixedAccum >= Time.fixedDeltaTime; n++)
            {
                if (n == 100) { fixedAccum = 0f; break; }
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                RunAll("FixedUpdate");
                Rigidbody.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            RunAll("Update");
            Invoker.Run();
            Coroutine.RunAll();
            foreach (Action<float> hook in hooks?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    hook(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            RunAll("LateUpdate");
            foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                pendingDestroy.Remove(p);
                if (!p.Key.destroyed) DestroyNow(p.Key);
            }
            live.RemoveAll(mb => mb.destroyed);
        }

        internal static void ResetAll()
        {
            foreach (GameObject root in SceneManagement.SceneManager.roots.ToArray()) DestroyNow(root);
            SceneManagement.SceneManager.roots.Clear();
            live.Clear();
            pendingDestroy.Clear();
            fixedAccum = 0f;
            suspended = 0;
            Invoker.Clear();
            Coroutine.Clear();
        }
    }

    internal static class Invoker
    {
        class Entry { public MonoBehaviour mb; public string name; public float due, rate; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour mb, string name, float time, float rate)
        {
            entries.Add(new Entry { mb = mb, name = name, due = Time.time + time, rate = rate });
        }
        internal static void Cancel(MonoBehaviour mb, string name)
        {
            entries.RemoveAll(e => e.mb == (object)mb && (name == null || e.name == name));
        }
        internal static bool Has(MonoBehaviour mb, string name)
        {
            return entries.Exists(e => e.mb == (object)mb && (name == null || e.name == name));
        }
        internal static void Clear() { entries.Clear(); }

        internal static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (!entries.Contains(e) || e.due > Time.time) continue;
                if (e.mb.destroyed) { entries.Remove(e); continue; }
                if (e.rate > 0f) e.due += e.rate;
                else entries.Remove(e);
                MethodInfo m = Lifecycle.FindMethod(e.mb.GetType(), e.name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
                    continue;
                }
                Lifecycle.Call(e.mb, m);
            }
        }
    }

    public static class Time
    {
        static float _timeScale = 1f, _fixed = 0.02f;
        internal static bool inFixed;
        static float _dt, _udt;

        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixed ? _fixed : _dt; } }
        public static float unscaledDeltaTime { get { return _udt; } }
        public static float fixedDeltaTime { get { return _fixed; } set { _fixed = Math.Max(0.0001f, value); } }
        public static float timeScale { get { return _timeScale; } set { _timeScale = Math.Max(0f, value); } }

        internal static void Advance(float unscaledDt)
        {
            _udt = unscaledDt;
            _dt = unscaledDt * _timeScale;
            time += _dt;
            realtimeSinceStartup += unscaledDt;
            frameCount++;
        }
        internal static void Reset()
        {
            time = realtimeSinceStartup = _dt = _udt = 0f;
            frameCount = 0;
            _timeScale = 1f;
            _fixed = 0.02f;
            inFixed = false;
        }
    }

    /// <summary>The host's side of the player loop: it steps frames and delivers scenes, keys and focus.</summary>
    public static partial class EngineHost
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Invoked once per frame after Update and before LateUpdate with the scaled deltaTime.</summary>
        public static event Action<float> FrameHooks;
        /// <summary>Engine stand-in parts clear their own static state here (called by Reset).</summary>
        internal static event Action ResetHooks;

        public static void Step(float unscaledDt) { Lifecycle.Frame(unscaledDt, FrameHooks); }
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        internal static Action SceneBuilder(string name) { return scenes.TryGetValue(name, out Action a) ? a : null; }
        public static void PressKey(string key) { Input.Press(key); }
        public static void Focus(bool hasFocus) { Lifecycle.Broadcast("OnApplicationFocus", hasFocus); }
        public static void Pause(bool paused) { Lifecycle.Broadcast("OnApplicationPause", paused); }

        /// <summary>Destroys every object and clears the engine's static state (registered scenes stay).</summary>
        public static void Reset()
        {
            Lifecycle.ResetAll();
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
            ResetHooks?.Invoke();
        }
    }
}
