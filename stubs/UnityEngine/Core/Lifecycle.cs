// Stand-in engine host (not Unity API): message calls by reflection, activation (Awake/OnEnable/OnDisable) and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length < found.GetParameters().Length))
                        found = m;
                }
                if (found != null)
                    break;
            }
            _methods[(type, name)] = found;
            return found;
        }

        internal static object Send(object target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null)
                return null;
            int n = m.GetParameters().Length;
            if (n > args.Length)
                return null;
            object[] call = n == args.Length ? args : args[..n];
            try
            {
                return m.Invoke(target, call);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by a message method reaches the caller here with its
                // original stack trace, whereas Unity logs an exception thrown in a message such
                // as Awake or OnEnable and carries on.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void SendTree(Transform t, string message)
        {
            foreach (Component c in t._gameObject._components.ToArray())
                if (c is Behaviour b && b._onEnabled && !b._destroyed)
                    Send(b, message);
            foreach (Transform child in t._children.ToArray())
                SendTree(child, message);
        }

        internal static void Refresh(GameObject go)
        {
            if (_suspend == 0 && !go._destroyed)
                RefreshTree(go._transform);
        }

        static void RefreshTree(Transform t)
        {
            foreach (Component c in t._gameObject._components.ToArray())
                if (c is Behaviour b)
                    RefreshBehaviour(b);
            foreach (Transform child in t._children.ToArray())
                RefreshTree(child);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (_suspend > 0 || b._destroyed)
                return;
            GameObject go = b._gameObject;
            if (go.IsLive && !b._awoken)
            {
                b._awoken = true;
                Send(b, "Awake");
            }
            bool should = !b._destroyed && b._enabled && go.IsLive;
            if (should && !b._onEnabled)
            {
                b._onEnabled = true;
                Send(b, "OnEnable");
            }
            else if (!should && b._onEnabled)
            {
                b._onEnabled = false;
                Send(b, "OnDisable");
            }
            if (!go.IsLive && b is MonoBehaviour mb)
                StopCoroutines(mb, c => true);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            if (obj is GameObject go)
            {
                go._dying = true;
                RefreshTree(go._transform);
                CallOnDestroy(go._transform);
                if (go._transform._parent != null)
                    go._transform._parent._children.Remove(go._transform);
                MarkDestroyed(go._transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b._onEnabled)
                    {
                        b._onEnabled = false;
                        Send(b, "OnDisable");
                    }
                    if (b._awoken)
                        Send(b, "OnDestroy");
                }
                c._gameObject._components.Remove(c);
                Forget(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Send(obj, "OnDisable");
                    Send(obj, "OnDestroy");
                }
                obj._destroyed = true;
            }
        }

        static void CallOnDestroy(Transform t)
        {
            foreach (Component c in t._gameObject._components.ToArray())
                if (c is Behaviour b && b._awoken && !b._destroyed)
                    Send(b, "OnDestroy");
            foreach (Transform child in t._children.ToArray())
                CallOnDestroy(child);
        }

        static void MarkDestroyed(Transform t)
        {
            foreach (Transform child in t._children.ToArray())
                MarkDestroyed(child);
            GameObject go = t._gameObject;
            foreach (Component c in go._components)
                Forget(c);
            go._destroyed = true;
            Objects.Remove(go);
        }

        static void Forget(Component c)
        {
            c._destroyed = true;
            if (c is Behaviour b)
            {
                b._onEnabled = false;
                Behaviours.Remove(b);
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, r => true);
                    CancelInvokes(mb);
                }
            }
        }
    }
}
