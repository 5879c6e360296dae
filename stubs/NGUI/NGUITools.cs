// Replacement for NGUI's NGUITools: DestroyChildren detaches every child at once and destroys it.
using UnityEngine;

public static class NGUITools
{
    public static void DestroyChildren(Transform t)
    {
        while (t.childCount > 0)
        {
            Transform child = t.GetChild(0);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }
}
