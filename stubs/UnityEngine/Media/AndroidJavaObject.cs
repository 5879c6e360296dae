// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass (engine stand-in): every call is recorded in Calls; nothing runs on a Java side and nothing calls back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<(string Target, string Member, object[] Args)> Calls = new List<(string Target, string Member, object[] Args)>();

        private readonly string _target;

        internal AndroidJavaObject(string target, bool isClass)
        {
            _target = target;
        }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add((_target, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            Calls.Add((_target, fieldName, new object[0]));
            return Result<T>(fieldName);
        }

        // An object result is a proxy named after where it came from; any other result is the type's default.
        private T Result<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(_target + "." + member, false);
            }
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}
