// Stand-in for Unity's Object (engine stand-in): name, identity, a destroyed object equals null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        int _id = ++_nextId;
        internal string _name = "";
        internal bool _destroyed;

        /// <summary>
        /// Here the name of a destroyed object can still be read and set, whereas Unity throws when
        /// the name of a destroyed object is accessed.
        /// </summary>
        public string name
        {
            get { return this is Component c && c._gameObject != null ? c._gameObject._name : _name; }
            set { if (this is Component c && c._gameObject != null) c._gameObject._name = value; else _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? Same(this, o) : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return _id;
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o._destroyed;
        }

        static bool Same(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Same(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Same(a, b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            copy._destroyed = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, default, default);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, default, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineHost.QueueDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            go.transform.root.gameObject._sceneHandle = SceneManager.DontDestroyHandle;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineHost.Objects.ToArray())
            {
                if (go._destroyed || !go.InScene || !go.activeInHierarchy)
                    continue;
                if (go is T g)
                    found.Add(g);
                foreach (Component c in go._components)
                    if (c is T tc)
                        found.Add(tc);
            }
            return found.ToArray();
        }
    }
}
