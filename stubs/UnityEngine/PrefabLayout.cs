// Stand-in for the Unity engine's prefabs. Not a Unity class: reads a prefab layout (res/bundles/<bundle>/<name>.prefab)
// into a GameObject asset. First line "Name: Comp1 Comp2", then "path/below/root: Comp Type.field=value ..." lines.
// Values: numbers, bools, enums, strings ("quoted" when they hold spaces), x,y[,z] vectors, colours as hex,
// @path for an object or component of the same prefab (@ alone is the root), lists comma-separated, a material by its
// name (MeshRenderer.materials=body,sticker). A "quoted" path keeps spaces at the ends of names.
// A call kept by the UI (EventDelegate): @path:Type.Method, or @path:Type.Method(@other) to pass an object of the prefab,
// or @path:Type.Method(@other:Type.member) to pass a field or property of one (@Btn:GameObject.name).
// GameObject.active=false leaves an object inactive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class PrefabLayout
    {
        static Dictionary<string, Type> s_dicTypes;
        static readonly Regex s_token = new Regex("\\S+?=\"[^\"]*\"|\\S+");

        public static Type FindType(string name)
        {
            if (s_dicTypes == null)
            {
                s_dicTypes = new Dictionary<string, Type>();
                foreach (Type t in typeof(GameObject).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsGenericTypeDefinition))
                {
                    s_dicTypes[t.FullName.Replace('+', '.')] = t;
                    if (!s_dicTypes.ContainsKey(t.Name) || t.Namespace == null) s_dicTypes[t.Name] = t;
                }
            }
            return s_dicTypes.TryGetValue(name, out Type r) ? r : null;
        }

        public static GameObject Parse(string layout)
        {
            GameObject root = null;
            var settings = new List<(GameObject, string)>();
            foreach (string raw in layout.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int colon = line.IndexOf(": ", StringComparison.Ordinal);
                string path = (colon < 0 ? line.TrimEnd(':') : line.Substring(0, colon)).Trim();
                if (path.Length >= 2 && path[0] == '"' && path[path.Length - 1] == '"') path = path.Substring(1, path.Length - 2);
                GameObject go;
                if (root == null) go = root = new GameObject(path, true);
                else go = Child(root, path);
                if (colon < 0) continue;
                foreach (Match m in s_token.Matches(line.Substring(colon + 2)))
                {
                    if (m.Value.Contains('=')) { settings.Add((go, m.Value)); continue; }
                    Type t = FindType(m.Value) ?? throw new ArgumentException("prefab layout: no component type " + m.Value);
                    if (t == typeof(Transform) || go.GetComponent(t) != null) continue;
                    go.AddComponent(t);
                }
            }
            foreach (var (go, s) in settings) Apply(root, go, s);
            return root;
        }

        static GameObject Child(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform c = t.Find(part);
                if (c == null)
                {
                    c = new GameObject(part, true).transform;
                    c.SetParent(t, false);
                }
                t = c;
            }
            return t.gameObject;
        }

        static void Apply(GameObject root, GameObject go, string setting)
        {
            int eq = setting.IndexOf('=');
            string lhs = setting.Substring(0, eq), value = setting.Substring(eq + 1);
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"') value = value.Substring(1, value.Length - 2);
            int dot = lhs.LastIndexOf('.');
            string typeName = lhs.Substring(0, dot), member = lhs.Substring(dot + 1);
            if (typeName == "GameObject" && member == "active") { go.m_bActiveSelf = bool.Parse(value); return; }
            Type type = typeName == "GameObject" ? typeof(GameObject) : FindType(typeName);
            object target = type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            if (target == null) throw new ArgumentException("prefab layout: " + go.name + " has no " + typeName);
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, flags);
                if (f != null) { f.SetValue(target, Convert(root, value, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(root, value, p.PropertyType)); return; }
            }
            throw new ArgumentException("prefab layout: " + typeName + " has no member " + member);
        }

        static readonly Regex s_call = new Regex(@"^(@[^:]*):([\w.]+)\.(\w+)(?:\((@[^)]*)\))?$");
        static EventDelegate Call(GameObject root, string value)
        {
            Match m = s_call.Match(value);
            Type t = m.Success ? FindType(m.Groups[2].Value) : null;
            if (t == null) throw new ArgumentException("prefab layout: bad call " + value);
            var target = (MonoBehaviour)Convert(root, m.Groups[1].Value, t);
            if (!m.Groups[4].Success) return new EventDelegate(target, m.Groups[3].Value);
            MethodInfo method = null;
            for (Type b = t; b != null && method == null; b = b.BaseType)
                method = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == m.Groups[3].Value && x.GetParameters().Length == 1);
            if (method == null) throw new ArgumentException("prefab layout: " + t.Name + " has no method " + m.Groups[3].Value + " with one parameter");
            string[] param = m.Groups[4].Value.Split(':');
            if (param.Length == 2)
            {
                int dot = param[1].LastIndexOf('.');
                Type pt = param[1].Substring(0, dot) == "GameObject" ? typeof(GameObject) : FindType(param[1].Substring(0, dot));
                return new EventDelegate(target, m.Groups[3].Value, (Object)Convert(root, param[0], pt), param[1].Substring(dot + 1));
            }
            return new EventDelegate(target, m.Groups[3].Value, (Object)Convert(root, m.Groups[4].Value, method.GetParameters()[0].ParameterType));
        }

        static object Convert(GameObject root, string value, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return value.Replace("\\n", "\n");
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                float[] v = value.Split(',').Select(s => float.Parse(s, inv)).ToArray();
                var r = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
                return type == typeof(Vector2) ? (object)(Vector2)r : r;
            }
            if (type == typeof(Color))
            {
                Color.TryParseHexString(value, out Color c);
                return c;
            }
            if (type == typeof(EventDelegate)) return Call(root, value);
            // The material is made new, with no shader and only its name set, whereas a Unity
            // prefab refers to a shared material asset.
            if (type == typeof(Material)) return new Material((Shader)null) { name = value };
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value == "null") return null;
                Transform t = value == "@" ? root.transform : root.transform.Find(value.Substring(1));
                if (t == null) throw new ArgumentException("prefab layout: no object " + value);
                if (type == typeof(GameObject)) return t.gameObject;
                return t.gameObject.GetComponent(type) ?? throw new ArgumentException("prefab layout: " + value + " has no " + type.Name);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] parts = value.Length == 0 ? new string[0] : value.Split(e == typeof(string) ? '|' : ',');
                IList list = type.IsArray ? Array.CreateInstance(e, parts.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < parts.Length; i++)
                {
                    object v = Convert(root, parts[i], e);
                    if (type.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            return System.Convert.ChangeType(value, type, inv);
        }
    }
}
