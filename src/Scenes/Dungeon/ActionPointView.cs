/*
 * Shows action points as a current value and a "/max" label. Create loads the icon prefab under
 * root, and Setup writes both numbers; for example, now 3 and max 10 give "3" and "/10".
 */
using Peltevex.Common.UI;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon
{
	/// <summary>
	/// Action point view.
	/// </summary>
	public class ActionPointView : MonoBehaviour
	{
		public static ActionPointView Create(int now, int max, Transform root)
		{
			var ret = Peltevex.Sys.UI.Manager.Create 
				<ActionPointView>("Prefabs/Dungeon/dungeon_event_action_icon",
					              root,
					              layer: TALVORA.uGUI.Layer.UI);
			ret.Setup (now, max);
			return ret;
		}
		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(int now, int max)
		{
			this.actionPointNow.text = now.ToString ();
			this.actionPointMax.text ="/" + max.ToString ();
		}

		[SerializeField] private Text actionPointNow;
		[SerializeField] private Text actionPointMax;
	}
}
