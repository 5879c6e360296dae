using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;


namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// This class describes what an artifact is (it has to be derived to be complete)
	/// </summary>
	[SelectionBase]
	public class Artifact: MonoBehaviour
	{
		public enum TriggerModes { Auto, Trigger }

		public string ArtifactName;

		[Header("Use")]
		/// the possible use modes
		public TriggerModes TriggerMode;

		[Header("Feedbacks")]
		/// the feedbacks to play when the artifact starts
		public MMFeedbacks ArtifactStartMMFeedback;
		/// the feedbacks to play when the artifact stops
		public MMFeedbacks ArtifactStopMMFeedback;

		protected Character Owner;
		protected CharacterArtifact CharacterArtifact;
		protected CharacterHandleWeapon CharacterHandleWeapon;
		protected CharacterMovement CharacterMovement;
		protected Health Health;

		/// <summary>
		/// Initializes the parameters
		/// </summary>
		protected virtual void Start()
		{
			// Runs once before the first frame, so overrides of Initialization get no earlier
			// setup from here.
			Initialization();
		}

		/// <summary>
		/// Initializes the artifact, meant to be overridden
		/// </summary>
		public virtual void Initialization()
		{
			
		}
			
		/// <summary>
		/// Called by the character upon instantiation, we grab all components we'll need afterwards
		/// </summary>
		public virtual void SetOwner(Character newOwner, CharacterArtifact characterArtifact,CharacterHandleWeapon characterHandleWeapon)
		{
			Owner = newOwner;
			// A null owner only replaces Owner; the other references keep whatever they held
			// before, so subclasses should check Owner before using them.
			if (Owner != null)
			{
				CharacterArtifact = characterArtifact;
				CharacterHandleWeapon = characterHandleWeapon;
				// Looked up on the owner's own GameObject, so these stay null when the components
				// sit elsewhere, and subclasses must handle that.
				CharacterMovement = Owner.GetComponent<CharacterMovement> ();
				Health = Owner.GetComponent<Health> ();
			}
		}

        /// <summary>
        /// Called to trigger the artifact start action
        /// </summary>
        public virtual void CaseArtifactUse()
		{
			
		}

        /// <summary>
        /// Called to trigger the artifact stop action
        /// </summary>
        public virtual void CaseArtifactStop()
		{
			
		}
	}
}
