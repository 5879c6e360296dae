// Stand-in for Unity's Animator (engine stand-in): stores parameter values and the state last played; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;

        private Dictionary<string, object> _parameters;
        private Animator _parametersOwner;

        // Stand-in only: the state name last passed to Play.
        public string playingStateName { get; private set; }

        private Dictionary<string, object> Parameters
        {
            get
            {
                if (_parameters == null || !ReferenceEquals(_parametersOwner, this))
                {
                    _parameters = new Dictionary<string, object>();
                    _parametersOwner = this;
                }
                return _parameters;
            }
        }

        private T Get<T>(string name)
        {
            object value;
            return Parameters.TryGetValue(name, out value) && value is T t ? t : default;
        }

        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetTrigger(string name) { Parameters[name] = true; }
        public void ResetTrigger(string name) { Parameters[name] = false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            playingStateName = stateName;
        }
    }
}
