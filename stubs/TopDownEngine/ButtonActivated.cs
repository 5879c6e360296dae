// Replacement for TopDownEngine's ButtonActivated: a zone a player character activates by entering it.
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.TopDownEngine
{
    public class ButtonActivated : MonoBehaviour
    {
        public bool Activable = true;
        public UnityEvent OnActivation;

        protected GameObject _characterInZone;

        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            TriggerEnter(collider.gameObject);
        }

        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            TriggerExit(collider.gameObject);
        }

        /// <summary>
        /// Activation runs as soon as a player enters, unlike TopDownEngine's ButtonActivated,
        /// which can also wait for a button press.
        /// </summary>
        protected virtual void TriggerEnter(GameObject collider)
        {
            if (!CheckConditions(collider))
            {
                return;
            }
            _characterInZone = collider;
            TriggerButtonAction(collider);
        }

        protected virtual void TriggerExit(GameObject collider)
        {
            if (_characterInZone == collider)
            {
                _characterInZone = null;
            }
        }

        protected virtual bool CheckConditions(GameObject collider)
        {
            if (!Activable)
            {
                return false;
            }
            Character character = collider.GetComponent<Character>();
            return character != null && character.CharacterType == Character.CharacterTypes.Player;
        }

        public virtual void TriggerButtonAction(GameObject instigator)
        {
            if (OnActivation != null)
            {
                OnActivation.Invoke();
            }
        }
    }
}
