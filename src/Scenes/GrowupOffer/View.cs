/*
 * Builds the growup offer dialog from an SCGrowupOffer. Create instantiates the prefab, and Setup
 * fills in the banner, description, buy button, reward items and trade button, then loads a
 * character and plays the entry animation. User actions reach the caller only through the
 * onReward, onClickTrade and onBuy delegates, which the caller assigns after Create returns. The
 * character loads asynchronously through a LoadProxy whose onLoaded callback reads vo_path and
 * vo_msg, so Setup sets those fields before CreateChara starts the load. OnBack detaches that
 * callback, so a load that finishes after the dialog closes does nothing.
 */
using UnityEngine;
using Peltevex.Utility;
using UnityEngine.UI;
using Peltevex.Http.Item;
using TALVORA.Text;
using Peltevex.Common;
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using System;
using Peltevex.Scenes.GrowupOffer;
using Peltevex.Http.Offer;
using TALVORA.InAppPurchase;
using Peltevex.Game;
using Peltevex.Http.Prize;
using Peltevex.Common.InAppPurchase;
using TALVORA.Ab;
using Peltevex.Game.Facility;
using Peltevex.Game.Chara;
using Peltevex.Game.Drama;
using Peltevex.Http.Facility;

namespace Peltevex.Scenes.GrowupOffer
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Raised with the prize of whichever reward item fires its own onReward. A null value is
		/// allowed and is checked at every call.
		/// </summary>
		public Action<SCPrize> onReward;
		public Action onClickTrade;
		public Action onBuy;

		[SerializeField]
		private Animator			anim;
		[SerializeField]
		private Transform[]			reward_roots;
		[SerializeField]
		private Button				btn_trade;
		[SerializeField]
		private RawImage			rimg;
		[SerializeField]
		private Text				offer_desc;
		[SerializeField]
		private Transform			btn_buy_root;
		public Transform			trs_back;
		[SerializeField]
		private Peltevex.Game.RestTimeView rest_time_view;
		[SerializeField]
		private Transform			trs_msg;

		/// <summary>
		/// Setup sets this from the server words, and the character load callback reads it. An
		/// empty vo_path makes the character lip sync vo_msg instead of playing a voice.
		/// </summary>
		private string				vo_path = string.Empty;
		private string				vo_msg = string.Empty;

		// キャラ用
		private Transform			trs_spn;
		private LoadProxy			proxy;
		private Peltevex.Game.Chara.View chara_view;


		public static View Create(SCGrowupOffer offer_data)
		{
			// Setup runs before any delegate is assigned. This still works because the button
			// closures read the delegates only when clicked.
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Offer/grow_up_dialog", null, "growup");
			view.Setup(offer_data);
			return view;
		}

		public void OnBack()
		{
			// Clearing onLoaded stops a pending character load from building chara_view after the
			// dialog is backed out of.
			if (proxy != null)
			{
				proxy.onLoaded = null;
			}
		}

		private void Setup(SCGrowupOffer offer_data)
		{
			// バナー画像
			{
				string path = Static.GetImageFilePath(Static.Icon.PackGrowup, offer_data.img);
				ImageLoader.Request(rimg, path);
			}

			// 説明
			offer_desc.text = offer_data.desc;

			// 購入ボタンクラス
			if (offer_data.words == null)
			{
				// Replacing null words keeps the later words.msg check from throwing when the
				// server omits them.
				offer_data.words = new SCWords();
			}

			// Stays empty when the store has no product info, so the button shows no price.
			string store_price = string.Empty;
			TALVORA.InAppPurchase.Manager.ProductInfo product = Peltevex.Common.InAppPurchase.Model.GetProduct(offer_data.product_id);
			if (product != null)
			{
				store_price = Static.GetPrice(product.store_view_price);
			}
			ButtonResource button = ButtonResource.Create(TALVORA.Text.Manager.GetText("game_buy"), store_price, ButtonResource.TextColor.Normal, delegate()
			{
				if (onBuy != null) onBuy();
			}, null, btn_buy_root, null, ButtonResource.Size.Large);

			if (offer_data.is_bought)
			{
				// An offer that is already bought still gets its button, but the button is marked
				// as bought.
				button.SetBought(true,false);
			}

			// 報酬
			for (int i = 0; i < reward_roots.Length && i < offer_data.prizes.Length; i++)
			{
				ItemView item_view = ItemView.Create(reward_roots[i], Peltevex.Game.PlayerInfo.Model.User.lv, offer_data.prizes[i]);
				item_view.onReward = (SCPrize value) =>
				{
					if (onReward != null) onReward(value);
				};
			}

			// 取引ボタン
			btn_trade.onClick.AddListener(() =>
			{
				if (onClickTrade != null) onClickTrade();
			});

			// 立ち絵がない場合デフォルト立ち絵を表示
			if (offer_data.disp_chara != null)
			{
				// The character root is looked up by name under the animator: img "abc" gives
				// "spn_abc_root". If Find returns null, CreateChara returns without loading
				// anything.
				string path = "spn_" + offer_data.disp_chara.img + "_root";
				trs_spn = anim.transform.Find(path);

				// サーバー指定台詞
				if (string.IsNullOrEmpty(offer_data.words.msg) == false)
				{
					vo_path = offer_data.words.voice;
					vo_msg = offer_data.words.msg;

					// 吹き出し
					
					DramaTextBox drama_textbox = Peltevex.Game.Drama.DramaTextBox.CreateWithoutNextArrow(offer_data.words.msg, false, trs_msg, 2, offer_data.disp_chara.name);
					drama_textbox.Show(true);
				}
				CreateChara(trs_spn, offer_data.disp_chara.img);
			}
			else
			{
				// Without disp_chara, a fixed root and character name are used and no balloon or
				// server line applies.
				string path = "spn_fukumoto_root";
				trs_spn = anim.transform.Find(path);
				CreateChara(trs_spn, "fukumoto");
			}

			// タイマーは非表示
			rest_time_view.gameObject.SetActive(false);


			// 画面が出てくる演出
			anim.SetTrigger("entry");
		}

		// スペシャルキャラ
		private void CreateChara(Transform trs, string name)
		{
			// A missing root means there is nowhere to attach the character, so nothing loads.
			if (trs == null)
			{
				return;
			}
			// ロード情報セット
			proxy = trs.root.GetComponent<LoadProxy>();
			if (proxy == null)
			{
				proxy = trs.root.gameObject.AddComponent<LoadProxy>();
			}
			proxy.onLoaded = (UnityEngine.Object obj, LoadProxy _proxy)=>
			{
				// The loaded asset is instantiated under trs with the "offer" and "idle"
				// arguments. Voice or lip sync applies only if creation succeeded.
				chara_view = Peltevex.Game.Chara.View.Create(obj,trs, "offer","idle");
				if (chara_view != null)
				{
					if (string.IsNullOrEmpty(vo_path))
					{
						chara_view.PlayLipSync(vo_msg);
					}
					else
					{
						chara_view.SetVoice(vo_path, Serif.CueSheetName, 0);
					}
				}

			};

			// 読み込み開始
			ProxyManager.Load(Peltevex.Game.Chara.View.GetPath(name),proxy, true, false);
		}


	}
}
