// The game's version of TopDownEngine's PickableItem: picked by the player on touch or pulled toward the player when AutoAbsorb is on.
using MoreMountains.InventoryEngine;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// Both pickup routes end in PickItem: contact through OnTriggerEnter2D, and absorption through
    /// Update. PickItem applies the filters, runs the effects and removes the object.
    /// </summary>
    public class PickableItem : MonoBehaviour
    {
        [Header("Absorb")]
        // 开启时在范围内飞向玩家，到达即拾取
        public bool AutoAbsorb = false;
        /// <summary>
        /// Distances are world units measured from this object to the player. Absorption starts
        /// inside AbsorbDistance, and the pickup fires once within PickDistance.
        /// </summary>
        public float AbsorbDistance = 3f;
        public float AbsorbSpeed = 12f;
        public float PickDistance = 0.3f;

        // 子类使用：如武器拾取物记录玩家是否在范围内
        public bool isActive = false;

        protected GameObject _collidingObject;
        protected ItemPicker _itemPicker;
        /// <summary>
        /// This caches the player's transform. It is looked up in Start and looked up again from
        /// Update for as long as it is null.
        /// </summary>
        protected Transform _target;

        protected virtual void Start()
        {
            _itemPicker = GetComponent<ItemPicker>();
            _target = FindPlayer();
        }

        /// <summary>
        /// FindPlayer scans every Character in the scene on each call and returns the first one
        /// whose type is Player, or null if there is none.
        /// </summary>
        protected static Transform FindPlayer()
        {
            foreach (Character character in FindObjectsOfType<Character>())
            {
                if (character.CharacterType == Character.CharacterTypes.Player)
                {
                    return character.transform;
                }
            }
            return null;
        }

        protected virtual void Update()
        {
            if (!AutoAbsorb)
            {
                return;
            }
            // While no player exists, the lookup is retried every frame and the item stays still.
            if (_target == null)
            {
                _target = FindPlayer();
                if (_target == null)
                {
                    return;
                }
            }
            float distance = Vector3.Distance(transform.position, _target.position);
            if (distance > AbsorbDistance)
            {
                return;
            }
            // MoveTowards limits each step to AbsorbSpeed * deltaTime and never overshoots.
            // Example: at 12 units per second and 60 fps the item moves 0.2 units a frame, so from
            // 3 units away it needs 14 frames to come within 0.3.
            transform.position = Vector3.MoveTowards(transform.position, _target.position, AbsorbSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.position, _target.position) <= PickDistance)
            {
                // _collidingObject is set just as on the contact route, so subclasses see the same
                // picker either way.
                _collidingObject = _target.gameObject;
                PickItem(_target.gameObject);
            }
        }

        public virtual void OnTriggerEnter2D(Collider2D collider)
        {
            _collidingObject = collider.gameObject;
            // Any collider reaches PickItem. Only the checks there decide whether the pickup
            // happens.
            PickItem(collider.gameObject);
        }

        /// <summary>
        /// 只有玩家能拾取：检查通过后执行效果、交给 ItemPicker 入包、发拾取事件，然后隐藏或回收
        /// </summary>
        public virtual void PickItem(GameObject picker)
        {
            // Once the object has been deactivated or despawned it can't be picked again. This
            // matters because both the contact route and the absorb route can call this method.
            if (picker == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            Character character = picker.GetComponent<Character>();
            if (character == null || character.CharacterType != Character.CharacterTypes.Player)
            {
                return;
            }
            if (!CheckIfPickable())
            {
                return;
            }
            // The order is: the subclass effect, then ItemPicker adds the item to the inventory,
            // then the event fires, and removal comes last so every step runs while the object is
            // still active.
            Pick(picker);
            if (_itemPicker != null)
            {
                _itemPicker.Pick();
            }
            PickableItemEvent.Trigger(this, picker);
            // When the LevelManager has a GamePool, the object goes back to the pool; otherwise it
            // is just deactivated.
            LevelManager levelManager = FindObjectOfType<LevelManager>();
            if (levelManager != null && levelManager.GamePool != null)
            {
                levelManager.DespawnByPoolManager(transform);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Without an ItemPicker the item is always pickable.
        /// </summary>
        protected virtual bool CheckIfPickable()
        {
            if (_itemPicker != null && !_itemPicker.Pickable())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is an empty hook. Subclasses put the item's effect here, and it runs only after
        /// every check has passed.
        /// </summary>
        protected virtual void Pick(GameObject picker)
        {
        }
    }
}
