using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.TopDownEngine
{ 
	/// <summary>
	/// A class used to manage multiplayer/splitscreen additions to the game UI.
	/// </summary>
	public class MultiplayerGUIManager : GUIManager
	{
		/// <summary>
		/// This class adds only these three references, and nothing in it switches between the
		/// split and group HUD.
		/// </summary>
		[Header("Multiplayer GUI")]
		/// the split HUD shows everyone's lives
		public GameObject SplitHUD;
		/// the group HUD shows one of everyone's lives, and everyone's count
		public GameObject GroupHUD;
		/// the object that contains all the splitters
		public GameObject SplittersGUI;
	}
}
