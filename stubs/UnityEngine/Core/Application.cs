// Stand-in for Unity's Application (engine stand-in): data folders chosen by environment settings, frame rate.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath => Folder("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "unity-persistent"));
        public static string streamingAssetsPath => Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
        /// <summary>
        /// This is always true here, while Unity reports false in edit mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        static string Folder(string name, string fallback)
        {
            string path = Setting(name, fallback);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
