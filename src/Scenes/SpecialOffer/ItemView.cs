// ItemView.cs

using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Game;
using FlyText = Peltevex.Common.UI.FlyText;
using Prize = Peltevex.Game.Prize;

namespace Peltevex.Scenes.SpecialOffer {
    /// <summary>
    /// One card in the special-offer list, built by either Create overload. The banner image is on
    /// one face and the prize views are on the other; btn_change flips between them through the
    /// animator and mode_.
    /// </summary>
    public class ItemView : MonoBehaviour
    {
		/// <summary>
		/// Raised with the pack when a shop-pack card's buy button is pressed. The SCProductItem is
		/// passed where SCPack is expected, so it must convert implicitly to SCPack.
		/// </summary>
		public System.Action< Peltevex.Http.Item.SCPack > onBuy = null;

		/// <summary>
		/// Raised with the offer when a growth-offer card's buy button is pressed.
		/// </summary>
		public System.Action< Peltevex.Http.Offer.SCGrowupOffer > onBuyGrowup = null;

		/// <summary>
		/// For packs, raised when a prize view is tapped or long-pressed. For growth offers, raised
		/// when a reward view reports its reward.
		/// </summary>
		public System.Action< Peltevex.Http.Prize.SCPrize > onPrize = null;



        #region sub class

        /// <summary>
        /// アイテム名
        /// </summary>
        [System.Serializable]
        public class TrsPrize
        {
            /// <summary>
            /// Anchor that the prize view for this slot is created under.
            /// </summary>
            public Transform trs = null;
            /// <summary>
            /// Optional label for the prize name; the regular prize loop in SetPrize skips naming
            /// when it is null.
            /// </summary>
            public Text      name = null;
        }

        /// <summary>
        /// パターンごとの基準Trs
        /// </summary>
        [System.Serializable]
        public class TrsPattern
        {
            /// <summary>
            /// Anchors for one layout; SetPrize uses trs_pattern[n - 1] for n prizes.
            /// </summary>
            public TrsPrize[] trs_prize;
        }

        #endregion

        [SerializeField]
        private Animator anim = null;

        [SerializeField]
        private Button btn_change = null;

        [SerializeField]
        private Text title = null;

        [SerializeField]
        private TALVORA.uGUI.TextHyphenation desc = null;

        [SerializeField]
        private RestTimeView rest_time_view = null;

        [SerializeField]
        private GameObject go_limit_none = null;

        [SerializeField]
        private Transform trs_btn = null;

        [SerializeField]
        private Transform trs_ic_new = null;

        /// <summary>
        /// Indexed by prize count minus one in SetPrize. The growth-offer Setup always takes the
        /// last entry.
        /// </summary>
        [SerializeField]
        private TrsPattern[] trs_pattern = null;

        // -----------------
        // Front

        [SerializeField]
        private GameObject go_prize = null;

        // -----------------
        // Back

        [SerializeField]
        private RawImage rimg = null;

        /// <summary>
        /// Filled by SetPrize for packs only; it stays null on growth-offer cards.
        /// </summary>
        private Prize.View[] prize_view = null;

        private TALVORA.Common.Mode mode_ = null;
        /// <summary>
        /// True while the banner face shows. The flip handler toggles it before setting
        /// State.Change, so Change_Init reads the face being switched to.
        /// </summary>
        private bool  is_banner = true;

        /// <summary>
        /// Filled only by the growth-offer Setup; it stays null on pack cards.
        /// </summary>
        private Peltevex.Scenes.GrowupOffer.ItemView[] item_views = null;

        /// <summary>
        /// The flip handlers set Change, and Change_Init sets None again at its end, so the two
        /// values bracket one face switch.
        /// </summary>
        private enum State
        {
            None = 0,
            Change,
        }

        /// <summary>
        /// アニメーション可能
        /// </summary>
        private bool is_anim
        {
            get
            {
                // With no animator, flipping is never allowed.
                if( anim == null ) return false;

                // Only the two resting states allow a flip. A press during the entry animation or
                // a running switch is ignored, so taps cannot stack switch triggers.
                if( anim.GetCurrentAnimatorStateInfo(0).IsName("special_offer_item_stay_banner") ) return true;
                if( anim.GetCurrentAnimatorStateInfo(0).IsName("special_offer_item_stay_prize") ) return true;

                return false;
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        public static ItemView Create(
            Http.Shop.SCProductItem item,
            bool is_new,
            Transform trs
        )
        {
            // Both overloads load the same prefab into the special_offer group, which Scene clears
            // on destroy. They then fill it through the matching Setup.
            var prefab = "Prefabs/SpecialOffer/special_offer_item";

            var component = Sys.UI.Manager.Create<ItemView>(prefab, trs, "special_offer", null, TALVORA.uGUI.Layer.UI, false);

            component.Setup( item, is_new );

            return component;
        }

        /// <summary>
        /// 生成
        /// </summary>
        public static ItemView Create(
            Http.Offer.SCGrowupOffer item,
            Transform trs
        )
        {
            var prefab = "Prefabs/SpecialOffer/special_offer_item";

            var component = Sys.UI.Manager.Create<ItemView>(prefab, trs, "special_offer", null, TALVORA.uGUI.Layer.UI, false);
            
            component.Setup( item );

            return component;
		}

        /// <summary>
        /// Fills a shop-pack card in order: flip handler, title, remaining-purchase text, banner,
        /// price button, prizes, time limit, NEW badge, and finally the entry trigger.
        /// </summary>
        private void Setup(
            Peltevex.Http.Shop.SCProductItem item,
            bool is_new
        )
        {
            // -----------------
            // Front...

            btn_change.onClick.AddListener( () =>
                    {
                        if( is_anim == true ) 
                        {
                            is_banner = !is_banner;

                            anim.SetTrigger("switch");

                            mode_.set( State.Change );
                        }
                    });

            // ------------
            // 基本情報

            title.text = TALVORA.Text.Manager.GetText("offer_pack_title", item.name );
            // Shows the purchases left; e.g. limit_buy_num 3 and now_buy_num 1 give 2.
            desc.Text = TALVORA.Text.Manager.GetText("offer_special_desc", item.limit_buy_num - item.now_buy_num);

            // ------------
            // banner

            var url = Common.Static.GetImageFilePath(Common.Static.Icon.PackBanner, item.sp_img);

            // The banner is requested into rimg by URL, built from the pack's sp_img under the
            // pack-banner icon kind.
            ImageLoader.Request( rimg, url, null );

            // ------------
            // ボタン

            string _price = string.Empty;
            var _color = ButtonResource.TextColor.Normal;
            // Store-priced packs take their label from the in-app purchase product list, and the
            // label stays empty if the product is not found. Every other price type shows the CP
            // icon and amount in CP text colour.
            if( item.price_type == 6 ) // real
            {
                //-----------------------
                // info
                var info = Common.InAppPurchase.Model.GetProduct( item.product_id );
                if( info != null )
                {
                    _price = Common.Static.GetPrice( info.store_view_price );
                }
                else
                {
                    _price = string.Empty;
                }
            }
            else
            {
                _price = TALVORA.Text.Manager.GetText("game_icon_num", "item_ic_cp", item.price );
                _color = ButtonResource.TextColor.CP;
            }

            // The first callback forwards a buy to onBuy. The second shows a fly text: the
            // buy-limit message if the pack is bought, otherwise the not-enough-CP message.
            var sbtn =ButtonResource.Create(
                TALVORA.Text.Manager.GetText("shop_buy_title"),
                _price,
                _color,
                () => {

                    if( onBuy != null ) onBuy.Invoke( item );
                },
                () => {

                    // お知らせする
                    if( item.is_bought == true )
                    {
                        // 購入済み
                        FlyText.View.Add( TALVORA.Text.Manager.GetText("game_less_buy_limit") );
                    }
                    else
                    {
                        FlyText.View.Add( TALVORA.Text.Manager.GetText("game_less_cp") );
                    }
                },
                trs_btn,
                "SpecialOffer",
                ButtonResource.Size.Small,
                Common.SE.Cue.DecideNormal
            );

            // Graying rules: a store pack grays only when bought; a free pack (price_type 1) is
            // not grayed unless bought; a CP pack grays when the user's cp is below the price. For
            // example, cp 50 and price 80 grays it, while cp 80 and price 80 does not.
            if( item.price_type == 6 ) // real
            {
                if( item.is_bought == true )
                {
                    sbtn.SetBought( true, false );

                    sbtn.SetGrayScale( true );
                }
                else
                {
                    sbtn.SetGrayScale( false );
                }
            }
            else
            {
                if( item.is_bought == true )
                {
                    sbtn.SetBought( true, false );
                }
                else if( (item.price_type == 1) ) // free
                {
                    sbtn.SetGrayScale( false );
                }
                else
                {
                    sbtn.SetGrayScale( Game.PlayerInfo.Model.User.cp < item.price );
                }
            }
            // Whatever branch ran above, a bought pack ends marked as bought and grayed.
            if( item.is_bought == true )
            {
                sbtn.SetBought( true, false );
                sbtn.SetGrayScale( true );
            }

            // ------------
            // 特典情報

            SetPrize( item );

            // ------------
            // 残り時間

            if( item.end_ts > 0 )
            {
                // A positive end_ts starts an HH:MM:SS countdown and hides the no-limit object.
                // Zero or a negative value hides the timer and shows the no-limit object instead.
                rest_time_view.Setup( item.end_ts, null, false, -1L, Common.Static.TimeFormat.HHMMSS );

                go_limit_none.SetActive( false );
            }
            else
            {
                rest_time_view.gameObject.SetActive( false );

                go_limit_none.SetActive( true );
            }

            // ------------
            // NEW

            if( is_new == true )
            {
                // The NEW badge is spawned under trs_ic_new and not kept in a field.
                Peltevex.Sys.UI.Manager.Create( "Prefabs/Common/UI/icon_new", trs_ic_new, null, null, TALVORA.uGUI.Layer.UI, false );
            }

            // ------------
            // Entry

            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Fills a growth-offer card. It has no time limit, always uses the store price and the
        /// last layout in trs_pattern, and its back face holds GrowupOffer.ItemView children
        /// instead of prize views.
        /// </summary>
        private void Setup(
            Peltevex.Http.Offer.SCGrowupOffer item
        )
        {
            // -----------------
            // Change
            btn_change.onClick.AddListener( () =>
                    {
                        if( is_anim == true ) 
                        {
                            is_banner = !is_banner;

                            anim.SetTrigger("switch");

                            mode_.set( State.Change );
                        }
                    });

            // ------------
            // 残り時間
            rest_time_view.gameObject.SetActive( false );

            // Growth offers always show the no-limit object.
            go_limit_none.SetActive( true );

            // ------------
            // 基本情報

            title.text = TALVORA.Text.Manager.GetText("offer_pack_plv_title");
            // Shows 0 purchases left when bought and 1 otherwise.
            desc.Text = TALVORA.Text.Manager.GetText("offer_special_desc", item.is_bought ? 0 : 1);

            // ------------
            // banner

            var url = Common.Static.GetImageFilePath(Common.Static.Icon.PackGrowup, item.sp_img);

            ImageLoader.Request( rimg, url, null );

            // ------------
            // ボタン

            string _price = string.Empty;
            var _color = ButtonResource.TextColor.Normal;

            //-----------------------
            // info
            var info = Common.InAppPurchase.Model.GetProduct( item.product_id );
            // If the store product is missing, the price label stays empty.
            if( info != null )
            {
                _price = Common.Static.GetPrice( info.store_view_price );
            }
            else
            {
                _price = string.Empty;
            }

            // Only a buy callback is given. Bought offers are marked and grayed just below.
            var sbtn =ButtonResource.Create(
                TALVORA.Text.Manager.GetText("shop_buy_title"),
                _price,
                _color,
                () => {

                    if( onBuyGrowup != null ) onBuyGrowup.Invoke( item );
                },
                null,
                trs_btn,
                "SpecialOffer",
                ButtonResource.Size.Small,
                Common.SE.Cue.DecideNormal
            );

            if( item.is_bought == true )
            {
                sbtn.SetBought( true, false );
                sbtn.SetGrayScale( true );
            }

            // ------------
            // 特典情報

            var trs_pattern = this.trs_pattern[this.trs_pattern.Length - 1];

            // Prizes beyond the anchor count are dropped; e.g. 5 anchors and 7 prizes build 5
            // views.
            int length = trs_pattern.trs_prize.Length < item.prizes.Length ? trs_pattern.trs_prize.Length : item.prizes.Length;

            this.item_views = new Peltevex.Scenes.GrowupOffer.ItemView[ length ];
            for( int i = 0; i < length; ++i )
            {
                // Each reward view is given the player's current level. Its onReward is forwarded
                // through onPrize, which is read when the event fires.
                this.item_views[i] = Peltevex.Scenes.GrowupOffer.ItemView.Create( trs_pattern.trs_prize[i].trs, Game.PlayerInfo.Model.User.lv, item.prizes[i] );
                this.item_views[i].onReward = ( Http.Prize.SCPrize value ) =>
                {
                    if( onPrize != null ) onPrize.Invoke(value);
                };
            }

            // The card starts on the banner face; Change_Init shows the prize root after a flip.
            go_prize.SetActive( false );

            // ------------
            // NEW

            if( item.is_new == true )
            {
                Peltevex.Sys.UI.Manager.Create( "Prefabs/Common/UI/icon_new", trs_ic_new, null, null, TALVORA.uGUI.Layer.UI, false );
            }

            // ------------
            // Entry

            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Builds one Prize.View per regular and per daily prize. It uses the layout whose index is
        /// the total count minus one, so the anchor count matches the total.
        /// </summary>
        private void SetPrize(
            Http.Item.SCPack item
        )
        {
            // Trace: 2 prizes and 3 daily prizes make 5 and select trs_pattern[4]. If only 4
            // layouts exist, the count is capped at 4, the warning is logged, and the daily loop
            // fills only indexes 2 and 3.
            int view_count = item.prizes.Length;

            // デイリー
            if( item.daily_prize != null )
            {
                view_count += item.daily_prize.Length;

                if( view_count > this.trs_pattern.Length )
                {
                    view_count = this.trs_pattern.Length;

                    // クライアント側との約束違反
                    Debug.LogWarning("クライアント側との約束違反");
                }
            }
            this.prize_view = new Prize.View[ view_count ];
            var trs_pattern = this.trs_pattern[ view_count - 1 ].trs_prize;

            string n_name;
            string n_desc;
            string n_icon;

            // prizes
            for( int i = 0; i < item.prizes.Length; ++i )
            {
                // A name is written only when the anchor has a label and PrizeToString succeeds.
                // The view itself is created either way.
                if( (trs_pattern[i].name != null) && 
                    (Common.Context.PrizeToString(item.prizes[i], out n_name, out n_desc, out n_icon) == true) )
                {
                    // A prize with id 100 has its name wrapped in the item_list_grant text.
                    if( item.prizes[i].id == 100 )
                    {
                        n_name = TALVORA.Text.Manager.GetText("item_list_grant", n_name );
                    }

                    trs_pattern[i].name.text = n_name;
                }
                // Tap and long press both forward the prize through onPrize.
                this.prize_view[i] = Prize.View.Create( item.prizes[i], trs_pattern[i].trs, null, true, false, true, -1, false, string.Empty );
                this.prize_view[i].onClick = ( Http.Prize.SCPrize value ) =>
                {
                    if( this.onPrize != null ) this.onPrize( value );
                };
                this.prize_view[i].onLongPress = ( Http.Prize.SCPrize value ) =>
                {
                    if( this.onPrize != null ) this.onPrize( value );
                };
            }

            // daily_prize
            if( item.daily_prize != null )
            {
                int start = item.prizes.Length;
                // Daily prizes continue after the regular ones and stop at view_count, so a capped
                // total drops the last daily prizes.
                for( int i = 0; (i < item.daily_prize.Length) && (i + start < view_count); ++i )
                {
                    int index = i + start;
                    // Daily views receive login_day_num and a true final flag, where regular views
                    // pass -1 and false.
                    this.prize_view[index] = Prize.View.Create( item.daily_prize[i], trs_pattern[index].trs, null, true, false, true, item.login_day_num, true, string.Empty );
                    this.prize_view[index].onClick = ( Http.Prize.SCPrize value ) =>
                    {
                        if( this.onPrize != null ) this.onPrize( value );
                    };
                    this.prize_view[index].onLongPress = ( Http.Prize.SCPrize value ) =>
                    {
                        if( this.onPrize != null ) this.onPrize( value );
                    };
                    if( (Common.Context.PrizeToString(item.daily_prize[i], out n_name, out n_desc, out n_icon) == true) )
                    {
                        trs_pattern[index].name.text = n_name;
                    }
                }
            }
                
            // The card starts on the banner face.
            go_prize.SetActive( false );
        }

        /// <summary>
        /// 表裏切り替え
        /// </summary>
        private void Change_Init()
        {
            // is_banner already holds the new face, so the banner image and prize root are
            // switched to match it.
            rimg.gameObject.SetActive( is_banner );
            go_prize.SetActive( !is_banner );

            // Entry is replayed on each flip to the prize face. The prize_view loop stops at its
            // first null slot, while item_views skips nulls and keeps going.
            if( is_banner == false )
            {
                if( this.prize_view != null )
                {
                    for( int i = 0; i < this.prize_view.Length; ++i )
                    {
                        if( this.prize_view[i] != null )
                        {
                            this.prize_view[i].Entry();
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                if( this.item_views != null )
                {
                    for( int i = 0; i < this.item_views.Length; ++i )
                    {
                        if( this.item_views[i] != null )
                        {
                            this.item_views[i].Entry();
                        }
                    }
                }
            }

            // Ends the Change state, so the next flip press can set it again.
            mode_.set( State.None );
        }

        // -------------------------------

        #region Unity

        private void Awake()
        {
            // The flip handlers and Change_Init rely on the mode_ created here.
            mode_ = TALVORA.Common.Mode.create<State>( this );
            mode_.set( State.None );
        }

        private void Update()
        {
            mode_.proc();
        }

        #endregion
    }
}
