// The game's version of TopDownEngine's InputManager: movement and button states set by the on-screen controls, plus the global InputBlock.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    [AddComponentMenu("TopDown Engine/Managers/Input Manager")]
    public class InputManager : MMSingleton<InputManager>
    {
        /// <summary>
        /// The states form a cycle driven by the Trigger methods and Advance. ButtonDown lasts one
        /// frame and then becomes ButtonPressed. ButtonUp lasts one frame and then becomes Off.
        /// </summary>
        public enum ButtonStates { Off, ButtonDown, ButtonPressed, ButtonUp }

        /// <summary>
        /// Each Trigger method sets State directly, with no check of the current state, so
        /// TriggerButtonPressed can move a button from Off to Pressed without passing through
        /// ButtonDown.
        /// </summary>
        public class IMButton
        {
            public ButtonStates State { get; set; }

            public virtual void TriggerButtonDown() { State = ButtonStates.ButtonDown; }
            public virtual void TriggerButtonPressed() { State = ButtonStates.ButtonPressed; }
            public virtual void TriggerButtonUp() { State = ButtonStates.ButtonUp; }

            // 每帧结束：按下转为按住，抬起转为空闲
            public virtual void Advance()
            {
                // ButtonPressed and Off are left as they are, so a held button stays Pressed until
                // TriggerButtonUp is called. Example: Down is set in frame 1, and this LateUpdate
                // makes it Pressed, so readers in frame 2 see Pressed.
                if (State == ButtonStates.ButtonDown)
                {
                    State = ButtonStates.ButtonPressed;
                }
                else if (State == ButtonStates.ButtonUp)
                {
                    State = ButtonStates.Off;
                }
            }
        }

        // 引导、对话等界面打开时屏蔽角色输入
        public static bool InputBlock = false;

        /// <summary>
        /// This holds whatever SetMovement last passed in and is never reset here, so movement only
        /// stops when the caller sends Vector2.zero.
        /// </summary>
        public Vector2 PrimaryMovement { get; protected set; }

        public IMButton ShootButton { get; protected set; } = new IMButton();
        public IMButton DashButton { get; protected set; } = new IMButton();
        public IMButton SwitchWeaponButton { get; protected set; } = new IMButton();
        public IMButton MeleeButton { get; protected set; } = new IMButton();

        public virtual void SetMovement(Vector2 movement)
        {
            PrimaryMovement = movement;
        }

        public virtual void ShootButtonDown() { ShootButton.TriggerButtonDown(); }
        public virtual void ShootButtonPressed() { ShootButton.TriggerButtonPressed(); }
        public virtual void ShootButtonUp() { ShootButton.TriggerButtonUp(); }
        /// <summary>
        /// These three buttons expose only a down trigger. After the next LateUpdate they stay in
        /// ButtonPressed until something calls TriggerButtonUp on them.
        /// </summary>
        public virtual void DashButtonDown() { DashButton.TriggerButtonDown(); }
        public virtual void SwitchWeaponButtonDown() { SwitchWeaponButton.TriggerButtonDown(); }
        public virtual void MeleeButtonDown() { MeleeButton.TriggerButtonDown(); }

        /// <summary>
        /// LateUpdate runs after every Update in the frame, so code reading the buttons in Update
        /// sees ButtonDown or ButtonUp for exactly one frame.
        /// </summary>
        protected virtual void LateUpdate()
        {
            ShootButton.Advance();
            DashButton.Advance();
            SwitchWeaponButton.Advance();
            MeleeButton.Advance();
        }
    }
}
