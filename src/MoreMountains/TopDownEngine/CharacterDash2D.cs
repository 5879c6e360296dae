// The game's version of TopDownEngine's CharacterDash2D: the dash button moves the hero DashDistance over DashDuration, then the HUD mask refills over the cooldown.
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// DashStart starts the dash and the cooldown together, so the cooldown counts from the start
    /// of the dash, not its end. ProcessAbility advances both every frame.
    /// </summary>
    [AddComponentMenu("TopDown Engine/Character/Abilities/Character Dash 2D")]
    public class CharacterDash2D : CharacterAbility
    {
        [Header("Dash")]
        public float DashDistance = 3f;
        public float DashDuration = 0.2f;
        public float Cooldown = 1f;

        /// <summary>
        /// Used when the hero dashes before ever moving, and kept from the last dash while the
        /// stick is idle.
        /// </summary>
        protected Vector3 _dashDirection = Vector3.right;
        protected float _dashTimer;
        protected float _cooldownTimer;
        protected bool _dashing;
        protected bool _coolingDown;

        protected override void HandleInput()
        {
            if (_inputManager.DashButton.State == InputManager.ButtonStates.ButtonDown)
            {
                DashStart();
            }
        }

        // 冲刺：沿移动方向（静止时沿上次方向），冷却中不可用
        public virtual void DashStart()
        {
            // A dash cannot restart while one is running or cooling down. Even when Cooldown is
            // shorter than DashDuration, the _dashing flag still blocks a new dash.
            if (_dashing || _coolingDown || !AbilityAuthorized)
            {
                return;
            }
            Vector2 movement = _inputManager != null ? _inputManager.PrimaryMovement : Vector2.zero;
            if (movement != Vector2.zero)
            {
                _dashDirection = new Vector3(movement.x, movement.y, 0f).normalized;
            }
            _dashing = true;
            _coolingDown = true;
            _dashTimer = 0f;
            _cooldownTimer = 0f;
            Singleton<UINotify>.Get().SendNotification(UIEvent.DashStart);
        }

        public override void ProcessAbility()
        {
            if (_dashing)
            {
                // The last step is clamped so the total is exactly DashDistance. With 3 over 0.2
                // the speed is 15, and frames of 0.15 and 0.1 move 2.25 and then 0.75.
                float step = Mathf.Min(Time.deltaTime, DashDuration - _dashTimer);
                _dashTimer += step;
                transform.position += _dashDirection * (DashDistance / DashDuration) * step;
                _dashing = _dashTimer < DashDuration;
            }
            if (_coolingDown)
            {
                _cooldownTimer += Time.deltaTime;
                // Mask fill runs from 0 to 1. A Cooldown of 0 makes the ratio infinite, which
                // clamps to 1, so cooling ends on the first frame.
                float value = Mathf.Clamp01(_cooldownTimer / Cooldown);
                _coolingDown = value < 1f;
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateDashMask, value);
            }
        }
    }
}
