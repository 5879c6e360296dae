/*
 * Event carrying a picked item and its picker, raised through MMEventManager.
 */
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
	public struct PickableItemEvent
	{
		public GameObject Picker;
		public PickableItem PickedItem;

		/// <summary>
		/// Trigger overwrites and sends this one shared instance rather than building one with the
		/// constructor.
		/// </summary>
		private static PickableItemEvent e;
		
		public PickableItemEvent(PickableItem pickedItem, GameObject picker)
		{
			this.Picker = picker;
			this.PickedItem = pickedItem;
		}

		public static void Trigger(PickableItem pickedItem, GameObject picker)
		{
			e.Picker = picker;
			e.PickedItem = pickedItem;
			MoreMountains.Tools.MMEventManager.TriggerEvent (e);
		}
	}
}
