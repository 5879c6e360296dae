// Replacement for MoreMountains.Tools GameObject extensions: MMGetComponentNoAlloc.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class GameObjectExtensions
    {
        public static T MMGetComponentNoAlloc<T>(this GameObject gameObject) where T : Component
        {
            // A plain GetComponent here, while the library reuses a list to avoid allocating.
            return gameObject.GetComponent<T>();
        }
    }
}
