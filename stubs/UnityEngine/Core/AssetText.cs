// Stand-in asset reader for Resources: parses the plain-text prefab and asset format of the project into objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class AssetText
    {
        static readonly Dictionary<(string, Type), Type> _types = new Dictionary<(string, Type), Type>();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Parse(string path, string[] lines, List<Object> assets)
        {
            // In this stub, assets come from the text lines of a Resources .txt file, as a '!Type'
            // asset list or an indented prefab outline, unlike Unity, which loads assets
            // serialized into the build and returns a .txt file only as a TextAsset.
            string[] body = lines.Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("//")).ToArray();
            if (body.Length > 0 && body[0].TrimStart().StartsWith("!"))
                ParseAssets(path, body, assets);
            else
                ParsePrefab(path, body, assets);
        }

        static void ParseAssets(string path, string[] lines, List<Object> assets)
        {
            string fileName = path.Substring(path.LastIndexOf('/') + 1);
            Object current = null;
            foreach (string line in lines)
            {
                string t = line.Trim();
                if (t.StartsWith("!"))
                {
                    Type type = FindType(t.Substring(1).Trim(), typeof(Object)) ?? throw Error(path, "unknown type " + t);
                    current = (Object)NewInstance(type);
                    if (current is ScriptableObject)
                        Serial.InitDefaults(current);
                    current._name = fileName;
                    assets.Add(current);
                    continue;
                }
                int eq = t.IndexOf('=');
                if (eq < 0)
                    throw Error(path, "expected 'field = value': " + t);
                SetMember(current, t.Substring(0, eq).Trim(), t.Substring(eq + 1), path, null);
            }
            foreach (Object a in assets)
            {
                if (a is ScriptableObject)
                {
                    EngineHost.Send(a, "Awake");
                    EngineHost.Send(a, "OnEnable");
                }
            }
        }

        static void ParsePrefab(string path, string[] lines, List<Object> assets)
        {
            var stack = new List<GameObject>();
            var pending = new List<(object target, string member, string raw)>();
            GameObject root = null;
            foreach (string line in lines)
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string body = line.Trim();
                int colon = IndexOutside(body, ':');
                string name = (colon < 0 ? body : body.Substring(0, colon)).Trim();
                string comps = colon < 0 ? "" : body.Substring(colon + 1);
                bool inactive = name.EndsWith("-");
                if (inactive)
                    name = name.Substring(0, name.Length - 1).TrimEnd();
                var go = new GameObject(name, true) { _activeSelf = !inactive };
                if (depth == 0)
                {
                    if (root != null)
                        throw Error(path, "a prefab has one root object");
                    root = go;
                }
                else
                {
                    if (depth > stack.Count)
                        throw Error(path, "bad indentation: " + line);
                    Transform parent = stack[depth - 1]._transform;
                    go._transform._parent = parent;
                    parent._children.Add(go._transform);
                }
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                var claimed = new HashSet<Component>();
                foreach (string entry in SplitTop(comps, ','))
                {
                    string c = entry.Trim();
                    if (c.Length == 0)
                        continue;
                    int paren = c.IndexOf('(');
                    string typeName = (paren < 0 ? c : c.Substring(0, paren)).Trim();
                    string args = paren < 0 ? "" : c.Substring(paren + 1, c.LastIndexOf(')') - paren - 1);
                    object target;
                    if (typeName == "GameObject")
                    {
                        target = go;
                    }
                    else
                    {
                        Type type = FindType(typeName, typeof(Component)) ?? throw Error(path, "unknown component " + typeName);
                        Component existing = go._components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x));
                        Component comp = typeof(Transform).IsAssignableFrom(type) ? go.AddComponentRaw(type) : existing ?? go.AddComponent(type);
                        claimed.Add(comp);
                        target = comp;
                    }
                    foreach (string arg in SplitTop(args, ','))
                    {
                        int eq = arg.IndexOf('=');
                        if (eq > 0)
                            pending.Add((target, arg.Substring(0, eq).Trim(), arg.Substring(eq + 1)));
                    }
                }
            }
            if (root == null)
                throw Error(path, "empty prefab");
            assets.Add(root);
            foreach (var p in pending)
                SetMember(p.target, p.member, p.raw, path, root);
        }

        static Exception Error(string path, string message)
        {
            return new FormatException("Resources/" + path + ".txt: " + message);
        }

        static void SetMember(object target, string member, string raw, string path, GameObject root)
        {
            if (target == null)
                throw Error(path, "a field before the first !Type line");
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags);
                // Unlike Unity serialization, this sets a public field even when it is marked
                // NonSerialized or is readonly.
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    f.SetValue(target, Convert(raw, f.FieldType, path, root));
                    return;
                }
            }
            // When no field matches, any public writable property with that name is set here,
            // while Unity never serializes properties.
            PropertyInfo p = target.GetType().GetProperties().FirstOrDefault(x => x.Name == member && x.CanWrite);
            if (p == null)
                throw Error(path, target.GetType().Name + " has no field " + member);
            p.SetValue(target, Convert(raw, p.PropertyType, path, root));
        }

        static object Convert(string raw, Type type, string path, GameObject root)
        {
            raw = raw.Trim();
            if (raw == "null")
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return Unquote(raw);
            if (type == typeof(bool))
                return bool.Parse(raw);
            if (type.IsEnum)
            {
                if (long.TryParse(raw, out long n))
                    return Enum.ToObject(type, n);
                return Enum.Parse(type, raw.Replace('|', ','), true);
            }
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(double.Parse(raw.TrimEnd('f', 'F'), Inv), type, Inv);
            if (type.IsArray)
            {
                List<string> items = ParseList(raw, path);
                Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    a.SetValue(Convert(items[i], type.GetElementType(), path, root), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (string item in ParseList(raw, path))
                    list.Add(Convert(item, type.GetGenericArguments()[0], path, root));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return Reference(raw, type, path, root);
            if (raw.StartsWith("(") && raw.EndsWith(")"))
            {
                List<string> parts = SplitTop(raw.Substring(1, raw.Length - 2), ',');
                foreach (ConstructorInfo ctor in type.GetConstructors())
                {
                    ParameterInfo[] ps = ctor.GetParameters();
                    if (ps.Length == parts.Count && ps.All(x => x.ParameterType.IsPrimitive))
                        return ctor.Invoke(ps.Select((x, i) => Convert(parts[i], x.ParameterType, path, root)).ToArray());
                }
            }
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name == "op_Implicit" && m.ReturnType == type)
                {
                    Type from = m.GetParameters()[0].ParameterType;
                    if (from.IsPrimitive || from == typeof(string))
                        return m.Invoke(null, new[] { Convert(raw, from, path, root) });
                }
            }
            throw Error(path, "cannot read '" + raw + "' as " + type.Name);
        }

        static object Reference(string raw, Type type, string path, GameObject root)
        {
            if (raw.StartsWith("@"))
            {
                Object asset = Resources.Load(raw.Substring(1).Trim(), type);
                if (asset == null)
                    Debug.LogWarning("Resources/" + path + ".txt: no " + type.Name + " at " + raw);
                return asset;
            }
            if (raw.StartsWith("#"))
            {
                if (root == null)
                    throw Error(path, "'#' references are for prefabs only");
                string p = raw.Substring(1).Trim();
                Transform t = p == "." ? root._transform : root._transform.Find(p);
                if (t == null && p.StartsWith(root._name + "/"))
                    t = root._transform.Find(p.Substring(root._name.Length + 1));
                if (t == null)
                    throw Error(path, "no object " + raw);
                return Adapt(t._gameObject, type);
            }
            if (typeof(Sprite).IsAssignableFrom(type))
            {
                // A Sprite given as a plain string becomes a new Sprite that holds only that name,
                // with no texture or rect. In Unity, a sprite reference points at an imported
                // sprite asset.
                var sprite = (Object)NewInstance(type);
                sprite._name = Unquote(raw);
                return sprite;
            }
            throw Error(path, "cannot read '" + raw + "' as " + type.Name);
        }

        internal static Object Adapt(Object o, Type type)
        {
            if (o == null)
                return null;
            if (type.IsInstanceOfType(o))
                return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type))
                return g.GetComponent(type);
            if (o is Component c)
                return type == typeof(GameObject) ? c._gameObject : typeof(Component).IsAssignableFrom(type) ? c._gameObject.GetComponent(type) : null;
            return null;
        }

        static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static Type FindType(string name, Type baseType)
        {
            if (_types.TryGetValue((name, baseType), out Type found))
                return found;
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                if (pass == 1)
                    LoadReferences();
                Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                found = asms.Select(a => a.GetType(name)).FirstOrDefault(t => t != null && baseType.IsAssignableFrom(t))
                    ?? asms.Where(a => !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
                        .SelectMany(Types).FirstOrDefault(t => t.Name == name && baseType.IsAssignableFrom(t));
            }
            if (found != null)
                _types[(name, baseType)] = found;
            return found;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        static void LoadReferences()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null)
                return;
            foreach (AssemblyName n in entry.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(n);
                }
                catch (Exception)
                {
                }
            }
        }

        static string Unquote(string raw)
        {
            if (raw.Length < 2 || raw[0] != '"' || raw[raw.Length - 1] != '"')
                return raw;
            var sb = new StringBuilder();
            for (int i = 1; i < raw.Length - 1; i++)
            {
                char ch = raw[i];
                if (ch == '\\' && i + 1 < raw.Length - 1)
                {
                    ch = raw[++i];
                    sb.Append(ch == 'n' ? '\n' : ch == 't' ? '\t' : ch);
                }
                else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        static List<string> ParseList(string raw, string path)
        {
            if (!raw.StartsWith("[") || !raw.EndsWith("]"))
                throw Error(path, "expected [a, b, ...]: " + raw);
            string inner = raw.Substring(1, raw.Length - 2);
            return inner.Trim().Length == 0 ? new List<string>() : SplitTop(inner, ',');
        }

        static int IndexOutside(string s, char target)
        {
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '"' && (i == 0 || s[i - 1] != '\\'))
                    quoted = !quoted;
                else if (!quoted && s[i] == target)
                    return i;
            }
            return -1;
        }

        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (quoted)
                {
                    if (ch == '\\')
                        i++;
                    else if (ch == '"')
                        quoted = false;
                }
                else if (ch == '"')
                    quoted = true;
                else if (ch == '(' || ch == '[' || ch == '{')
                    depth++;
                else if (ch == ')' || ch == ']' || ch == '}')
                    depth--;
                else if (ch == sep && depth == 0)
                {
                    parts.Add(s.Substring(start, i - start));
                    start = i + 1;
                }
            }
            if (s.Trim().Length > 0)
                parts.Add(s.Substring(start));
            return parts;
        }
    }
}
