/*
 * Shows one fusion pair row: Create instantiates the list item prefab under root and fills both
 * labels with the race names found for the two race ids.
 */
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;

namespace Peltevex.Game.DevilHowTo.Fusion
{
	public class ItemView: MonoBehaviour {
		[SerializeField] private Text txt_race1;
		[SerializeField] private Text txt_race2;

		public static ItemView Create(int id1, int id2, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<ItemView> ("Prefabs/DevilHowTo/devil_fusion_list_item", root);
			view.Setting(id1, id2);
			return view;
		}

		private void Setting(int id1, int id2)
		{
			txt_race1.text = Context.FindDevilRaceName (id1);
			txt_race2.text = Context.FindDevilRaceName (id2);
		}
	}

}
