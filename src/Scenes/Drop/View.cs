/*
 * Builds and animates the drop-list overlay. Create loads the prefab into the "drop_item" group on
 * the overlay layer. Setup fills trsContentRoot with a feature text and three headed sections:
 * rare devils, magatama sets and awakening materials. Each section shows a nothing row when its
 * array is null or empty. Devil clicks from every row go to onClickDevil, taps on the wall go to
 * onBack, and Close plays the out animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using Peltevex.Http.Magatama;
using Peltevex.Http.Map;
using Peltevex.Http.Prize;
using Peltevex.Common.UI;
using Peltevex.Common;

using Text = UnityEngine.UI.Text;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// View.
	/// </summary>
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// 戻るdelegate.
		/// </summary>
		public System.Action onBack = null;

		/// <summary>
		/// onClickDevil
		/// デビルがクリックされた時のdelegate
		/// </summary>
		public System.Action<Peltevex.Http.Devil.SCDevil> onClickDevil;

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static View Create(Peltevex.Http.Map.SCDrop drop)
		{
			var view = Peltevex.Sys.UI.Manager.Create<View> ("Prefabs/Map/DropItem/drop_item_ui", null, "drop_item", layer:TALVORA.uGUI.Layer.Overlay);
			view.Setup (drop);
			return view;
		}

		/// <summary>
		/// Close。
		/// 閉じるアニメーションを再生する
		/// </summary>
		public void Close()
		{
			OnClose ();
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(Peltevex.Http.Map.SCDrop drop)
		{
			/// 特徴を表示
			this.txtFeature.text = drop.desc;

			/// レアデビルはデビルリストを順番に表示
			/// ラインのタイトル
			AddLine (TALVORA.Text.Manager.GetText ("quest_drop_rare_devil"));
			if (drop.dvls != null && drop.dvls.Length > 0) {
				// Steps by LINE_NUM so each DevilLineView takes the next two ids; five devils give
				// rows starting at 0, 2 and 4, the last holding one icon.
				for(int i=0; i<(drop.dvls.Length); i += DevilLineView.LINE_NUM) {
					var vw = DevilLineView.Create (drop.dvls, i, this.trsContentRoot);
					vw.onClickDevil = delegate(Peltevex.Http.Devil.SCDevil devil) {
						if (this.onClickDevil != null) {
							this.onClickDevil (devil);
						}
					};
				}
			} else {
				// 項目なし
				AddNothing ();
			}

			/// 魔玉セット
			AddLine (TALVORA.Text.Manager.GetText ("quest_drop_magatama"));
			if (drop.mgtms != null && drop.mgtms.Length > 0) {
				// Magatama series get one item each, with no row grouping.
				for(int i=0; i<drop.mgtms.Length; ++i) {
					MagatamaView.Create (drop.mgtms [i], this.trsContentRoot);
				}
			} else {
				// 項目なし
				AddNothing ();
			}

			/// 覚醒素材
			AddLine (TALVORA.Text.Manager.GetText ("quest_drop_awaken_item"));
			if (drop.przs != null && drop.przs.Length > 0) {
				// The same chunking with three per row: seven prizes give rows at 0, 3 and 6.
				for(int i=0; i<drop.przs.Length; i += AwakenLineView.LINE_NUM) {
					AwakenLineView.Create (drop.przs, i, this.trsContentRoot);
				}
			} else {
				// 項目なし
				AddNothing ();
			}

			// The handler reads onBack only when the wall is tapped, so while onBack is null a tap
			// does nothing.
			wall.onClick = delegate {
				if (this.onBack != null) {
					this.onBack ();
				}
			};

			anim.SetTrigger ("entry");
		}

		/// <summary>
		/// AddLine.
		/// </summary>
		private void AddLine(string title)
		{
			LineView.Create (title, trsContentRoot);
		}

		/// <summary>
		/// AddNothing.
		/// </summary>
		private void AddNothing()
		{
			// Loads the prefab without NothingView's Setup, so no title is written here.
			Peltevex.Sys.UI.Manager.Create ("Prefabs/Map/DropItem/drop_item_nothing", trsContentRoot, layer:TALVORA.uGUI.Layer.UI);
		}

		/// <summary>
		/// OnClose.
		/// 閉じる
		/// </summary>
		private void OnClose()
		{
			this.anim.SetTrigger ("out");
		}

		[SerializeField] private Animator anim;
		[SerializeField] private Text txtFeature;
		[SerializeField] private Transform trsContentRoot;

		[SerializeField]
		private Wall wall;
	}
}
