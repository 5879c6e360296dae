using UnityEngine;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// This class defines what happens when the character collects one Aid
	/// </summary>
	[AddComponentMenu("TopDown Engine/Items/Aid")]
	public class Aid : PickableItem 
	{
		public int HealthBonus;
		

		protected Health characterHealth;

		/// <summary>
		/// At start, we grab the target's Health component
		/// </summary>
		protected override void Start()
		{
			base.Start();

			// Health is taken from _target at start, not from whoever triggers the pick, and Pick
			// heals this component.
			characterHealth = _target.GetComponent<Health>();
        }

		/// <summary>
		/// AutoAbsorb stays on only while hurt, so a hero at full health leaves the aid in place.
		/// The base update is skipped entirely when no Health was found.
		/// </summary>
		protected override void Update()
		{
			if (characterHealth)
			{
				AutoAbsorb = (characterHealth.CurrentHealth < characterHealth.MaximumHealth);
				base.Update ();
			}
		}

		/// <summary>
		/// Returns true if the specified character is pickable, false otherwise
		/// </summary>
		/// <returns><c>true</c> if pickable; otherwise, <c>false</c>.</returns>
		protected override bool CheckIfPickable()
		{
			if (characterHealth == null)
			{
				return false;
			}

			// Refused at full health, so the item stays in the world for later.
			if (characterHealth.CurrentHealth >= characterHealth.MaximumHealth)
			{
				return false;
			}

			if ( (_itemPicker != null) && (!_itemPicker.Pickable()) )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// What happens when the player picks the actual collectible (heals it)
		/// </summary>
		/// <param name="picker">Picker.</param>
		protected override void Pick(GameObject picker)
		{
			if (characterHealth)
			{
				// Checked again at pick time. Healing and effects happen only if the hero is still
				// below maximum.
				if ((characterHealth.CurrentHealth < characterHealth.MaximumHealth))
				{
					characterHealth.GetHealth(HealthBonus, null);
                    Singleton<UINotify>.Get().SendNotification(UIEvent.PlayPickHpFx);
                    Singleton<FxManager>.Get().SpawnFx("prefab_fx_pickaid_explosion", _target);
                }
			}
		}
	}
}
