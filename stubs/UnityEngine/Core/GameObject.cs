// Plain stand-in for Unity's engine part GameObject: components, activation, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true, dontDestroy, assetRoot;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }
        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            assetRoot = asset;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            if (!asset) SceneManagement.SceneManager.roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { return activeFlag && (tr.parent == null ? !assetRoot && !destroyed : tr.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Lifecycle.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return Transform.MakeRect(this);
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (need != null && GetComponent(need) == null) AddComponent(need);
                }
            }
            // A Transform type would be created and attached as one more component here; Unity
            // refuses a second Transform and logs an error.
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serialization.FillNulls(c);
            Lifecycle.Sync(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.IsAssetActive()) return;
            foreach (Component c in t.gameObject.components) if (c is T x) list.Add(x);
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, list);
        }
        // Objects inside a loaded prefab asset count as active when their own flags are (for bakes).
        internal bool IsAssetActive()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeFlag) return false;
                if (t.parent == null) return t.gameObject.assetRoot;
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy && !t.gameObject.IsAssetActive()) continue;
                foreach (Component c in t.gameObject.components) if (c is T x) return x;
            }
            return default(T);
        }

        // Calls methodName (with value, or without parameters) on every MonoBehaviour here; an error when none has it.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = Lifecycle.FindMethod(mb.GetType(), methodName, 1);
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    received = true;
                    Type pt = m.GetParameters()[0].ParameterType;
                    Lifecycle.Call(mb, m, new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) });
                }
                else if ((m = Lifecycle.FindMethod(mb.GetType(), methodName, 0)) != null)
                {
                    received = true;
                    Lifecycle.Call(mb, m);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string first = cut < 0 ? path : path.Substring(0, cut);
                foreach (GameObject root in SceneManagement.SceneManager.roots.ToArray())
                {
                    if (root.name != first || !root.activeInHierarchy) continue;
                    Transform t = cut < 0 ? root.tr : root.tr.Find(path.Substring(cut + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject root in SceneManagement.SceneManager.roots.ToArray())
            {
                Transform t = FindActive(root.tr, name);
                if (t != null) return t.gameObject;
            }
            return null;
        }
        static Transform FindActive(Transform t, string name)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            if (t.gameObject.name == name) return t;
            foreach (Transform child in t.children)
            {
                Transform r = FindActive(child, name);
                if (r != null) return r;
            }
            return null;
        }
    }
}
