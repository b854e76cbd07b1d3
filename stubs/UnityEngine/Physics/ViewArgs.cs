// Plain stand-in helper: applies a view's component arguments (`size=1,2,1, center=0,1,0`) to the engine component's fields/properties.
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class ViewArgs
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Apply(object target, string args)
        {
            if (string.IsNullOrWhiteSpace(args)) return;
            foreach (string part in Regex.Split(args.Trim(), @",\s*(?=[A-Za-z_]\w*\s*=)"))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = part.Substring(0, eq).Trim(), val = part.Substring(eq + 1).Trim();
                const BindingFlags F = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
                Type t = target.GetType();
                if (t.GetProperty(key, F) is PropertyInfo p && p.CanWrite) p.SetValue(target, Parse(p.PropertyType, val));
                else if (t.GetField(key, F) is FieldInfo f) f.SetValue(target, Parse(f.FieldType, val));
                else throw new ArgumentException("Unknown argument '" + key + "' for " + t.Name);
            }
        }

        static float F(string s) => float.Parse(s.Trim(), Inv);

        static object Parse(Type t, string v)
        {
            string[] c = v.Split(',');
            if (t == typeof(float)) return F(v);
            if (t == typeof(int)) return int.Parse(v, Inv);
            if (t == typeof(bool)) return bool.Parse(v);
            if (t == typeof(string)) return v;
            if (t.IsEnum) return Enum.Parse(t, v, true);
            if (t == typeof(Vector3)) return c.Length == 1 ? Vector3.one * F(v) : new Vector3(F(c[0]), F(c[1]), c.Length > 2 ? F(c[2]) : 0f);
            if (t == typeof(Vector2)) return new Vector2(F(c[0]), F(c[1]));
            throw new ArgumentException("Cannot parse '" + v + "' as " + t.Name);
        }
    }
}
