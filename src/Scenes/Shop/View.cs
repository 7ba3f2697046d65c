/*
 * Main shop UI. Setup builds three tabs, filters the product list per tab into a two-column
 * reusable scroll list, wires buttons to public callbacks, and sets up a banner carousel with page
 * markers and an optional special shop button. The shop character loads asynchronously through a
 * LoadProxy, speaks one entry line, and a touch starts the speech balloon's out animation. Product
 * clicks pass the tab index to onClick; banner clicks pass 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.Scene;
using Peltevex.Utility.MVC;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http;
using Peltevex.Http.User;
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.Shop
{
	using FlyText = Peltevex.Common.UI.FlyText;
	using Button = UnityEngine.UI.Button;
	public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// Tab order matches the tab indices in Setup and the list types chosen in CreateTabItem.
        /// </summary>
        public enum Tab
        {
            pack,
            item,
            farm,
        } 
        /// <summary>
        /// Receives the clicked product and the tab it came from; banner clicks always pass 0.
        /// </summary>
        public System.Action<Http.Shop.SCProductItem, int> onClick;
		public System.Action onClickTrade;
		public System.Action onClickGem		= null;
		public System.Action onClickSpShop	= null;
		public System.Action onClickExchange	= null;
		public Transform trs_resource;

		#region SerializeField
		[SerializeField]
		private Animator anim					= null;
        [SerializeField]
        private Transform trsTabRoot		    = null;
        
        [SerializeField]
        private GameObject balloon_item			= null;
        [SerializeField]
        private Animator balloon_anim			= null;
        [SerializeField]
        private Text balloon_text				= null;
        [SerializeField]
        private Transform trsCharaRoot			= null;
		[SerializeField]
		private Button btn_trade				= null;
		[SerializeField]
		private Button btn_gem					= null;
		[SerializeField]
		private Button btn_exchange				= null;
		[SerializeField]
		private Button btn_exchange_lock		= null;
		[SerializeField]
		private GameObject go_exchange_lock 	= null;
		[SerializeField]
        private TALVORA.uGUI.ReuseScroll rscrV	= null;
		[SerializeField]
		private ScrollRect scroll_rect			= null;

		[SerializeField]
		private Transform trs_banner			= null;
		[SerializeField]
		private Transform trs_banner_page		= null;

		//前後ボタン
		[SerializeField]
		private Button btn_banner_page_next		= null;
		[SerializeField]
		private Button btn_banner_page_back		= null;

		[SerializeField]
		private Transform trs_btn_sp_shop		= null;
		#endregion

		private Common.UI.Tab tab				= null;
        private int tab_idx                     = 0;

        /// <summary>
        /// org_items keeps the full product list, and tab_items is the subset for the current tab
        /// that the scroll rows read.
        /// </summary>
        private SCProductItem[] org_items       = null;
        private SCProductItem[] tab_items       = null;

		//バナーページビュー
		private int view_banner_page_idx = 0;
		/// <summary>
		/// One page marker per banner, indexed by view_banner_page_idx.
		/// </summary>
		private BannerPageView[] banner_pages = null;
		private BannerView banner = null;

        /// <summary>
        /// is_talk means the balloon is showing, so touches may animate it out; is_talked stops the
        /// entry line from playing more than once.
        /// </summary>
        private bool is_talk                    = false;
        public bool is_talked                   = false;
        
        private Game.Chara.View chr             = null;

        private TALVORA.Ab.LoadProxy proxy;

        public static View Create(Http.Shop.SCProductItem[] items, Http.Shop.SCBanner[] banners, bool is_igt, bool is_move_boost, bool is_ofr, bool is_new_ofr)
        {
			// Created in the "shop" UI group, which the scene clears on destroy.
			View view = Sys.UI.Manager.Create<View>("Prefabs/Shop/shop_ui", null, "shop");

			//　IGTボタンを押した時は復元するので呼び出し不要
			if (is_igt == false)
			{
				view.Setup(items, banners, is_move_boost, is_ofr, is_new_ofr);
			}
			return view;
        }

        public void OnBack()
        {
			// Detaching onLoaded means a character load that finishes after leaving does not
			// create a view or start speech.
			if (proxy != null)
			{
				proxy.onLoaded = null;
			}
        }

		/// <summary>
		/// チュートリアル要タグセット
		/// </summary>
		public void SetTutorialTag(Http.Shop.SCProductItem[] items, Http.Shop.SCBanner[] banners)
		{
			// タグセット
			trs_banner.tag = "tutorial_tgt_node_0";

			// シーンと同じ初期化を行う
			Setup(items, banners, false, false, false);
		}

		/// <summary>
		/// チュートリアル要タグリセット
		/// </summary>
		public void ResetTutorialTag()
		{
			trs_banner.tag = "Untagged";
		}

		public void CreateCharaView()
        {
			// The proxy is reused if the root already has one, so no second component is added.
			proxy = trsCharaRoot.root.GetComponent<TALVORA.Ab.LoadProxy>();
			if (proxy == null)
			{
				proxy = trsCharaRoot.root.gameObject.AddComponent<TALVORA.Ab.LoadProxy>();
			}

			proxy.onLoaded = (UnityEngine.Object obj, TALVORA.Ab.LoadProxy _proxy)=>
			{
				chr = Game.Chara.View.Create(obj, trsCharaRoot, "shop", "idle");
				// セリフ
				TalkChara(Game.Facility.Serif.GetShopEntry());
			};

			// The character view is built only in the onLoaded callback above, after the asset has
			// loaded.
			TALVORA.Ab.ProxyManager.Load(Game.Chara.View.GetPath("fukumoto"), proxy);
        }

        public void OnStartItem(int idx, GameObject go)
        {
            LineView view = go.GetComponent<LineView>();
            // Each row shows two products, starting at idx*2; row 3 shows items 6 and 7.
            view.Setup(tab_items, idx * 2);
            view.onClick = (Http.Shop.SCProductItem item) =>
            {
                if (onClick != null)
                {
                    onClick(item, tab_idx);
                }
            };
        }

        public void OnUpdateItem(int idx, GameObject go)
        {
            LineView view = go.GetComponent<LineView>();
            view.Refresh(tab_items, idx * 2);
        }

        public void UpdateList(Http.Shop.SCProductItem[] items = null, Http.Shop.SCBanner[] banners = null)
        {
            // Passing null items keeps the previous list and only refilters for the current tab.
            if(items != null)
            {
                org_items = items;
            }

			// Banners are refreshed only when a banner view exists, and the page marker goes back
			// to the first page.
			if (banner != null && banners != null)
			{
				banner.UpdateBanner(banners);
				ResetBannerPage();
			}
			
            tab_items = CreateTabItem(tab_idx);
            scroll_rect.verticalNormalizedPosition = 0.0f;
            // The row count rounds up; 5 items give (5+1)/2 = 3 rows, with the last row half
            // filled.
            int cnt = (tab_items.Length + (2 - 1)) / 2;
            rscrV.Clear();
            rscrV.Setup(cnt);
        }

        #region SerializeField
        
        #endregion
        #region 関数

        private void Setup(SCProductItem[] items, SCBanner[] banners, bool is_move_boost, bool is_ofr, bool is_new_ofr)
        {
            org_items       = items;
            tab_idx         = 0;
            tab_items       = CreateTabItem(tab_idx);

            // Fills the first tab's list before building the tab control, since SetOn below can
            // fire onChangeTab.
            tab             = Common.UI.Tab.Create(Common.UI.Tab.Num.Three, trsTabRoot);
            tab.SetText(0, TALVORA.Text.Manager.GetText("shop_tab_pack"));
            tab.SetText(1, TALVORA.Text.Manager.GetText("shop_tab_item"));
            tab.SetText(2, TALVORA.Text.Manager.GetText("shop_tab_farm"));

			rscrV.onStartItem = OnStartItem;
			rscrV.onUpdateItem = OnUpdateItem;
			// Switching tabs stores the index and rebuilds the list through UpdateList.
			tab.onChangeTab = (int _tab) =>
            {
                tab_idx = _tab;
                UpdateList();
            };

            // 土地課金の画面から来た場合の処理
            int tmp_tab = 0;
            // Coming from the land purchase screen opens the farm tab instead of the first tab.
            if (is_move_boost)
            {
                tmp_tab = (int)Tab.farm;
            }
            tab.SetOn(tmp_tab);


			btn_trade.onClick.AddListener(() => { if (onClickTrade != null) { onClickTrade(); } });
			btn_gem.onClick.AddListener(() =>
			{
				if (onClickGem != null)
				{
					onClickGem();
				}
			});

			// Exchange counts as locked only when both the PVP menu and the fame shop are locked.
			bool is_ex_lock = (Context.IsLock(Peltevex.Server.Define.LockMenu.PVP) && Context.IsLock(Peltevex.Server.Define.LockMenu.FAME_SHOP));
			go_exchange_lock.SetActive(is_ex_lock);

			if (is_ex_lock)
			{
				// 解放が出来てなかったら解放条件の文言を出す
				btn_exchange_lock.onClick.AddListener(() =>
				{
					// 解放条件出す
					FlyText.View.Add(TALVORA.Text.Manager.GetText("game_lock_msg"));
				});
			}
			else
			{
				// 解放が出来てれば交換所へ移動
				btn_exchange.onClick.AddListener(() =>
				{
					if (onClickExchange != null)
					{
						onClickExchange();
					}
				});
			}
			
			// バナーとバナーページの初期化
			view_banner_page_idx = 0;
			if (banners != null && banners.Length > 0)
			{
				banner = BannerView.Create(banners, trs_banner);
				// The banner id is looked up in the full product list; no call is made if no
				// product has that uniq.
				banner.onClickBanner = (long id) =>
				{
					// IDから商品を探して飛ばす
					Http.Shop.SCProductItem item = SearchItems(id);
					if (onClick != null && item != null)
					{
                        // バナーから商品を飛ばすときのみ引数に0を渡す。0は1番目のタブを表している。
						onClick(item, 0);
					}
				};

				banner_pages = new BannerPageView[banners.Length];
				for (int i = 0; i < banner_pages.Length; i++)
				{
					// Only the first marker starts active, matching view_banner_page_idx of 0.
					banner_pages[i] = BannerPageView.Create((i == 0), trs_banner_page);
				}

				// 前後ボタンにイベント登録
				btn_banner_page_next.onClick.AddListener(() =>
				{
					UpdateBanner(true);
				});
				btn_banner_page_back.onClick.AddListener(() =>
				{
					UpdateBanner(false);
				});
			}
			else
			{
				// Without banners the paging buttons are hidden, and UpdateBanner is never wired.
				btn_banner_page_next.gameObject.SetActive(false);
				btn_banner_page_back.gameObject.SetActive(false);
			}

			// オファー(スペシャルショップ)リンクボタン
			if (is_ofr)
			{
				// The special shop button exists only when is_ofr is set; the badge is cleared on
				// click only if onClickSpShop is assigned.
				var btn_sp_shop = Common.UI.ButtonSpecialShop.Create(trs_btn_sp_shop, "shop");
				btn_sp_shop.onClick = () =>
				{
					if (onClickSpShop != null)
					{
						btn_sp_shop.SetBadge(false);
						onClickSpShop();
					}
				};
				btn_sp_shop.SetBadge(is_new_ofr);
			}
			
			// エントリーモーション
			anim.SetTrigger("entry");
        }

		/// <summary>
		/// バナーを前へ進める
		/// </summary>
		/// <param name="is_next">されている画像を次にしたい場合はtrue。前に戻したい場合はfalse。</param>
		private void UpdateBanner(bool is_next)
		{
			// The index wraps around both ways; with 3 pages, next from 2 gives 0 and back from 0
			// gives 2.
			banner_pages[view_banner_page_idx].Setup(false);
			if (is_next)
			{
				view_banner_page_idx++;
				if (view_banner_page_idx >= banner_pages.Length)
				{
					view_banner_page_idx = 0;
				}
			}
			else
			{
				view_banner_page_idx--;
				if (view_banner_page_idx < 0)
				{
					view_banner_page_idx = banner_pages.Length - 1;
				}
			}
			banner_pages[view_banner_page_idx].Setup(true);
			banner.ChangeImg(view_banner_page_idx);
		}

		/// <summary>
		/// バナー情報のリセット
		/// </summary>
		private void ResetBannerPage()
		{
			// The current marker is turned off before marker 0 is turned on, so only one stays
			// active.
			banner_pages[view_banner_page_idx].Setup(false);
			banner_pages[0].Setup(true);
			view_banner_page_idx = 0;
		}

        private SCProductItem[] CreateTabItem(int type)
        {
            List<SCProductItem> items = new List<SCProductItem>();
            // The pack tab, and any index other than item or farm, lists Gem type products.
            int list_type = (int)Http.Shop.SCProductItem.Type.Gem;
            if(type == (int)Tab.item)
            {
                list_type = (int)Http.Shop.SCProductItem.Type.Item;
            }
            else if(type == (int)Tab.farm)
            {
                list_type = (int)Http.Shop.SCProductItem.Type.Wide;
            }
            for(int i = 0; i < org_items.Length; ++i)
            {
                if (list_type == org_items[i].list_type)
                {
                    items.Add(org_items[i]);
                }
            }
            return items.ToArray();
        }

		/// <summary>
		/// Registered for touch start in Awake. Once speech has begun, a touch starts the balloon's
		/// out animation unless it is already playing.
		/// </summary>
		public void AnimEnd(TALVORA.Touch.Info info)
		{
			if (is_talk)
			{
				if (!balloon_anim.GetCurrentAnimatorStateInfo(0).IsName("shop_text_balloon_out"))
				{
					balloon_anim.SetTrigger("out");
				}
			}
		}

		private SCProductItem SearchItems(long id)
		{
			// Null is returned when no list has been set or no product matches the id.
			if (org_items == null) { return null; }
			for (int i = 0; i < org_items.Length; i++)
			{
				if (org_items[i].uniq == id)
				{
					return org_items[i];
				}
			}
			return null;
		}

        // セリフ開始
        private void TalkChara(Game.Facility.Serif.Data data)
        {
            // Speaks only once per view and only after the character has loaded; any voice still
            // playing is stopped first.
            if (!is_talked && chr != null)
            {
                Sys.Sound.Voice.Player.Stop();
                chr.SetVoice(data.voice, Game.Facility.Serif.CueSheetName);

                balloon_item.SetActive(true);
                balloon_text.text = data.text;
                balloon_anim.SetTrigger("entry");

                is_talk = true;
                is_talked = true;
            }
        }

		/// <summary>
		/// Registering here and unregistering in OnDestroy keeps the touch callback tied to this
		/// view's lifetime.
		/// </summary>
		private void Awake()
		{
			// タッチ登録
			TALVORA.Touch.Manager.RegisterStart(AnimEnd);
		}

		private void OnDestroy()
		{
			// タッチ解除
			TALVORA.Touch.Manager.UnRegisterStart(AnimEnd);
		}
		#endregion
		#region プライベート関数
		#endregion
	}
}
