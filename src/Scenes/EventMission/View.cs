/*
 * Builds the event top screen from model.response and from the event master looked up by
 * model.evt_id. Setup collects a ButtonInfo for each enabled section in the fixed order mission,
 * shop, reward. It places those buttons under the anchor array that matches their count. It then
 * fills the logo, the term text, the event item counts, the info button and the drama button with
 * its balloon, and finally triggers the screen animation. Presses are forwarded through onClick,
 * onClickDrama and onClickInfo, each null-checked when fired, so handlers can be assigned after
 * Create.
 */
using System;
using System.Collections.Generic;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.EventMission
{
    public class View : Utility.MVC.View
    {
        //=========================================================================
        // 定数
        //=========================================================================
        public Action<Model.EventType> onClick = null;
        public Action onClickDrama = null;
        public Action onClickInfo = null;

        //=========================================================================
        // 変数(SerializeField)
        //=========================================================================
        [SerializeField] Animator anim;

        /// <summary>
        /// Anchor arrays for layouts with one, two and three buttons; the chosen array needs at
        /// least as many entries as there are buttons, since button i goes under element i.
        /// </summary>
        [SerializeField] Transform[] trsButton1;
        [SerializeField] Transform[] trsButton2;
        [SerializeField] Transform[] trsButton3;

        [SerializeField] Transform trsLogo;
        [SerializeField] Text txtDesc;
        [SerializeField] Text txtSubDesc;
        [SerializeField] Text txtOwnValue;
        [SerializeField] Text txtTotalValue;
        [SerializeField] RawImage rimgItemIcon;

        [SerializeField] Transform trsInfo;
        [SerializeField] Button btnInfo;

        [SerializeField] Transform trsDramaBtnRoot;
        [SerializeField] Button btnDrama;
        [SerializeField] Animator animDramaBtn;
        [SerializeField] Common.Animation.EventReceiver eventReceiverDramaBtn;
        [SerializeField] Image imgBtnDrama;
        [SerializeField] Text txtDrama;
        [SerializeField] Text txtDecoDrama;
        [SerializeField] Transform trsBalloonRoot;
        [SerializeField] TextWithRawImage txtBalloon;
        [SerializeField] Animator animBalloon;
        /// <summary>
        /// Objects showing the event item counts, hidden when the event has neither shop nor
        /// reward.
        /// </summary>
        [SerializeField] GameObject[] goItemCollection;

        //=========================================================================
        // 変数(Private)
        //=========================================================================
        #region Buttonインフォ
        public class ButtonInfo
        {
            /// <summary>
            /// Holds what ButtonView.Create needs for one section button: its section type, badge
            /// flag, title and decoration text, and the button and text colours.
            /// </summary>
            public Model.EventType type;
            public bool isBadge;
            public string title;
            public string titleDeco;
            public Color colBtn;
            public Color colTxt;
        }
        #endregion

        #region セットアップ
        /// <summary>
        /// 生成
        /// </summary>
        public static View Create(Model model)
        {
            // Placed in the "eventmission" UI group with no explicit root.
            var view = Sys.UI.Manager.Create<View>(
                "Prefabs/EventMission/event_top_ui",
                root: null,
                group: "eventmission");

            view.Setup(model);

            return view;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup(Model model)
        {
            // イベントマスタ
            var evt = global::Peltevex.Game.EventMission.Utility.GetEvent(model.evt_id);

            // イベント情報
            var res = model.response;

            // ボタン表示用の情報リスト
            List<ButtonInfo> listInfo = new List<ButtonInfo>();
            #region リスト作成
            // Without an event master entry, the buttons keep a fully transparent colour and the
            // text stays white.
            Color col = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            Color colTex = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            if (evt != null)
            {
                // Master colour channels run from 0 to 255 and are scaled to Unity's 0 to 1 range:
                // a button_r of 255 gives 1.0 and 51 gives 0.2.
                col = new Color(evt.button_r / 255.0f, evt.button_g / 255.0f, evt.button_b / 255.0f,
                                evt.button_a / 255.0f);
                colTex = new Color(evt.text_r / 255.0f, evt.text_g / 255.0f, evt.text_b / 255.0f,
                                   evt.text_a / 255.0f);
            }

            if (res.is_mission)
            {
                // The info is added to the list before its fields are set, which works because the
                // list holds the same reference.
                var info = new ButtonInfo();
                {
                    listInfo.Add(info);
                    info.type = Model.EventType.Mission;
                    info.isBadge = res.mission_badge;
                    info.title = global::TALVORA.Text.Manager.GetText("event_mission_top_mission");
                    info.titleDeco = global::TALVORA.Text.Manager.GetText("event_mission_top_mission_deco");
                    info.colBtn = col;
                    info.colTxt = colTex;
                }
            }

            if (res.is_shop)
            {
                var info = new ButtonInfo();
                {
                    listInfo.Add(info);
                    info.type = Model.EventType.Shop;
                    info.isBadge = res.shop_badge;
                    // Shop and reward titles insert the event's item name into their text
                    // template.
                    info.title = global::TALVORA.Text.Manager.GetText("event_mission_top_shop", global::Peltevex.Game.EventMission.Utility.GetItemName(model.evt_id));
                    info.titleDeco = global::TALVORA.Text.Manager.GetText("event_mission_top_shop_deco");
                    info.colBtn = col;
                    info.colTxt = colTex;
                }
            }

            if (res.is_reward)
            {
                var info = new ButtonInfo();
                {
                    listInfo.Add(info);
                    info.type = Model.EventType.Reward;
                    info.isBadge = res.reward_badge;
                    info.title = global::TALVORA.Text.Manager.GetText("event_mission_top_reward", global::Peltevex.Game.EventMission.Utility.GetItemName(model.evt_id));
                    info.titleDeco = global::TALVORA.Text.Manager.GetText("event_mission_top_reward_deco");
                    info.colBtn = col;
                    info.colTxt = colTex;
                }
            }
            #endregion

            // ボタン表示用の親を取得
            Transform[] trsButton = null;
            // num equals the number of entries added to listInfo above, from 0 to 3.
            int num = (res.is_mission ? 1 : 0) + (res.is_shop ? 1 : 0) + (res.is_reward ? 1 : 0);
            // Returning here also skips the logo, terms, item counts, info and drama buttons and
            // the screen animation.
            if (num == 0)
            {
                // ボタンがない場合は描画しない
                return;
            }

            // One button uses trsButton1, two use trsButton2 and three use trsButton3; for
            // example, shop and reward alone give num = 2, placing shop under trsButton2[0] and
            // reward under trsButton2[1].
            trsButton = (num == 1 ? trsButton1 : (num == 2 ? trsButton2 : (num == 3 ? trsButton3 : null)));
            if (trsButton == null)
            {
                // 予期しない値なので表示しない
                return;
            }

            // ボタンを作る
            int idx = 0;
            foreach (var info in listInfo)
            {
                var buttonView = ButtonView.Create(info.title, info.titleDeco, info.isBadge, info.type, info.colBtn, info.colTxt, trsButton[idx]);
                // Each button reports its own section type, which is passed to onClick unchanged.
                buttonView.onClick = (type) =>
                {
                    if (onClick != null)
                    {
                        onClick(type);
                    }
                };
                ++idx;
            }
            
            // ロゴ
            {
                // The logo is optional: without trsLogo, no logo view is made.
                if (trsLogo != null)
                {
                    string logoName = global::Peltevex.Game.EventMission.Utility.GetEventResourceLogoName(model.evt_id);
                    LogoView.Create(logoName, trsLogo);
                }
            }

            // 期間(開催期間、報酬受取期間)
            string timeFormat = global::TALVORA.Text.Manager.GetText("common_time_format");
            // Master times are converted to local time before formatting; with no master entry,
            // both end times fall back to 0.
            long termEnd = evt != null ? global::Peltevex.Common.Localize.Time.ChangeLocalTime(evt.term_end) : 0;
            long rewardEnd = evt != null ? global::Peltevex.Common.Localize.Time.ChangeLocalTime(evt.term_reward_end) : 0;
            string mainTerm = Peltevex.Common.Static.TimeToString(termEnd, timeFormat);
            string rewardTerm = Peltevex.Common.Static.TimeToString(rewardEnd, timeFormat);
            txtDesc.text = evt != null ? evt.window_info : string.Empty;
            // The sub description fills its template with the main and reward end times, then adds
            // the announcement on a new line.
            txtSubDesc.text = evt != null ? global::TALVORA.Text.Manager.GetText("event_mission_sub_desc", mainTerm, rewardTerm) + "\n" + evt.window_announce : string.Empty;

            // The item icon and the owned and total counts appear only when shop or reward is
            // enabled.
            if (res.is_shop || res.is_reward)
            {
                // アイテムアイコン
                global::Peltevex.Game.EventMission.Utility.LoadItemIcon(rimgItemIcon, model.evt_id);

                // トレーディング/報酬交換所 のどちらかなら アイテム所持数を表示する.
                if (txtOwnValue != null)
                {
                    txtOwnValue.text = model.response.event_item.ToString();
                }
                if (txtTotalValue != null)
                {
                    txtTotalValue.text = model.response.total_event_item.ToString();
                }
            }
            else
            {
                // トレーディング/報酬交換所 どちらもないなら 非表示にする.
                if (goItemCollection != null)
                {
                    foreach (var item in goItemCollection)
                    {
                        item.SetActive(false);
                    }
                }
            }

            // ボタン(インフォメーション)
            if (btnInfo != null)
            {
                // URLがあればURL表示ボタンを有効にする
                bool interactable = evt != null && !string.IsNullOrEmpty(evt.url);
                // The info anchor is shown only when the master entry has a non-empty url; the
                // listener is attached either way.
                trsInfo.gameObject.SetActive(interactable);

                // Clearing the listeners first keeps exactly one handler on the button.
                btnInfo.onClick.RemoveAllListeners();
                btnInfo.onClick.AddListener(() =>
                {
                    if (onClickInfo != null)
                    {
                        onClickInfo();
                    }
                });
            }

            // ボタン(ドラマ)
            if (trsDramaBtnRoot != null)
            {
                bool drama_active = res.is_drama;
                // The drama root follows res.is_drama; when it is off, no drama handlers or
                // colours are set.
                trsDramaBtnRoot.gameObject.SetActive(drama_active);
                if (drama_active)
                {
                    // ドラマを見る
                    if (btnDrama != null)
                    {
                        btnDrama.onClick.RemoveAllListeners();
                        btnDrama.onClick.AddListener(
                            () =>
                            {
                                if (onClickDrama != null)
                                {
                                    onClickDrama();
                                }
                            });

                        // These checks use Unity's object truthiness, so unassigned or destroyed
                        // references are skipped; the drama button takes the same colours as the
                        // section buttons.
                        if (imgBtnDrama)
                        {
                            imgBtnDrama.color = col;
                        }
                        if (txtDrama)
                        {
                            txtDrama.color = colTex;
                        }
                        if (txtDecoDrama)
                        {
                            txtDecoDrama.color = colTex;
                        }
                    }

                    // バルーンの文字
                    if (animDramaBtn != null)
                    {
                        // The balloon starts hidden and is revealed only by the animation event
                        // handler below.
                        trsBalloonRoot.gameObject.SetActive(false);
                        if (eventReceiverDramaBtn != null)
                        {
                            eventReceiverDramaBtn.onEvent = (value) =>
                            {
                                // drama_next is read when the event fires; an empty value keeps
                                // the balloon hidden, otherwise its raw text is set and the
                                // balloon plays its entry animation.
                                bool active = !string.IsNullOrEmpty(res.drama_next); 
                                trsBalloonRoot.gameObject.SetActive(active);
                                if (trsBalloonRoot && active)
                                {
                                    if (txtBalloon != null)
                                    {
                                        TextManager.SetTextRaw(txtBalloon, res.drama_next);
                                    }
                                    if (animBalloon != null)
                                    {
                                        animBalloon.SetTrigger("entry");
                                    }
                                }
                            };
                        }
                        // The handler is attached before the entry trigger is set, so it is in
                        // place once the button animation starts raising events.
                        animDramaBtn.SetTrigger("entry");
                    }
                }
            }

            // アニメーション
            anim.SetTrigger((model.isAnimEntry ? "entry" : "stay"));
        }
        #endregion
    }
}
