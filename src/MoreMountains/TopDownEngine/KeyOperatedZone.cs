// The game's version of TopDownEngine's KeyOperatedZone: a room door that battles lock and unlock, optionally opened with a key.
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    [AddComponentMenu("TopDown Engine/Environment/Key Operated Zone")]
    public class KeyOperatedZone : ButtonActivated
    {
        [Header("Key")]
        public bool RequiresKey = false;
        public string KeyID = "key";

        [Header("Door")]
        // 关门时显示的门体和阻挡碰撞
        public GameObject DoorModel;
        public Collider2D BlockingCollider;
        // 从门所属房间指向相邻房间
        public Vector2Int DoorDirection;

        /// <summary>
        /// Closed is derived rather than set freely. It is true when Locked is true, or when
        /// RequiresKey is true and KeyUsed is false. Start, LockDoor, UnlockDoor and a successful
        /// key use each recompute it through SetClosed.
        /// </summary>
        public bool Locked { get; protected set; }
        public bool KeyUsed { get; protected set; }
        public bool Closed { get; protected set; }

        protected virtual void Start()
        {
            // With no battle running, a key door starts closed and a plain door starts open.
            SetClosed(Locked || (RequiresKey && !KeyUsed));
        }

        /// <summary>
        /// 战斗开始：关门锁住
        /// </summary>
        public virtual void LockDoor()
        {
            Locked = true;
            SetClosed(true);
        }

        /// <summary>
        /// 战斗结束：解锁；需要钥匙且还没用过钥匙的门仍然关着
        /// </summary>
        public virtual void UnlockDoor()
        {
            Locked = false;
            // Example: if the key door's key was already used, RequiresKey && !KeyUsed is false
            // and the door opens. If the key is still unused, the door stays closed after the
            // battle.
            SetClosed(RequiresKey && !KeyUsed);
        }

        protected virtual void SetClosed(bool closed)
        {
            // The door model and the blocking collider both follow the closed flag. Either one may
            // be left unassigned and is then skipped.
            Closed = closed;
            if (DoorModel != null)
            {
                DoorModel.SetActive(closed);
            }
            if (BlockingCollider != null)
            {
                BlockingCollider.enabled = closed;
            }
        }

        protected override bool CheckConditions(GameObject collider)
        {
            // The battle lock is added on top of whatever the base class requires, so a locked
            // door fails the check even when the base conditions pass.
            return base.CheckConditions(collider) && !Locked;
        }

        /// <summary>
        /// 玩家进入：需要钥匙时从主背包用掉一把钥匙开门
        /// </summary>
        public override void TriggerButtonAction(GameObject instigator)
        {
            // A key is spent at most once per door. After KeyUsed is set, later entries go
            // straight to the base action.
            if (RequiresKey && !KeyUsed)
            {
                CharacterInventory characterInventory = instigator.GetComponent<CharacterInventory>();
                // With no inventory, or no key in the main inventory, the method returns before
                // base.TriggerButtonAction, so nothing else happens for that entry.
                if (characterInventory == null || characterInventory.MainInventory == null
                    || characterInventory.MainInventory.GetQuantity(KeyID) <= 0)
                {
                    return;
                }
                // Exactly one item matching KeyID is consumed before the door is opened.
                characterInventory.MainInventory.UseItem(KeyID, 1);
                KeyUsed = true;
                SetClosed(false);
            }
            base.TriggerButtonAction(instigator);
        }
    }
}
