// The game's transform helpers.
using UnityEngine;

public static class MyTools
{
    // Adds child under parent, leaving the parent's other children in place.
    public static void AddChild_ClearNothing(Transform child, Transform parent, bool worldPositionStays)
    {
        child.SetParent(parent, worldPositionStays);
    }
}
