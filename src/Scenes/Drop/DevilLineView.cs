/*
 * Builds one row of devil icons from an array of devil ids. Create loads the row prefab under
 * root, and Setup adds a DevilView for each id from startIdx, stopping after LINE_NUM (two) items
 * or at the array's end. Each item's click is passed up through this row's onClickDevil.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// デビル表示View
	/// </summary>
	public class DevilLineView : MonoBehaviour
	{
		/// <summary>
		/// １ラインの表示数
		/// </summary>
		public const int LINE_NUM = 2;

		/// <summary>
		/// onClickDevil
		/// デビルがクリックされた時のdelegate
		/// </summary>
		public System.Action<SCDevil> onClickDevil;

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static DevilLineView Create(int[] devils, int startIdx, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<DevilLineView> ("Prefabs/Map/DropItem/drop_item_devil_line", root, layer:TALVORA.uGUI.Layer.UI);
			view.Setup (devils, startIdx);
			return view;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(int[] devils, int startIdx)
		{
			if (devils == null) {
				return;
			}
			int add = 0;
			for (int i = startIdx; i < devils.Length; ++i) {
				var view = DevilView.Create (devils [i], this.trsContains);
				// The lambda reads onClickDevil only on a click, so the owner can assign it after
				// Create returns.
				view.onClickDevil = delegate(SCDevil devil) {
					if (this.onClickDevil != null) {
						this.onClickDevil(devil);
					}
				};
				++add;
				if (add >= LINE_NUM) {
					break;
				}
			}
		}

		[SerializeField] private Transform trsContains;	// デビル格納場所
	}
}
