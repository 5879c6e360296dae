using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// An extension to the PickableItem class, which lets you pick weapons to give your characters new ones while in game
	/// </summary>
	[AddComponentMenu("TopDown Engine/Items/Pickable Weapon")]
	public class PickableWeapon : PickableItem, MMEventListener<MMGameEvent>
	{
		/// <summary>
		/// Entering only remembers the collider as the picker and shows the pickup button. The
		/// actual pick waits for a "PickUp" game event.
		/// </summary>
		public override void OnTriggerEnter2D(Collider2D collider)
		{
			_collidingObject = collider.gameObject;

			isActive = true;
			Singleton<UINotify>.Get().SendNotification(UIEvent.UpdatePickUpButton, true);
		}

		/// <summary>
		/// Leaving clears isActive, so a later PickUp event is ignored.
		/// </summary>
		public void OnTriggerExit2D(Collider2D collision)
		{
			isActive = false;
			Singleton<UINotify>.Get().SendNotification(UIEvent.UpdatePickUpButton, false);
		}

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            switch (gameEvent.EventName)
            {
                case "PickUp":
                    // Picks only while a collider is inside the trigger, using the collider
                    // recorded on entry.
                    if (isActive)
                    {
	                    PickItem(_collidingObject); 
                    }
				    break;
            }
        }

        /// <summary>
        /// Listening is tied to OnEnable and OnDisable, so a disabled pickup ignores PickUp events.
        /// </summary>
        protected virtual void OnEnable()
        {
            this.MMEventStartListening<MMGameEvent>();
        }

        /// <summary>
        /// On OnDisable, we stop listening to events.
        /// </summary>
        protected virtual void OnDisable()
        {
	        this.MMEventStopListening<MMGameEvent>();
        }
    }
}
