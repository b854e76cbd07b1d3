// Plain stand-in for Unity's engine part UnityEngine.SceneManagement: scenes come from builders the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Check(sceneName)) pending.Add((sceneName, mode, null));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Check(sceneName)) return null;
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        static bool Check(string sceneName)
        {
            if (EngineHost.SceneBuilder(sceneName ?? "") != null) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        // Loads requested scenes at the start of the next frame, as Unity does.
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var p = pending[0];
                pending.RemoveAt(0);
                Load(p.name, p.mode);
                if (p.op != null) p.op.isDone = true;
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in roots.ToArray())
                {
                    if (!root.dontDestroy) Lifecycle.DestroyNow(root);
                }
            }
            Lifecycle.suspended++;
            try
            {
                EngineHost.SceneBuilder(name)();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Lifecycle.suspended--;
            }
            foreach (GameObject root in roots.ToArray()) Lifecycle.SyncTree(root);
        }

        internal static void Reset()
        {
            pending.Clear();
        }
    }
}
