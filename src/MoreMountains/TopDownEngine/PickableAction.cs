using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Events;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// A pickable action lets you define a Unity event to be triggered when picked 
	/// </summary>
	[AddComponentMenu("TopDown Engine/Items/Pickable Action")]
	public class PickableAction : PickableItem 
	{
		/// Unity event to be invoked when item gets picked
		public UnityEvent PickEvent;

		/// <summary>
		/// When picking the item, runs the base pick and triggers the Unity event.
		/// </summary>
		/// <param name="picker">Picker.</param>
		protected override void Pick(GameObject picker)
		{
			// The base pick runs before the event, so listeners see the state after it.
			base.Pick(picker);

			// we trigger the Unity event
			if (PickEvent != null)
			{
				PickEvent.Invoke();
			}
		}
    }
}
