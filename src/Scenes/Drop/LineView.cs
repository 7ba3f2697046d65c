/*
 * Adds a section heading row. Create loads the line prefab under root, and Setup writes the given
 * title into its text; the drop view calls it through AddLine for each section.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// ラインView
	/// </summary>
	public class LineView : MonoBehaviour
	{
		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static LineView Create(string strTitle, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<LineView> ("Prefabs/Map/DropItem/drop_item_line", root, layer:TALVORA.uGUI.Layer.UI);
			view.Setup (strTitle);
			return view;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(string strTitle)
		{
			this.txtTitle.text = strTitle;
		}

		[SerializeField] private UnityEngine.UI.Text txtTitle;
	}
}
