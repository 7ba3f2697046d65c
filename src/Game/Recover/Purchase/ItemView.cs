/*
 * Shows one purchasable product as a row with an icon, name, description, price and buy button,
 * and reports clicks with the product the row currently holds. Create instantiates the row prefab
 * and calls Setup once. Setup wires the button and the fixed buy label, then hands off to Refresh.
 * Refresh fills in the content and can run again later to rebind the same row to another product.
 * OnEntry, OnStay and OnOut only fire animator triggers.
 */
using System;
using TALVORA.InAppPurchase;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys;
using ProductInfo = TALVORA.InAppPurchase.Manager.ProductInfo;
using TALVORA.uGUI;
using TALVORA.Text;

namespace Peltevex.Game.Recover.Purchase
{
	public class ItemView : MonoBehaviour
	{
		/// <summary>
		/// クリック時のコールバック.
		/// </summary>
		public Action<ProductInfo> onClick;

		/// <summary>
		/// クリックボタン.
		/// </summary>
		[SerializeField]
		private Button btn;

		/// <summary>
		/// アイコン用イメージ.
		/// </summary>
		[SerializeField]
		private RawImage rimg;

		/// <summary>
		/// name用テキスト.
		/// </summary>
		[SerializeField]
		private Text txtName;

		/// <summary>
		/// 説明用テキスト.
		/// </summary>
		[SerializeField]
		private Text txtDesc;

		/// <summary>
		/// 価格用テキスト.
		/// </summary>
		[SerializeField]
		private Text txtPrice;

		/// <summary>
		/// 購入テキスト.
		/// </summary>
		[SerializeField]
		private Text txtBuy;

		/// <summary>
		/// アニメーション.
		/// </summary>
		[SerializeField]
		private Animator animator = null;

		/// <summary>
		/// Product last passed to Refresh; the click listener reads this field when clicked, so a
		/// row rebound through Refresh reports its newest product.
		/// </summary>
		ProductInfo item;

		public static ItemView Create (ProductInfo item, Transform root)
		{
			var view = Sys.UI.Manager.Create<ItemView>("Prefabs/Recover/Purchase/purchase_dialog_item", root);
			view.Setup(item);
			return view;
		}

		public void Setup (ProductInfo item)
		{
			// Setup adds a listener on each call, while Refresh adds none, so rebinding should go
			// through Refresh.
			btn.onClick.AddListener(() => {
				if (onClick != null) {
					onClick(this.item);
				}
			});

			txtBuy.text = TALVORA.Text.Manager.GetText("game_buy");

			Refresh(item);
		}

		public void Refresh (ProductInfo item)
		{
			this.item = item;

			// The icon key is the text after the last dot of product_id, or the whole id when it
			// has no dot; e.g. "a.b.gem100" has l_pos 3 and l_num 10 - 4 = 6, giving "gem100".
			string key = null;
			int l_pos = item.product_id.LastIndexOf('.');
			int l_num = item.product_id.Length - (l_pos + 1);
			if (l_pos >= 0) {
				//末尾の文字列切り取り
				key = item.product_id.Substring((l_pos + 1), l_num);
			} else {
				key = item.product_id;
			}

			var path = Static.GetImageFilePath(Static.Icon.Item, key);
			ImageLoader.Request(rimg, path);

			txtName.text = item.name;

			// The bonus wording is used only when free points are above zero, and it receives both
			// the bought and the free amounts.
			if (item.add_cp_free > 0) {
				txtDesc.text = TALVORA.Text.Manager.GetText("purchase_item_desc_bonus", item.add_cp_buy, item.add_cp_free);
			} else {
				txtDesc.text = TALVORA.Text.Manager.GetText("purchase_item_desc", item.add_cp_buy);
			}

			txtPrice.text = Static.GetPrice(item.store_view_price);
		}

		public void OnEntry ()
		{
			animator.SetTrigger("entry");
		}

		public void OnStay ()
		{
			animator.SetTrigger("stay");
		}

		public void OnOut ()
		{
			animator.SetTrigger("out");
		}
	}
}
