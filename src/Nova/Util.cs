// The studio framework's object helpers: find children by name and parent objects with a reset local layout.
using UnityEngine;

namespace Nova
{
    public static class Util
    {
        // Depth-first over all descendants, inactive ones included; a name with '/' is a path
        // whose first part may sit at any depth.
        public static GameObject GetObjectExactMatch(GameObject parent, string name)
        {
            // A null parent gives null rather than an exception.
            if (parent == null)
            {
                return null;
            }
            Transform found = FindDeep(parent.transform, name);
            return found != null ? found.gameObject : null;
        }

        /// <summary>
        /// Only immediate children are searched, and the first match in sibling order wins.
        /// activeSelf checks the child's own flag, so a child of an inactive parent can still count
        /// as active.
        /// </summary>
        public static GameObject GetDirectChildObject(GameObject parent, string name, bool includeInactive)
        {
            if (parent == null)
            {
                return null;
            }
            Transform transform = parent.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.name == name && (includeInactive || child.gameObject.activeSelf))
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// With worldPositionStays false and a reset of local position, rotation and scale, the
        /// child sits at the parent's origin and takes the parent's orientation and scale.
        /// </summary>
        public static void SetParent(Transform child, Transform parent)
        {
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }

        /// <summary>
        /// For "panel/btn", each child named "panel" tries Transform.Find("btn") below itself. If
        /// no child matches, the search goes down into that child's subtree and then on to later
        /// siblings, so the first match in depth-first order wins.
        /// </summary>
        private static Transform FindDeep(Transform transform, string name)
        {
            // Only the first '/' splits the name; the rest may hold more '/' separators, which
            // Transform.Find treats as a path.
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            string rest = slash < 0 ? null : name.Substring(slash + 1);
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.name == first)
                {
                    if (rest == null)
                    {
                        return child;
                    }
                    Transform found = child.Find(rest);
                    if (found != null)
                    {
                        return found;
                    }
                }
                // The recursion uses the whole name, so a deeper "panel" can still match after a
                // shallower one whose rest path failed.
                Transform deep = FindDeep(child, name);
                if (deep != null)
                {
                    return deep;
                }
            }
            return null;
        }
    }
}
