/*
 * Plays an optional sound and spawns an optional effect prefab at the item's position after
 * ItemPicker reports a successful pick.
 */
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class InventoryPickableItem : ItemPicker
    {
        public GameObject Effect;
        public AudioClip PickSfx;

        protected override void PickSuccess()
        {
	        base.PickSuccess();

            Effects();
        }

        protected virtual void Effects()
        {
	        // Outside play mode, neither the sound nor the effect prefab is produced.
	        if (!Application.isPlaying) { return; }

            if (PickSfx != null)
            {
                MMPersistentSingleton<SoundManager>.Instance.PlaySound(PickSfx, transform.position, false);
            }   

            if (Effect != null)
            {
                Instantiate(Effect, transform.position, transform.rotation);
            }
        }
    }    
}
