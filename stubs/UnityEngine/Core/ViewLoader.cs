// Plain stand-in for Unity's engine part that deserializes prefabs: builds a GameObject tree from a text view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        class Node
        {
            public int depth, line;
            public string name;
            public Node parent;
            public GameObject go;
            public bool bake;
            public readonly List<(string type, string args)> comps = new List<(string, string)>();
            public readonly List<(string key, string value)> keys = new List<(string, string)>();
        }

        static Dictionary<string, Type> types;

        internal static GameObject Load(string[] lines, string path, Action<GameObject> loaded)
        {
            var nodes = new List<Node>();
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd();
                string text = raw.TrimStart();
                if (text.Length == 0 || text.StartsWith("//")) continue;
                Node n = ParseLine(text);
                n.line = i + 1;
                n.depth = (raw.Length - text.Length) / 2;
                if (nodes.Count == 0 ? n.depth != 0 : n.depth == 0)
                {
                    Error(path, n, "a view holds one root object at indent 0");
                    continue;
                }
                int pi = nodes.FindLastIndex(q => q.depth < n.depth);
                n.parent = pi >= 0 ? nodes[pi] : null;
                nodes.Add(n);
            }
            if (nodes.Count == 0) return null;

            bool rect = nodes.Exists(n => n.comps.Exists(c => IsUI(c.type)));
            foreach (Node n in nodes)
            {
                n.go = new GameObject(n.name, rect, true);
                if (n.parent != null)
                {
                    n.go.assetRoot = false;
                    n.go.tr.parentTr = n.parent.go.tr;
                    n.parent.go.tr.children.Add(n.go.tr);
                }
                foreach ((string type, string args) in n.comps)
                {
                    Type t = Find(type);
                    if (t == null) { Error(path, n, "unknown component " + type); continue; }
                    Component c = typeof(Transform).IsAssignableFrom(t) ? n.go.tr : n.go.GetComponent(t) ?? AddRaw(n.go, t);
                    if (args != null) c.ApplyViewArgs(args);
                }
            }
            GameObject root = nodes[0].go;
            Func<string, GameObject> byName = s => s.Contains("/") ? root.tr.Find(s)?.gameObject : nodes.Find(x => x.name == s)?.go;
            foreach (Node n in nodes)
            {
                foreach ((string key, string value) in n.keys)
                {
                    try
                    {
                        SetKey(n, key, value, byName);
                    }
                    catch (Exception e)
                    {
                        Error(path, n, key + "=" + value + ": " + e.Message);
                    }
                }
            }
            foreach (Node n in nodes)
            {
                foreach (Component c in n.go.components) Bind(c);
            }
            loaded(root);
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                if (!nodes[i].bake) continue;
                foreach (Component c in nodes[i].go.components.ToArray())
                {
                    if (!IsA(c.GetType(), "LoadDataTool")) continue;
                    try
                    {
                        c.GetType().GetMethod("UpdateModule", Type.EmptyTypes).Invoke(c, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
            }
            return root;
        }

        static void Error(string path, Node n, string message) { Debug.LogError("View " + path + " line " + n.line + ": " + message); }

        static Component AddRaw(GameObject go, Type t)
        {
            foreach (RequireComponent rc in t.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (need != null && !typeof(Transform).IsAssignableFrom(need) && go.GetComponent(need) == null) AddRaw(go, need);
                }
            }
            var c = (Component)Activator.CreateInstance(t, true);
            go.Attach(c);
            Serialization.FillNulls(c);
            return c;
        }

        static bool IsA(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name) return true;
            return false;
        }

        static bool IsUI(string typeName)
        {
            Type t = Find(typeName);
            for (; t != null; t = t.BaseType)
            {
                if (t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI" || t.Namespace == "UnityEngine.EventSystems") return true;
                if (t.Name.StartsWith("Canvas") && t.Namespace == "UnityEngine") return true;
            }
            return false;
        }

        // Component types by simple name in all loaded assemblies; the game's own win over the engine's.
        internal static Type Find(string name)
        {
            if (types == null || !types.ContainsKey(name))
            {
                types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in all)
                    {
                        if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
                        if (!types.ContainsKey(t.Name) || a != Serialization.engine) types[t.Name] = t;
                    }
                }
            }
            return types.TryGetValue(name, out Type found) ? found : null;
        }

        static Node ParseLine(string text)
        {
            var n = new Node();
            int open = IndexOutsideQuotes(text, '[');
            string tail;
            if (open >= 0)
            {
                n.name = text.Substring(0, open).Trim();
                int close = Matching(text, open);
                foreach (string c in SplitTop(text.Substring(open + 1, close - open - 1), ','))
                {
                    string s = c.Trim();
                    if (s.Length == 0) continue;
                    int p = s.IndexOf('(');
                    n.comps.Add(p < 0 ? (s, null) : (s.Substring(0, p).Trim(), s.Substring(p + 1, s.LastIndexOf(')') - p - 1)));
                }
                tail = text.Substring(Math.Min(text.Length, close + 1));
            }
            else
            {
                List<string> tokens = Tokens(text);
                int k = tokens.FindIndex(t => t.Contains("="));
                if (k < 0) k = tokens.Count > 1 && tokens[tokens.Count - 1] == "bake" ? tokens.Count - 1 : tokens.Count;
                n.name = string.Join(" ", tokens.Take(k));
                tail = string.Join(" ", tokens.Skip(k));
            }
            foreach (string t in Tokens(tail))
            {
                int eq = t.IndexOf('=');
                if (eq < 0) { if (t == "bake") n.bake = true; continue; }
                n.keys.Add((t.Substring(0, eq), Unquote(t.Substring(eq + 1))));
            }
            return n;
        }

        static int IndexOutsideQuotes(string s, char c)
        {
            bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '"') q = !q;
                else if (!q && s[i] == c) return i;
            }
            return -1;
        }

        static int Matching(string s, int open)
        {
            int depth = 0;
            bool q = false;
            for (int i = open; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') q = !q;
                if (q) continue;
                if (c == '[' || c == '(') depth++;
                if ((c == ']' || c == ')') && --depth == 0) return i;
            }
            return s.Length;
        }

        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') q = !q;
                if (q) continue;
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        static List<string> Tokens(string s)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool q = false;
            foreach (char c in s)
            {
                if (c == '"') q = !q;
                if (!q && char.IsWhiteSpace(c))
                {
                    if (sb.Length > 0) { list.Add(sb.ToString()); sb.Clear(); }
                    continue;
                }
                sb.Append(c);
            }
            if (sb.Length > 0) list.Add(sb.ToString());
            return list;
        }

        static string Unquote(string s)
        {
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        static void SetKey(Node n, string key, string value, Func<string, GameObject> byName)
        {
            GameObject go = n.go;
            switch (key)
            {
                case "active": go.activeFlag = bool.Parse(value); return;
                case "layer": go.layer = int.Parse(value, CultureInfo.InvariantCulture); return;
                case "static": go.isStatic = bool.Parse(value); return;
                case "pos": go.tr.localPosition = Vec(value); return;
                case "rot": go.tr.localRotation = Quaternion.Euler(Vec(value)); return;
                case "scale": go.tr.localScale = value.Contains(",") ? Vec(value) : Vector3.one * Float(value); return;
                case "bake": n.bake = bool.Parse(value); return;
            }
            int dot = key.IndexOf('.');
            if (dot < 0) throw new FormatException("unknown key");
            string typeName = key.Substring(0, dot), member = key.Substring(dot + 1);
            Component c = go.components.Find(x => IsA(x.GetType(), typeName)) ?? throw new FormatException("no component " + typeName);
            FieldInfo f = AssetJson.FindField(c.GetType(), member);
            if (f != null) { f.SetValue(c, Parse(value, f.FieldType, byName)); return; }
            PropertyInfo p = c.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p == null || !p.CanWrite) throw new FormatException("no member " + member);
            p.SetValue(c, Parse(value, p.PropertyType, byName));
        }

        static float Float(string s) { return float.Parse(s.Trim(), CultureInfo.InvariantCulture); }
        static Vector3 Vec(string s) { return (Vector3)Parse(s, typeof(Vector3), null); }

        // View/asset value text -> value of type t (numbers, bools, enums, x,y,z structs, a;b;c lists, @path, #name).
        internal static object Parse(string s, Type t, Func<string, GameObject> byName)
        {
            s = Unquote(s.Trim());
            if (t == typeof(string)) return s;
            if (s == "null" && !t.IsValueType) return null;
            if (t.IsEnum) return Enum.Parse(t, s.Replace('|', ','), true);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            Type el = Serialization.ElementType(t);
            if (el != null)
            {
                string[] items = s.Length == 0 ? new string[0] : s.Split(';');
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(el, items.Length);
                    for (int i = 0; i < items.Length; i++) a.SetValue(Parse(items[i], el, byName), i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (string item in items) list.Add(Parse(item, el, byName));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (s.StartsWith("#")) return AsType(byName?.Invoke(s.Substring(1)) ?? throw new FormatException("no object " + s), t);
                if (!s.StartsWith("@")) throw new FormatException("object values are @path or #name");
                string path = s.Substring(1);
                bool view = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
                return view ? AsType(Resources.Load<GameObject>(path), t) : Resources.Load(path, t);
            }
            if (t.IsValueType)
            {
                object[] fs = s.Split(',').Select(x => (object)Float(x)).ToArray();
                ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == fs.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
                if (ctor != null) return ctor.Invoke(fs);
            }
            throw new FormatException("can't read '" + s + "' as " + t.Name);
        }

        static Object AsType(GameObject go, Type t)
        {
            if (go == null) return null;
            return t.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(t);
        }

        // A serialized object field left empty binds to the object of that name in the view (itself or a descendant).
        static void Bind(Component c)
        {
            foreach (FieldInfo f in Serialization.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || (f.GetValue(c) as Object) != null) continue;
                Transform found = FindBelow(c.transform, f.Name);
                if (found == null) continue;
                Object v = AsType(found.gameObject, t);
                if (v != null) f.SetValue(c, v);
            }
        }

        static Transform FindBelow(Transform t, string name)
        {
            if (t.gameObject.name == name) return t;
            foreach (Transform child in t.children)
            {
                Transform r = FindBelow(child, name);
                if (r != null) return r;
            }
            return null;
        }
    }
}
