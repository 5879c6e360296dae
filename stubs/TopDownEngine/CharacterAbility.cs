// Replacement for TopDownEngine's CharacterAbility: base of the abilities a Character runs each frame.
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class CharacterAbility : MonoBehaviour
    {
        public bool AbilityPermitted = true;

        protected Character _character;
        protected InputManager _inputManager;
        protected bool _abilityInitialized;

        public bool AbilityInitialized { get { return _abilityInitialized; } }

        protected virtual void Start()
        {
            Initialization();
        }

        protected virtual void Initialization()
        {
            _character = GetComponent<Character>();
            if (_character != null && _character.CharacterType == Character.CharacterTypes.Player)
            {
                _inputManager = InputManager.Instance;
            }
            _abilityInitialized = true;
        }

        public virtual bool AbilityAuthorized
        {
            get
            {
                return AbilityPermitted && enabled
                    && (_character == null || _character.ConditionState == Character.CharacterConditions.Normal);
            }
        }

        public virtual void EarlyProcessAbility()
        {
            if (_inputManager != null && !InputManager.InputBlock && AbilityAuthorized)
            {
                HandleInput();
            }
        }

        protected virtual void HandleInput()
        {
        }

        public virtual void ProcessAbility()
        {
        }

        public virtual void ResetAbility()
        {
        }
    }
}
