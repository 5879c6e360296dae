// Stand-in engine serialization rules: which fields Unity would serialize, their defaults, and copying them for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly Engine = typeof(Object).Assembly;

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(GameObject);
        }

        public static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineBase(t))
                    continue;
                bool engine = t.Assembly == Engine;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (engine)
                    {
                        if (t == typeof(Transform) && (f.Name == "_parent" || f.Name == "_children"))
                            continue;
                    }
                    else if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !IsSerializable(f.FieldType))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            return _fields[type] = list.ToArray();
        }

        public static bool IsSerializable(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsElement(t.GetGenericArguments()[0]);
            return IsElement(t);
        }

        static bool IsElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            // Any non-generic struct counts as serializable here, even without [Serializable],
            // whereas Unity needs that attribute on a custom struct and serializes only its own
            // built-in structs without it.
            if (t.IsValueType)
                return !t.IsGenericType || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        public static void InitDefaults(object target)
        {
            InitDefaults(target, 0);
        }

        static void InitDefaults(object target, int depth)
        {
            // Nested defaults are filled only down to depth 7 here, so a class instance created at
            // depth 8 keeps null fields, while Unity's serialization depth limit is 10.
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == Engine || f.GetValue(target) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, NewInstance(t));
                else if (IsSerializableClass(t))
                {
                    object value = NewInstance(t);
                    InitDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        public static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case UnityEventBase _:
                    // The copy gets a new, empty event here, whereas a clone made by Unity's
                    // Instantiate keeps the original's persistent listeners.
                    return NewInstance(value.GetType());
                case Array a:
                {
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        copy.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return copy;
                }
                case IDictionary d:
                {
                    var copy = (IDictionary)NewInstance(d.GetType());
                    foreach (DictionaryEntry e in d)
                        copy[e.Key] = Copy(e.Value, map, depth);
                    return copy;
                }
                case IList l when value.GetType().IsGenericType:
                {
                    var copy = (IList)NewInstance(l.GetType());
                    foreach (object item in l)
                        copy.Add(Copy(item, map, depth));
                    return copy;
                }
            }
            Type t = value.GetType();
            if (t.IsValueType || !IsSerializableClass(t) || depth > 7)
                return value;
            object clone = NewInstance(t);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
