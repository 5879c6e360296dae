// Stand-in for Unity's Resources (engine stand-in): loads the text assets under the Resources folder (env UNITY_RESOURCES_PATH), cached per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> _cache = new Dictionary<string, List<Object>>();

        internal static string Root
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(v) ? Path.Combine(AppContext.BaseDirectory, "Resources") : v;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            List<Object> assets = LoadFile(path);
            if (assets == null)
                return null;
            foreach (Object a in assets)
            {
                Object match = AssetText.Adapt(a, systemTypeInstance);
                if (match != null)
                    return match;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string clean = Clean(path);
            string dir = Path.Combine(Root, clean);
            var files = new List<string>();
            if (Directory.Exists(dir))
                files.AddRange(Directory.GetFiles(dir, "*.txt", SearchOption.AllDirectories));
            if (File.Exists(dir + ".txt"))
                files.Add(dir + ".txt");
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                foreach (Object a in LoadFile(rel.Substring(0, rel.Length - 4)))
                    if (AssetText.Adapt(a, typeof(T)) is T t)
                        found.Add(t);
            }
            return found.ToArray();
        }

        static string Clean(string path)
        {
            return path.Replace('\\', '/').Trim().Trim('/');
        }

        internal static List<Object> LoadFile(string path)
        {
            string clean = Clean(path);
            if (_cache.TryGetValue(clean, out List<Object> cached))
                return cached;
            // Only a file named after the path with a .txt ending is read, and AssetText turns its
            // lines into objects, whereas Unity's Resources loads assets of any kind.
            string file = Path.Combine(Root, clean + ".txt");
            if (!File.Exists(file))
                return null;
            var assets = new List<Object>();
            _cache[clean] = assets;
            try
            {
                AssetText.Parse(clean, File.ReadAllLines(file), assets);
            }
            catch
            {
                _cache.Remove(clean);
                throw;
            }
            return assets;
        }

        internal static void Reset()
        {
            _cache.Clear();
        }
    }
}
