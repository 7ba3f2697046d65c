/*
 * Builds the item-list screen. Create instantiates the prefab in the overlay layer under the
 * "use_book" group and then calls Setup. With more than 4 items, a ReuseScroll is used whose
 * callbacks fill recycled rows. With 4 or fewer, one fixed ItemView is created for each non-null
 * entry under trs_not_scroll. Row events are forwarded through the View's own onClickItem and
 * onInvalid, which the Control sets and clears. Reflesh redraws from a new data array using the
 * same branch as Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Scenes.Shop;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Boost
{
	public class View : MonoBehaviour {

		#region Fields
		// 入場演出用
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Button btn_move;
		// 戻るボタン位置用トランスフォーム
		public Transform trs_back;
		[SerializeField]
		private Transform trs_not_scroll;
		[SerializeField]
		private ReuseScroll rscrV;
		#endregion

		private SCPrizeItem []item_datas = null;
		private ItemView[] item_view_ = null;

		public System.Action<SCPrizeItem> onClickItem;
		public System.Action<SCPrizeItem> onInvalid;
		public System.Action onClickShop;

		#region CreateView
		/// <summary>
		///  画面生成
		/// </summary>
		public static View Create(SCPrizeItem[] item_datas)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Boost/boost_confirm_ui", null, "use_book", null, Layer.Overlay, true);
			view.Setup (item_datas);
			return view;
		}
		/// <summary>
		/// アイテムリストのリフレッシュ
		/// </summary>
		public void Reflesh(SCPrizeItem[] item_datas)
		{
			this.item_datas = item_datas;
			// うまい処理が思いつかないので妥協、リファレンスが同じなので更新だけしてアイテムリストだけ更新して使います
			if (item_datas.Length > 4) {
				rscrV.Refresh ();
			} else {
				for (int i = 0; i < item_datas.Length; i++) {
					// The Unity object check skips rows that were never created for null entries,
					// or that have been destroyed.
					if (item_datas [i] != null && item_view_[i]) {
						item_view_ [i].Setting (item_datas [i]);
					}
				}
			}
		}
		/// <summary>
		/// 初期化
		/// </summary>
		private void Setup(SCPrizeItem[] item_datas)
		{
			this.item_datas = item_datas;

			btn_move.onClick.RemoveAllListeners ();
			// onClickShop is read at click time, so clearing it in StopControl disables the
			// button.
			btn_move.onClick.AddListener (() => 
			{
				// ショップへ
				if (onClickShop != null) {
					onClickShop();
				}
			});

			if (item_datas == null) {
				// With no data, only the entry animation plays and no rows are made.
				anim.SetTrigger ("entry");
				return;
			}
			// アイテムの特性によって表現方法を変える
			if (item_datas.Length > 4) {
				rscrV.onStartItem = OnStartItem;
				rscrV.onUpdateItem = OnUpdateItem;
				rscrV.Setup (item_datas.Length, 0);
			} else {
				// 動的にインスタンスを生成して配置する
				item_view_ = new ItemView[item_datas.Length];
				for (int i = 0; i < item_datas.Length; i++) {
					if (item_datas [i] != null) {
						item_view_[i] = ItemView.Create (item_datas [i], trs_not_scroll);
						// Forwarding through the View's fields means later changes to those fields
						// reach rows that were already created.
						item_view_ [i].onClickItem = (SCPrizeItem prize) => {
							if (onClickItem != null)
								onClickItem (prize);
						};
						item_view_ [i].onInvalid = (SCPrizeItem prize) => {
							if (onInvalid != null)
								onInvalid (prize);
						};
					}
				}
			}
			anim.SetTrigger ("entry");
		}
		/// <summary>
		/// Handlers are attached when a pooled row is first started. Indices past the data length
		/// are ignored.
		/// </summary>
		private void OnStartItem(int idx, GameObject go)
		{
			if (idx < item_datas.Length) {
				ItemView item_view = go.GetComponent<ItemView> ();
				item_view.Setting (item_datas [idx]);
				item_view.onClickItem = (SCPrizeItem prize) => {
					if (onClickItem != null) 
						onClickItem (prize);
				};
				item_view.onInvalid = (SCPrizeItem prize) => {
					if(onInvalid!=null)
						onInvalid(prize);
				};
			}
		}
		private void OnUpdateItem(int idx, GameObject go)
		{
			if (idx < item_datas.Length) {
				ItemView item_view = go.GetComponent<ItemView> ();
				// Only the data is reapplied, because the handlers set in OnStartItem already
				// forward through the View's fields.
				item_view.Setting (item_datas [idx]);
			}
		}
		#endregion
	}
}
