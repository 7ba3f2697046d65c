/*
 * Builds the purchase dialog as a recycled scroll list of ItemView rows, one per product, plus a
 * commerce-info button and a back button, each forwarding to a public callback. Create opens it on
 * the overlay layer, runs Setup and sends a tracking event. A row gets onStartItem when it is
 * first bound and onUpdateItem when it is reused; both ignore indexes outside the product list.
 */
using System;
using System.Collections.Generic;
using TALVORA.InAppPurchase;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys;
using ProductInfo = TALVORA.InAppPurchase.Manager.ProductInfo;
using TALVORA.uGUI;
using TALVORA.Scene;

namespace Peltevex.Game.Recover.Purchase
{
	public class View : MonoBehaviour
	{
		/// <summary>
		/// クローズ時のコールバック.
		/// </summary>
		public Action onClose;

		/// <summary>
		/// 購入時のコールバック.
		/// </summary>
		public Action<ProductInfo> onBuy;

		/// <summary>
		/// 特商法へコールバック.
		/// </summary>
		public Action onCommerce;

		/// <summary>
		/// リサイクルスクロール.
		/// </summary>
		[SerializeField]
		private ReuseScroll rscr = null;

		/// <summary>
		/// 特商法ボタン.
		/// </summary>
		[SerializeField]
		private Button btnCommerce = null;

		/// <summary>
		/// ダイアログのアニメーション.
		/// </summary>
		[SerializeField]
		private Animator anim = null;

		ButtonBack btnBack = null;

		/// <summary>
		/// The items list is captured by the row handlers, so later binds read whatever the list
		/// holds at that moment.
		/// </summary>
		public static View Create (List<ProductInfo> items)
		{
			View view = Sys.UI.Manager.Create<View>("Prefabs/Recover/Purchase/purchase_dialog", null, "recover", null, Layer.Overlay, true);
			view.Setup(items);

			//プレミアム情報表示（１回目）
			EventTrackerPluginManager.TrackEvent(EventTrackerPluginManager.Event.PurchaseView1, EventTrackerPluginManager.Param.None, string.Empty);
			return view;
		}

		void Setup (List<ProductInfo> items)
		{
		btnCommerce.onClick.AddListener(() => {
			if (onCommerce != null) {
					onCommerce();
				}
			});

			// First bind of a row runs the full Setup, which adds its click listener, then sets
			// the buy callback and plays the entry animation.
			rscr.onStartItem = (int index, GameObject gameObject) => {
				if (items.Count <= index || index < 0) {
					return;
				}

				var obj = gameObject.GetComponent<ItemView>();
				obj.Setup(items[index]);

				obj.onClick = (ProductInfo item) => {
					if (onBuy != null) {
						onBuy(item);
					}
				};
				obj.OnEntry();
			};

			// Reuse of a row only calls Refresh, so the row keeps the listener and onClick it
			// already has, and it plays the stay animation instead of entry.
			rscr.onUpdateItem = (int index, GameObject gameObject) => {
				if (items.Count <= index || index < 0) {
					return;
				}

				var obj = gameObject.GetComponent<ItemView>();
				obj.Refresh(items[index]);
				obj.OnStay();
			};
			rscr.Setup(items.Count);

			btnBack = ButtonBack.Create(transform);
			btnBack.onClick = () => {
				if (onClose != null) {
					onClose();
				}
			};

			anim.SetTrigger("entry");
		}
	}
}
