/*
 * Shows a purchase or exchange confirmation dialog. Create builds the prefab on the overlay layer.
 * Setup adds the resource bar, a cancel button and a price button, shows the item and a
 * description, and sizes the background to that description. Once Close sets the disable flag, the
 * buy and item callbacks are ignored while the out animation plays; the animation event then calls
 * onClosed and destroys the dialog. The back key is mounted in Setup and unmounted in OnDestroy,
 * and Enable and Disable let callers mount or unmount it in between.
 */
using System;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Scene;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.Animation;
using Peltevex.Utility.MVC;
using Peltevex.Http.Prize;
using Peltevex.Game.Prize;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Game;
using Peltevex.Game;
using Peltevex.Sys.Sound;
using Peltevex.Sound;

namespace Peltevex.Common.UI
{
    public class PaymentDialog
    : Utility.MVC.View
    , IBackKey
    {
        //ボタン別TEXT押した時に呼ばれるコールバック.
        /// <summary>
        /// ＯＫボタンの処理デリゲート
        /// </summary>
        public Action onBuy;

        /// <summary>
        /// アイテムをクリックした時に呼ばれる.
        /// </summary>
        public Action<SCPrize> onItem;

        ///<!-- CloseButtonのタップで呼ばれるコールバック -->
        public Action onClosed;

        // アイテム
        [SerializeField]
        Transform trsItemRoot = null;

        //Buttonの親オブジェクト.
        [SerializeField]
        Transform trs_btn = null;

        [SerializeField]
        Transform trs_close_btn = null;

        //Animatorコンポーネント.
        [SerializeField]
        Animator anim = null;

        //Animatorイベントレシーバー.
        [SerializeField]
        EventReceiver evtReceive = null;

        /// <summary>
        /// Its preferred height drives the background height in Setup.
        /// </summary>
        [SerializeField]
        TextHyphenation txt_desc = null;

        /// <summary>
        /// Background height used when the description is no taller than sizeTextBase.
        /// </summary>
        [SerializeField]
        float sizeS = 455;

        [SerializeField]
        UnityEngine.UI.Image imgBase = null;

        /// <summary>
        /// Description height that sizeS already covers; only height beyond it enlarges the panel.
        /// </summary>
        [SerializeField]
        float sizeTextBase = 83;

        /// <summary>
        /// Set by Close; from then on the price button and the item view stop forwarding taps until
        /// the dialog is destroyed.
        /// </summary>
        private bool disable = false;

        /// <summary>
        /// 一連の情報を生成する.
        /// </summary>
        /// <returns>生成したオブジェクト.</returns>
        public static PaymentDialog Create(SCPrize item, int price, ResourceType res_type, string group, string pck_name = "", string res_image = "", string res_ic = "", int res_num = 0, bool is_write_free = false)
        {
            //ダイアログを生成.  
            PaymentDialog dialog = Sys.UI.Manager.Create<PaymentDialog>("Prefabs/Dialog/payment_dialog", layer: Layer.Overlay, group: group);
            //セットアップを行う.
            dialog.Setup(item, price, res_type, group, pck_name, res_image, res_ic, res_num, is_write_free);
            //ダイアログを返す.
            return dialog;
        }

        //バックキー.    
        public void OnBackKey()
        {
            //クローズを行う.
            Close();
        }

        /// <summary>
        /// BackKeyを有効化する.
        /// </summary>
        public void Enable()
        {
            //バックキー管理するようにする.
            BackKey.Mount(this);
        }

        /// <summary>
        ///  BackKeyを無効化する.
        /// </summary>
        public void Disable()
        {
            //バックキー管理対象から外す.
            BackKey.Unmount(this);
        }

        /// <summary>
        /// クローズを行う.
        /// </summary>
        public void Close()
        {
            // Set before the out animation starts, so taps during the animation do nothing.
            disable = true;

            //////「out」を実行する.
            anim.SetTrigger("out");
        }

        /// <summary>
        /// セットアップを行う.
        /// </summary>
        private void Setup(SCPrize item, int price, ResourceType res_type, string group, string pck_name, string res_image, string res_ic, int res_num, bool is_write_free)
        {
            string res_icon = string.Empty;

            if (res_type != ResourceType.None)
            {
                ResourceView.CreateDialog(res_type, this.transform, layer: Layer.Overlay);
                // Builds the icon key from the type, so Gold gives item_ic_gold; a type
                // GetResourceIcon does not list leaves only the prefix.
                res_icon = "item_ic_" + GetResourceIcon(res_type); //リソースアイコン文字列(default)
            }
            else
            {
                // Without a resource type, the caller supplies the bar's image, count and icon key
                // directly.
                ResourceView.CreateSingle(res_image, res_num, this.transform, layer: Layer.Overlay);
                res_icon = res_ic;
            }

            //バックキーの管理に登録する.
            BackKey.Mount(this);

            //閉じるボタンを追加する.
            ButtonCommon.Create(
                Common.UI.Dialog.Button.Close.size,
                Common.UI.Dialog.Button.Close.color,
                TALVORA.Text.Manager.GetText("common_cancel"),
                () => Close(),
                trs_close_btn,
                group: null,
                Common.UI.Dialog.Button.Close.cue
                );

            // Defaults to the buy label; Reward, Fame and None switch it to the exchange label,
            // which the description below also uses.
            string btn_text = TALVORA.Text.Manager.GetText("game_paymwnt_buy");

            switch (res_type)
            {
                case ResourceType.Reward:
                case ResourceType.Fame:
                case ResourceType.None:
                    btn_text = TALVORA.Text.Manager.GetText("game_paymwnt_exchange");
                    break;
            }

            //ＯＫボタン追加.
            ButtonResource.Create(
                btn_text,
                TALVORA.Text.Manager.GetText("game_icon_num", new object[] { res_icon, price }),
                GetResourceClr(res_type),
                () =>
                {
                    // Ignores taps made after Close.
                    if( disable)
                    {
                        return;
                    }
                    if (onBuy != null)
                    {
                        onBuy();
                    }
                },
                null,
                trs_btn,
                group: group,
                ButtonResource.Size.Small,
                cue: SE.Cue.DecideNormal
            );

            // Close relies on this animator event to finish by calling onClosed and destroying the
            // dialog.
            evtReceive.onEvent = (value) =>
            {
                //コールバック呼び出し.
                if (onClosed != null)
                {
                    onClosed();
                }
                //ダイアログを破棄する.
                Destroy(this.gameObject);
            };

            string item_name;

            if (item != null) {
                Game.Prize.View v = Game.Prize.View.Create(item, trsItemRoot, null, true, false, true, -1, false, string.Empty);
                // Click and long press both go to onItem, and both are ignored once Close has run.
                v.onClick = v.onLongPress =
                    (SCPrize _prize) =>
                    {
                        if( disable)
                        {
                            return;
                        }
                        if (onItem != null)
                        {
                            onItem(_prize);
                        }
                    };

                // Falls back to pck_name when no name resolves for the prize.
                if (!Context.PrizeToName(item, out item_name))
                {
                    item_name = pck_name;
                }
                else
                {
                    // The grant wording is applied only when is_write_free is set and the prize id
                    // is 100.
                    if (is_write_free && item.id == 100)
                    {
                        item_name = TALVORA.Text.Manager.GetText("item_list_grant", new string[] { item_name });
                    }
                }
            }
            else
            {
                item_name = pck_name;
            }

            // The description is set before the panel is sized, so the sizing reads its height.
            txt_desc.Text = TALVORA.Text.Manager.GetText("game_paymwnt_desc", new string[] { item_name, btn_text });

            // Panel height is sizeS plus any excess of the description's preferred height over
            // sizeTextBase, and the width is kept; with 455 and 83, a 120-unit text gives 492,
            // while a 60-unit text keeps 455.
            Vector2 sd = imgBase.rectTransform.sizeDelta;

            sd.y = sizeS;

            float length = txt_desc.TxtComp.preferredHeight - sizeTextBase;

            if( length > 0f)
            {
                sd.y = sd.y + length;
            }

            imgBase.rectTransform.sizeDelta = sd;

            //「entry」を実行する.
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// リソース種類から文字列を返す
        /// </summary>
        private string GetResourceIcon(ResourceType res_type)
        {
            // Returns empty for types not listed, including None.
            string res_icon = string.Empty;
            switch (res_type)
            {
                case ResourceType.CP:
                    res_icon = "cp";
                    break;
                case ResourceType.Gold:
                    res_icon = "gold";
                    break;
                case ResourceType.Reward:
                    res_icon = "warresult";
                    break;
                case ResourceType.Fame:
                    res_icon = "fame";
                    break;
            }

            return res_icon;
        }
        /// <summary>
        /// リソース種類からボタン文字色を返す
        /// </summary>
        private ButtonResource.TextColor GetResourceClr(ResourceType res_type)
        {
            // Types not listed, including None, keep Normal.
            var color = ButtonResource.TextColor.Normal;

            switch (res_type)
            {
                case ResourceType.CP:
                    color = ButtonResource.TextColor.CP;
                    break;
                case ResourceType.Gold:
                    color = ButtonResource.TextColor.Gold;
                    break;
                case ResourceType.Reward:
                    color = ButtonResource.TextColor.PvpPoint;
                    break;
                case ResourceType.Fame:
                    color = ButtonResource.TextColor.Fame;
                    break;
            }

            return color;
        }

        /// <summary>
        /// 最終処理.
        /// </summary>
        void OnDestroy()
        {
            //バックキーの管理から外す.
            BackKey.Unmount(this);
        }
    }
}
