// Stand-in for Unity's Input and KeyCode (engine stand-in): key state that the host sets between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two key codes are declared in this stub, while Unity's KeyCode enum lists every key.
    /// </summary>
    public enum KeyCode
    {
        Backspace = 8,
        Escape = 27
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> _downFrame = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();

        public static void SetKey(KeyCode key, bool held)
        {
            if (held && _held.Add(key))
                _downFrame[key] = EngineHost.InFrame ? Time.frameCount : Time.frameCount + 1;
            else if (!held)
                _held.Remove(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _downFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        internal static void Reset()
        {
            _downFrame.Clear();
            _held.Clear();
        }
    }
}
