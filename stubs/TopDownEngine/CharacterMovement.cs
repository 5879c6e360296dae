// Replacement for TopDownEngine's CharacterMovement: moves the character's transform at MovementSpeed.
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class CharacterMovement : CharacterAbility
    {
        public float WalkSpeed = 6f;
        public float MovementSpeed { get; set; }

        protected Vector2 _currentInput;

        protected override void Initialization()
        {
            base.Initialization();
            ResetSpeed();
        }

        public virtual void ResetSpeed()
        {
            MovementSpeed = WalkSpeed;
        }

        protected override void HandleInput()
        {
            _currentInput = _inputManager.PrimaryMovement;
        }

        public override void ProcessAbility()
        {
            if (!AbilityAuthorized)
            {
                return;
            }
            Vector2 direction = _currentInput;
            if (_inputManager != null && InputManager.InputBlock)
            {
                direction = Vector2.zero;
            }
            if (direction.magnitude > 1f)
            {
                direction.Normalize();
            }
            // This moves the transform directly, whereas TopDownEngine's CharacterMovement passes
            // the movement to the character's TopDownController.
            transform.position += new Vector3(direction.x, direction.y, 0f) * MovementSpeed * Time.deltaTime;
        }

        public override void ResetAbility()
        {
            _currentInput = Vector2.zero;
        }
    }
}
