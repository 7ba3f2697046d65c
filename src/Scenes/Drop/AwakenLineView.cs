/*
 * Builds one row of awakening-material prize items. Create loads the row prefab under root, and
 * Setup adds an AwakenView for each prize from startIdx, stopping after LINE_NUM (three) items or
 * at the end of the array.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Map;
using Peltevex.Http.Magatama;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// 覚醒素材View
	/// </summary>
	public class AwakenLineView : MonoBehaviour
	{
		/// <summary>
		/// １ラインの表示数
		/// </summary>
		public const int LINE_NUM = 3;

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static AwakenLineView Create(Peltevex.Http.Prize.SCPrize[] prizes, int startIdx, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<AwakenLineView> ("Prefabs/Map/DropItem/drop_item_awaken_line", root, layer:TALVORA.uGUI.Layer.UI);
			view.Setup (prizes, startIdx);
			return view;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(Peltevex.Http.Prize.SCPrize[] prizes, int startIdx)
		{
			// A null array leaves the row empty, and a startIdx at or past the length also adds
			// nothing.
			if (prizes == null) {
				return;
			}
			int add = 0;
			for (int i = startIdx; i < prizes.Length; ++i) {
				AwakenView.Create (prizes [i], this.trsContains);
				++add;
				if (add >= LINE_NUM) {
					break;
				}
			}
		}

		[SerializeField] private Transform trsContains;	// アイテム格納場所
	}
}
