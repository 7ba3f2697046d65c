/*
 * Builds an offer dialog for one or two packs, or for one shop product item, and fills it with
 * pack names, descriptions, banner images, buy buttons, prize slots, remaining time and a speaking
 * character. The view does not act on its own buttons: close, trade, buy and prize taps are passed
 * to the public callbacks, and the caller decides what happens next. A Mode state machine is
 * created in Awake and stepped in Update, and its per-state methods follow the State_Init naming.
 * When btn_change is pressed during a stay animation, is_banner is flipped, the animator gets a
 * "switch" trigger and the state moves to Change. Change_Init then swaps each item between its
 * banner image and its prize list.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Offer;
using TALVORA.Common;

namespace Peltevex.Game.Offer
{
    public class View : MonoBehaviour
    {
        /// <summary>
        /// Raised by Close, which the back button calls; the view does not destroy itself, so the
        /// handler has to do that.
        /// </summary>
        public System.Action onClose;

        /// <summary>
        /// Raised by btn_trade in both Setup overloads.
        /// </summary>
        public System.Action onClickTrade;

        /// <summary>
        /// Receives the pack whose buy button fired its first callback.
        /// </summary>
        public System.Action<Http.Item.SCPack> onBuy;

        /// <summary>
        /// Raised by both tap and long press on every prize view, regular or daily.
        /// </summary>
        public System.Action<Http.Prize.SCPrize> onPrize;

        /// <summary>
        /// Parent for the back button created by the offer Setup; the product-item Setup creates no
        /// back button.
        /// </summary>
        public Transform trs_back;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private Text limit_desc;

        [SerializeField]
        private Text now_desc;

        [SerializeField]
        private DialogItem[] items;

        [SerializeField]
        private Button btn_change;

        [SerializeField]
        private Button btn_trade;

        [SerializeField]
        private Transform trs_msg;

        [SerializeField]
        private Text title;

        private Mode mode_;

        /// <summary>
        /// None is idle; Change applies the current is_banner to every item and then returns to
        /// None.
        /// </summary>
        private enum State
        {
            None,
            Change
        }

        [System.Serializable]
        public class TrsPrize
        {
            public Transform trs;

            public Text name;
        }

        [System.Serializable]
        public class TrsPattern
        {
            public TrsPrize[] trs_prize;
        }

        [System.Serializable]
        public class DialogItem
        {
            public Text title;

            public TALVORA.uGUI.TextHyphenation desc;

            public RawImage rimg;

            public TrsPattern[] trs_pattern;

            public RestTimeView rest_time_view;

            public Transform trs_btn;

            public GameObject go_prize;

            /// <summary>
            /// Rebuilt by SetPrize with one entry per shown prize; Change_Init walks it up to the
            /// first null.
            /// </summary>
            public Game.Prize.View[] prize_view;

        }

        /// <summary>
        /// True only while base layer 0 is in one of the four stay states, so change presses made
        /// during an entry or switch transition are ignored.
        /// </summary>
        private bool is_anim
        {
            get
            {
                return anim != null && (anim.GetCurrentAnimatorStateInfo(0).IsName("offer_dialog_one_stay_banner") 
                                        || anim.GetCurrentAnimatorStateInfo(0).IsName("offer_dialog_one_stay_list")
                                        || anim.GetCurrentAnimatorStateInfo(0).IsName("offer_dialog_two_stay_banner")
                                        || anim.GetCurrentAnimatorStateInfo(0).IsName("offer_dialog_two_stay_list"));
            }
        }

        /// <summary>
        /// LoadProxy found on, or added to, the anchor's root; OnBack clears its callback.
        /// </summary>
        private TALVORA.Ab.LoadProxy proxy;

        private Transform trs_spn;

        private Chara.View chara_view;

        /// <summary>
        /// Starts true because the banner is shown first; each accepted change press flips it.
        /// </summary>
        private bool is_banner = true;

        /// <summary>
        /// Voice path for the character; when it is empty, lip sync is driven from vo_msg instead.
        /// </summary>
        private string vo_path = string.Empty;

        private string vo_msg = string.Empty;

        /// <summary>
        /// Uses the two-pack prefab only when exactly two packs are given; any other count uses the
        /// one-pack prefab.
        /// </summary>
        public static View Create(Http.Offer.SCOffer offer, bool is_trade = false)
        {
            string path = "Prefabs/Offer/offer_dialog_one";

            if(offer.pcks.Length == 2)
            {
                path = "Prefabs/Offer/offer_dialog_two";
            }

            View v = Sys.UI.Manager.Create<View>(path, group: "offer");
            v.Setup(offer, is_trade);
            return v;
        }

        /// <summary>
        /// A product item always uses the one-pack layout and the group passed in.
        /// </summary>
        public static View Create(Http.Shop.SCProductItem item, string group_name = "", bool is_trade = false)
        {
            View v = Sys.UI.Manager.Create<View>("Prefabs/Offer/offer_dialog_one", group: group_name);
            v.Setup(item, is_trade);
            return v;
        }

        /// <summary>
        /// Only raises onClose; nothing is torn down here.
        /// </summary>
        public void Close()
        {

            if (onClose != null)
            {
                onClose();
            }

        }

        /// <summary>
        /// The onLoaded callback reads the vo_path and vo_msg fields when loading finishes, so
        /// SetupDialogCommon stores them before calling this. A null anchor skips loading entirely.
        /// </summary>
        private void CreateChara(Transform trs, string name) {
            if (trs == null) {
                return;
            }
            proxy = trs.root.GetComponent<TALVORA.Ab.LoadProxy>();
            if (proxy == null) {
                proxy = trs.root.gameObject.AddComponent<TALVORA.Ab.LoadProxy>();
            }
            proxy.onLoaded = (UnityEngine.Object obj, TALVORA.Ab.LoadProxy _proxy) => {
                chara_view = Peltevex.Game.Chara.View.Create(obj, trs, "offer", "idle");
                if (chara_view != null) {
                    if (string.IsNullOrEmpty(vo_path)) {
                        chara_view.PlayLipSync(vo_msg);
                    } else {
                        chara_view.SetVoice(vo_path, Game.Facility.Serif.CueSheetName, 0);
                    }
                }
            };
            TALVORA.Ab.ProxyManager.Load(Game.Chara.View.GetPath(name), proxy: proxy, is_sceneapi_cache: true);
        }

        /// <summary>
        /// Destroys the dialog directly, without raising onClose.
        /// </summary>
        public void CloseError()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Detaches the load callback so that a character still loading is not created on a dialog
        /// being left.
        /// </summary>
        public void OnBack()
        {
            if (proxy != null) {
                proxy.onLoaded = null;
            }
        }

        private void Setup(SCOffer offer, bool is_trade = false)
        {
            // The click handler is attached at the end of Setup, after the dialog is built.
            Common.UI.ButtonBack back = Common.UI.ButtonBack.Create(trs_back, null);

            // オファー表示時のSE
            Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_LIMIT_OFFER);

            btn_trade.onClick.AddListener(() =>
            {

                if (onClickTrade != null)
                {
                    onClickTrade();
                }

            });

            // A single pack shows the trade button only when is_trade is set; two packs always
            // show it.
            if(offer.pcks.Length < 2 && offer.pcks[0] != null)
            {
                btn_trade.gameObject.SetActive(is_trade);
            }
            else
            {
                btn_trade.gameObject.SetActive(true);
            }

            if (items != null)
            {

                // Offer-level character, message and voice are the starting values only when
                // offer.words exists; otherwise they start null and empty.
                Http.Offer.SCChara chara = null;
                string msg = string.Empty;
                string vo_path = string.Empty;

                if(offer.words != null)
                {
                    chara = offer.disp_chara;
                    msg = offer.words.msg;
                    vo_path = offer.words.voice;
                }

                // Later packs override earlier values: a non-null disp_chara, a non-empty msg or a
                // non-empty voice replaces what came before. For example, offer msg "A", pack 0
                // msg "B" and pack 1 msg empty give "B".
                for( int i = 0; i < offer.pcks.Length && i < items.Length; i++)
                {
                    SetupDialogItem(items[i], offer.pcks[i]);

                    if(offer.pcks[i].disp_chara != null)
                    {
                        chara = offer.pcks[i].disp_chara;  
                    }

                    if(offer.pcks[i].words != null)
                    {
                        if(!string.IsNullOrEmpty(offer.pcks[i].words.msg))
                        {
                            msg = offer.pcks[i].words.msg;
                        }

                        if (!string.IsNullOrEmpty(offer.pcks[i].words.voice))
                        {
                            vo_path = offer.pcks[i].words.voice;
                        }
                    }
                }

                // The default limit of 1 and count of 0 apply here, so the limit labels show 1 and
                // 1.
                SetupDialogCommon(chara, msg, vo_path);
            }
            back.onClick = delegate ()
            {
                Close();
            };
       
        }

        /// <summary>
        /// Unlike the offer Setup, this plays no sound effect and creates no back button.
        /// </summary>
        private void Setup(Http.Shop.SCProductItem item, bool is_trade)
        {

            btn_trade.onClick.AddListener(()=> {
                if (onClickTrade != null)
                {
                    onClickTrade();
                }
            });

            btn_trade.gameObject.SetActive(is_trade);

            if (items != null)
            {

                // A missing words object is replaced with an empty one on the item itself, so the
                // words.msg and words.voice reads below work.
                if(item.words == null)
                {
                    item.words = new Http.Facility.SCWords();
                }

                // Only the first item slot is used, with the item's own purchase counts.
                SetupDialogItem(items[0], item, item.now_buy_num, item.limit_buy_num);
                SetupDialogCommon(item.disp_chara, item.words.msg, item.words.voice, item.now_buy_num, item.limit_buy_num);
            }

        }

        /// <summary>
        /// Wires the banner/list toggle, writes the limit texts, chooses and loads the character,
        /// and shows the message box before playing "entry".
        /// </summary>
        private void SetupDialogCommon(Http.Offer.SCChara chara, string msg, string vo_path, int now_num = 0, int limit_num = 1)
        {

            btn_change.onClick.AddListener(() => {

                if (is_anim)
                {
                    is_banner = !is_banner;
                    anim.SetTrigger("switch");
                    mode_.set(State.Change);
                }

            });

            // now_desc shows the remaining count, limit minus bought: a limit of 3 with 1 bought
            // shows 2.
            if (limit_num > 0)
            {

                if (limit_desc != null)
                {
                    limit_desc.text = TALVORA.Text.Manager.GetText("shop_limit_max_desc", limit_num);
                }

                if (now_desc != null)
                {
                    now_desc.text = TALVORA.Text.Manager.GetText("shop_limit_now_desc", limit_num - now_num);
                }
            }

            string name = string.Empty;
            // Stored before CreateChara so the load callback can see them.
            this.vo_path = vo_path;
            this.vo_msg = msg;
            // The fallback text is only for display; vo_msg keeps the original, possibly empty,
            // message for lip sync.
            if (string.IsNullOrEmpty(msg))
            {
                msg = TALVORA.Text.Manager.GetText("master_offer_fukumoto_005");
            }

            if(chara != null)
            {
                // The anchor is found by the name spn_<img>_root under the animator; with no such
                // child, Find returns null and no character is shown.
                string spn_root = "spn_" + chara.img + "_root";
                trs_spn = anim.transform.Find(spn_root);
                CreateChara(trs: trs_spn, name: chara.img);

                name = chara.name;
            }
            else
            {
                // With no character given, a fixed default character and anchor are used and the
                // name box stays empty.
                string spn_root = "spn_fukumoto_root";
                trs_spn = anim.transform.Find(spn_root);
                CreateChara(trs: trs_spn, name: "fukumoto");
            }
            
            Drama.DramaTextBox dialog = Drama.DramaTextBox.CreateWithoutNextArrow(text: msg, is_auto: false
                                                , root: trs_msg, pos: Drama.DramaTextBox.POS_CENTER, name: name, group: "drama");
            dialog.Show(enable: true);
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Fills one pack slot: title texts, banner, priced buy button and its purchasable look,
        /// prize slots and remaining time.
        /// </summary>
        private void SetupDialogItem(DialogItem dialog_item, Http.Item.SCPack item, int now_num = 0, int limit_num = 1)
        {

            if (title != null)
            {
                title.text = TALVORA.Text.Manager.GetText("offer_pack_title", item.name);
            }

            if (dialog_item.title != null) {
                dialog_item.title.text = item.name;
            }

            dialog_item.desc.Text = item.desc;

            string img_name = item.img;

            // A positive continuation end time switches both the banner image and the timer to the
            // continuation values.
            if (item.continue_end_ts > 0)
            {
                img_name = item.continue_img;
            }

            string banner_path = Common.Static.GetImageFilePath(Common.Static.Icon.PackBanner, img_name);
            Peltevex.Common.UI.ImageLoader.Request(dialog_item.rimg, banner_path);

            string price = string.Empty;

            Common.UI.ButtonResource.TextColor text_color = Common.UI.ButtonResource.TextColor.Normal;

            // For yunyun prices the label is the store price of the in-app product, or empty if
            // that product is not found; other price types show the cp amount in CP color.
            if (item.price_type == Http.Item.PriceType.yunyun)
            {

                TALVORA.InAppPurchase.Manager.ProductInfo product =
                    Common.InAppPurchase.Model.GetProduct(item.product_id);

                if (product != null)
                {
                    price = Common.Static.GetPrice(product.store_view_price);
                }
                else {
                    price = string.Empty;
                }
            }
            else
            {
                price = TALVORA.Text.Manager.GetText("game_icon_num", "item_ic_cp", item.price);
                text_color = Common.UI.ButtonResource.TextColor.CP;
            }

            // The first callback passes the pack to onBuy. The second shows the buy-limit message
            // when a non-zero limit has been reached, and the shortage message otherwise, so an
            // unlimited (0) pack always gets the shortage message.
            Common.UI.ButtonResource buy = Common.UI.ButtonResource.Create(TALVORA.Text.Manager.GetText("shop_buy_title"), price
                , text_color
        , () => {

            if(onBuy != null)
            {
                onBuy(item);
            }

        }, () =>
        {
            if (limit_num != 0 && now_num >= limit_num)
            {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_less_buy_limit"));
            }
            else
            {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("game_less_cp"));
            }

        }, dialog_item.trs_btn, "offer", btn_size: Common.UI.ButtonResource.Size.Large, cue: Common.SE.Cue.DecideNormal);

            // グレースケール化（買えない場合）
            if (item.price_type == Http.Item.PriceType.yunyun)
            {
                // For yunyun prices, reaching a positive limit marks the button bought and gray;
                // below the limit it stays in color.
                if( limit_num > 0 )
                {
                    if (now_num >= limit_num) {
                        buy.SetBought(true, false);
                        buy.SetGrayScale(true);
                    }
                    else
                    {
                        buy.SetGrayScale(false);
                    }
                }
                else
                {
                    // A yunyun pack with no positive limit is never grayed by this block.
                    buy.SetGrayScale(false);
                }
            }else if (limit_num > 0) {
                // For other price types with a positive limit, reaching it marks the button
                // bought; NoCost stays in color; otherwise it is gray when the user's cp is below
                // the price, for example cp 50 against price 100. With no positive limit,
                // grayscale is not set here.
                if (now_num >= limit_num) {
                    buy.SetBought(true, false);
                }
                else if (item.price_type == Http.Item.PriceType.NoCost)
                {
                    buy.SetGrayScale(false);
                }
                else
                {
                    buy.SetGrayScale(PlayerInfo.Model.User.cp < item.price);
                }
            }

            // A pack flagged as bought is marked bought and gray whatever was decided above.
            if (item.is_bought)
            {
                buy.SetBought(true, false);
                buy.SetGrayScale(true);
            }

            SetPrize(dialog_item, item);

            // The continuation end time wins over the plain end time; with neither, the timer is
            // hidden.
            if (item.continue_end_ts > 0)
            {
                dialog_item.rest_time_view.Setup(item.continue_end_ts);
            }
            else if (item.end_ts > 0)
            {
                dialog_item.rest_time_view.Setup(item.end_ts);
            }
            else
            {
                dialog_item.rest_time_view.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// The number of prizes picks the slot layout: pattern N-1 holds N slots. Prizes fill slots
        /// first, then daily prizes; prizes beyond the last pattern's slots are dropped. There must
        /// be at least one prize and one pattern, because index max_prize-1 must be valid.
        /// </summary>
        private void SetPrize(DialogItem dialog_item, Http.Item.SCPack item)
        {

            int max_prize = item.prizes.Length;

            if (item.daily_prize != null)
            {
                max_prize += item.daily_prize.Length;
            }

            // For example, 3 prizes plus 2 daily prizes with 4 patterns cap the count at 4, so
            // pattern 3 is used: 3 regular slots and 1 daily slot.
            if (max_prize > dialog_item.trs_pattern.Length)
            {
                max_prize = dialog_item.trs_pattern.Length;
            }

            dialog_item.prize_view = new Game.Prize.View[max_prize];
            TrsPrize[] trs_p = dialog_item.trs_pattern[max_prize - 1].trs_prize;
            string name, cnt, rare;

            // Prizes stop once the capped slot count is reached, so excess prizes are dropped.
            for (int i = 0; i < item.prizes.Length && i < max_prize; i++)
            {
                // The name label is optional for regular prizes and is written only when
                // PrizeToString succeeds.
                if (trs_p[i].name != null && Common.Context.PrizeToString(item.prizes[i], out name, out cnt, out rare))
                {
                    // Prize id 100 has its name wrapped in the grant text.
                    if (item.prizes[i].id == 100)
                    {
                        name = TALVORA.Text.Manager.GetText("item_list_grant", name);
                    }

                    trs_p[i].name.text = name;
                }

                dialog_item.prize_view[i] = Game.Prize.View.Create(item.prizes[i], trs_p[i].trs
                                        , numDisp: true);

                dialog_item.prize_view[i].onClick = delegate (Http.Prize.SCPrize value) {

                    if (onPrize != null)
                    {
                        onPrize(value);
                    }

                };

                dialog_item.prize_view[i].onLongPress = delegate (Http.Prize.SCPrize value) {

                    if (onPrize != null)
                    {
                        onPrize(value);
                    }

                };

            }

            if (item.daily_prize != null)
            {

                // Daily prizes take the slots after the regular ones, at index i + prizes.Length.
                int prize_length = item.prizes.Length;

                for (int i = 0; i < item.daily_prize.Length && (i + prize_length) < max_prize; i++)
                {

                    int k = i + prize_length;

                    // Daily prize views also get the pack's login_day_num.
                    dialog_item.prize_view[k] = Game.Prize.View.Create(item.daily_prize[i], trs_p[k].trs
            , numDisp: true, res_days: item.login_day_num);

                    dialog_item.prize_view[k].onClick = delegate (Http.Prize.SCPrize value) {

                        if (onPrize != null)
                        {
                            onPrize(value);
                        }

                    };

                    dialog_item.prize_view[k].onLongPress = delegate (Http.Prize.SCPrize value) {

                        if (onPrize != null)
                        {
                            onPrize(value);
                        }

                    };

                    if (Common.Context.PrizeToString(item.daily_prize[i], out name, out cnt, out rare))
                    {
                        trs_p[k].name.text = name;
                    }

                }

            }

            // The list starts hidden because the banner is shown first; Change_Init shows it after
            // a switch.
            dialog_item.go_prize.SetActive(false);
        }

        /// <summary>
        /// Picks a message key from the offer type (0; 1 or 2; anything else) and from pack count
        /// and is_mlt. In the default case with several packs and no is_mlt, it returns null.
        /// </summary>
        private string CreateMsg(Http.Offer.SCOffer offer)
        {
            string msg_val = null;

            switch (offer.type)
            {

                case 0:

                    if(offer.pcks.Length == 1)
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_just_time_only_msg");
                    }
                    else if (offer.is_mlt)
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_just_time_multi_buy_msg");
                    }
                    else
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_just_time_not_multi_buy_msg", offer.pcks.Length);
                    }

                break;
                
                case 1:
                case 2:

                    if (offer.pcks.Length == 1)
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_limited_time_only_msg");
                    }
                    else if (offer.is_mlt)
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_limited_time_multi_buy_msg");
                    }
                    else
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_limited_time_not_multi_buy_msg", offer.pcks.Length);
                    }

                    break;

                default:

                    if (offer.pcks.Length == 1)
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_no_limited_only_msg");
                    }
                    else if (offer.is_mlt)
                    {
                        msg_val = TALVORA.Text.Manager.GetText("offer_no_limited_multi_buy_msg");
                    }

                break;
            
            }

            return msg_val;
        }

        /// <summary>
        /// Shows either the banner image or the prize list for every item, and replays the Entry
        /// animation of the prize views when the list is shown.
        /// </summary>
        private void Change_Init()
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].rimg.gameObject.SetActive(is_banner);
                items[i].go_prize.SetActive(!is_banner);
            }

            if (!is_banner) {
                for (int i = 0; i < items.Length; i++)
                {
                    // Stops at the first null slot.
                    for (int j = 0; j < items[i].prize_view.Length; j++)
                    {
                        if (items[i].prize_view[j] != null)
                        {
                            items[i].prize_view[j].Entry();
                        }
                        else {
                            break;
                        }
                    }
                }
            }

            mode_.set(State.None);
        }

        /// <summary>
        /// mode_ exists from here on, before any Update or change press uses it.
        /// </summary>
        private void Awake()
        {
            mode_ = Mode.create<State>(this);
            mode_.set(State.None);
        }

        private void Update()
        {
            mode_.proc();
        }
    }
}
