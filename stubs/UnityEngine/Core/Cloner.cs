// Stand-in for Unity's Instantiate (engine stand-in): clones a GameObject tree with its components' serialized fields, remapping references inside the tree.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy._name = original._name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    EngineHost.Send(copy, "Awake");
                    EngineHost.Send(copy, "OnEnable");
                }
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone._name = source._name + "(Clone)";
            Transform ct = clone._transform, st = source._transform;
            if (parent == null)
            {
                clone._sceneHandle = SceneManager.ActiveHandle;
                ct._localPosition = st.position;
                ct._localRotation = st.rotation;
            }
            else
            {
                ct._parent = parent;
                parent._children.Add(ct);
            }
            if (hasPose)
            {
                ct.position = position;
                ct.rotation = rotation;
            }
            EngineHost.Refresh(clone);
            return map[original];
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(source, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Serial.CopyFields(p.Key, p.Value, map, 0);
                if (p.Key is Behaviour b)
                    ((Behaviour)p.Value)._enabled = b._enabled;
            }
            return root;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var clone = new GameObject(source._name, true);
            clone._activeSelf = source._activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (Component c in source._components.ToArray())
            {
                if (c._destroyed)
                    continue;
                Component copy = clone.AddComponentRaw(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source._transform._children.ToArray())
            {
                GameObject cc = CloneObject(child._gameObject, map, pairs);
                cc._transform._parent = clone._transform;
                clone._transform._children.Add(cc._transform);
            }
            return clone;
        }
    }
}
