// Stand-in for Unity's Behaviour (engine stand-in): enabled, which calls OnEnable/OnDisable through the player loop.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (_gameObject != null)
                    EngineHost.RefreshBehaviour(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.IsLive;
    }
}
