// Replacement for MoreMountains.Tools.MMColors: the named colours the game uses.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMColors
    {
        public static readonly Color Green = new Color(0f, 0.5f, 0f, 1f);
    }
}
