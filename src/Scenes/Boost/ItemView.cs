/*
 * Shows one row of the item list. Setting fills in the icon, name, description and held count. It
 * then chooses the active control: with a count of at least 1 the use button raises onClickItem,
 * and with a count of 0 or less a lock overlay raises onInvalid. Create instantiates the row
 * prefab under the given transform in the "use_book" UI group, which the Scene clears when it is
 * destroyed. Setting is called again on refresh and when scroll rows are reused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Boost
{
	public class ItemView : MonoBehaviour {

		#region SerializeField
		// アイコンイメージ
		[SerializeField]
		private RawImage rimg;
		// アイテム名
		[SerializeField]
		private TextWithRawImage txt_name;
		// アイテム説明文
		[SerializeField]
		private TextHyphenation txt_desc;
		// 使用
		[SerializeField]
		private Text txt_use;
		// 使用するボタン
		[SerializeField]
		private Button use_btn;
		// 入場アニメ
		[SerializeField]
		private Animator anim;
		// 所持数
		[SerializeField]
		private Text txt_num;
		// アイテムが使用可能数ない場合にロックする
		[SerializeField]
		private LongPressEvent ev_lock;
		#endregion

		private SCPrizeItem item_data = null;

		// public
		public System.Action<SCPrizeItem> onClickItem;
		public System.Action<SCPrizeItem> onInvalid;

		#region CreateItem
		/// <summary>
		/// 生成
		/// </summary>
		public static ItemView Create(SCPrizeItem item_data, Transform trs)
		{
			ItemView itemView = Peltevex.Sys.UI.Manager.Create<ItemView> ("Prefabs/Boost/boost_confirm_item", trs, "use_book");
			itemView.Setting (item_data);
			return itemView;
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public void Setting(SCPrizeItem item_data)
		{
			this.item_data = item_data;
			// The entry animation replays on every Setting call, including refreshes.
			anim.SetTrigger ("entry");
			// DBから説明文を取得
			SCBD item = Common.Context.FindItem (this.item_data.id);
			if (item != null) {
				txt_desc.Text = item.desc;
			} else {
				txt_desc.Text = string.Empty;
			}
			// アイテムの名前などを取得
			string name;
			string url;
			string ex_name;
			// If PrizeToString fails, the icon, name and count keep whatever they showed before.
			if (Common.Context.PrizeToString (this.item_data, out name, out url, out ex_name))
			{
				// 画像
				if (url != null) {
					Common.UI.ImageLoader.Request (rimg, url);
				} else {
					Common.UI.ImageLoader.Request (rimg, "dummy");
				}
				// アイテム名
				TALVORA.uGUI.TextManager.SetTextRaw (txt_name, name);
				// 所持数
				txt_num.text = (this.item_data.num > 99999999) ? 99999999.ToString () : this.item_data.num.ToString ();
			}

			// Listeners are removed first so repeated Setting calls on the same row do not stack
			// handlers.
			use_btn.onClick.RemoveAllListeners ();
			ev_lock.onClick.RemoveAllListeners();
			if (this.item_data.num > 0) {
				// アイテムが１つ以上の場合はボタンイベント有効
				ev_lock.gameObject.SetActive (false);
				use_btn.onClick.AddListener (() => 
				{
					// The handler reads item_data and onClickItem at click time, so it uses the
					// latest data and callback.
					if (onClickItem!=null)
						onClickItem(this.item_data);
				});
			} else {
				// アイテムが存在しない場合
				ev_lock.gameObject.SetActive (true);
				ev_lock.onClick.AddListener (() => {
					if (onInvalid != null)
						onInvalid (this.item_data);
				});
			}

			txt_use.text = TALVORA.Text.Manager.GetText ("item_list_use_text");
		}

		#endregion
	}
}
