using UnityEngine;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// This class defines what happens when the character collects one armor
	/// </summary>
	[AddComponentMenu("TopDown Engine/Items/Armor")]
	public class Armor : PickableItem 
	{	
		public int ArmorBonus;
		
		protected Health characterHealth;

		/// <summary>
		/// At start, we grab the target's Health component
		/// </summary>
		protected override void Start()
		{
			base.Start ();

			characterHealth = _target.GetComponent<Health>();
		}

		/// <summary>
		/// What happens when the player picks the actual collectible (gives it armor)
		/// </summary>
		/// <param name="picker">Picker.</param>
		protected override void Pick(GameObject picker)
		{
			// Current armor is not checked, so the pickup is taken whenever the base allows it.
			// The notification and effect fire only when a Health was found.
			if (characterHealth != null)
			{
				characterHealth.GetArmor(ArmorBonus, null);
                Singleton<UINotify>.Get().SendNotification(UIEvent.PlayPickShieldFx);
                Singleton<FxManager>.Get().SpawnFx("prefab_fx_pickarmor_explosion", _target);
            }

		}
	}
}
