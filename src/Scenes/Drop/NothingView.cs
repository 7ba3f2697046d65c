/*
 * Shows an empty-section row. Create loads the nothing prefab under root, and Setup writes the
 * title into its text; the drop view's AddNothing loads the same prefab directly instead.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Map;
using Peltevex.Http.Magatama;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// Nothing表示View
	/// </summary>
	public class NothingView : MonoBehaviour
	{

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static NothingView Create(string title, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<NothingView> ("Prefabs/Map/DropItem/drop_item_nothing", root, layer:TALVORA.uGUI.Layer.UI);
			view.Setup (title);
			return view;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(string title)
		{
			this.txtTitle.text = title;
		}

		[SerializeField] private UnityEngine.UI.Text txtTitle;
	}
}
