// Stand-in for Unity's GameObject (engine stand-in): components, activation, tag/layer, Find, scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _dying;
        internal int _sceneHandle;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            _name = name;
            _sceneHandle = asset ? 0 : SceneManager.ActiveHandle;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineHost.Objects.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf || t._gameObject._dying)
                        return false;
                return true;
            }
        }

        internal int RootSceneHandle => _transform.root._gameObject._sceneHandle;
        internal bool InScene => RootSceneHandle != 0;
        internal bool IsLive => !_destroyed && InScene && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            EngineHost.Refresh(this);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentRaw(type);
            Serial.InitDefaults(c);
            if (c is Behaviour b)
                EngineHost.RefreshBehaviour(b);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(_transform))
                    _transform.ReplaceWith((Transform)Activator.CreateInstance(type, true));
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (c is Behaviour b)
                EngineHost.Behaviours.Add(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t && !c._destroyed)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c) && !c._destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in _components)
                if (c is T t && !c._destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(_transform, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list)
        {
            GameObject go = t._gameObject;
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go._components)
                if (c is T tc && !c._destroyed)
                    list.Add(tc);
            foreach (Transform child in t._children)
                Collect(child, list);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.Objects.ToArray())
            {
                if (go._destroyed || !go.InScene || !go.activeInHierarchy)
                    continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    if (go._transform._parent != null || go._name != path.Substring(0, slash))
                        continue;
                    Transform found = go._transform.Find(path.Substring(slash + 1));
                    if (found != null && found._gameObject.activeInHierarchy)
                        return found._gameObject;
                }
                else if (go._name == name)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
