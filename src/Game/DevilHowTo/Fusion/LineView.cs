/*
 * Instantiates the divider prefab placed between fusion pair rows; it holds no data.
 */
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;

namespace Peltevex.Game.DevilHowTo.Fusion
{
	public class LineView: MonoBehaviour {
		public static LineView Create(Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<LineView> ("Prefabs/DevilHowTo/devil_fusion_list_line", root);
			return view;
		}
	}

}
