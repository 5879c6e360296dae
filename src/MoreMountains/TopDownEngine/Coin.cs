using UnityEngine;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// This class defines the behaviour of coins
	/// </summary>
	[AddComponentMenu("TopDown Engine/Items/Coin")]
	public class Coin : PickableItem 
	{
		/// The number of points to add to the player score when coin is collected
		public int PointsToAdd = 10;

		/// <summary>
		/// Overrides Pick with an empty body, so this class adds no effect of its own on pickup.
		/// </summary>
		protected override void Pick(GameObject picker)
		{
		}
    }
}
