/*
 * Drives the purchase confirmation dialog. OnStart builds a PaymentDialog for the model's item,
 * and StartControl and StopControl attach and detach its buy, close and item callbacks. Buy routes
 * by price type to an in-app purchase, a CP top-up flow or a server request. Callbacks stay
 * detached while an attempt runs and are reattached when it fails with a positive code or is
 * declined. On success result_.isBuy is set, followed by an offer gacha dialog, a completion
 * dialog, or a direct return for PVP exchanges.
 */
using UnityEngine;
using System;
using Peltevex.Common;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game;
using Peltevex.Common.UI;
using Peltevex.Http.Shop;
using Peltevex.Http.Prize;
using Peltevex.Http.Offer;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sound;
using Peltevex.Http.Pvp;
namespace Peltevex.Scenes.BuyDialog
{
    /// <summary>
    /// BuyDialog layout.
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private Model model_;
        private Result result_;
        private float banner_timer;
        private const int scroll_time = 2;
        /// <summary>
        /// Cleared when a server request is sent, and set again by StartControl or a successful PVP
        /// exchange; Scene.OnBackScene goes back only while it is true.
        /// </summary>
        private bool is_back = true;
        private PaymentDialog dialog_view;
        /// <summary>
        /// Currency shown in the dialog, chosen from price_type in OnStart.
        /// </summary>
        private ResourceType resource_type;
        private Connect connect = new Connect();
        
        // Initialize
        public void OnInit()
        {
        }

        public void OnStart()
        {
            // The dialog is built only once per control.
            if (dialog_view == null)
            {
                // MAG displays as Reward, and any unlisted value, including AppStore, displays as
                // CP.
                switch (model_.item.price_type)
                {
                    case ((int)Static.PriceType.CP):
                        resource_type = ResourceType.CP;
                        break;
                    case ((int)Static.PriceType.MAG):
                        resource_type = ResourceType.Reward;
                        break;
                    case ((int)Static.PriceType.Gold):
                        resource_type = ResourceType.Gold;
                        break;
                    default:
                        resource_type = ResourceType.CP;
                        break;
                }
                // Shows only prizes[0], so the item needs at least one prize; the last argument is
                // true only for non-PVP purchases.
                dialog_view = PaymentDialog.Create(model_.item.prizes[0], model_.item.price, resource_type, "shop_buy", string.Empty, string.Empty, string.Empty, 0, (model_.isPvp == false));
            }
        }

        public void StartControl()
        {
            // Re-enables back and reattaches the callbacks; the paths that end a failed attempt
            // call this to make the dialog usable again.
            is_back = true;
            dialog_view.onBuy = () =>
            {
                Buy(model_.item);
            };
            dialog_view.onClosed = () =>
            {
                scene_.OnBackScene();
            };

            // Tapping a prize adds the ItemSimple scene showing that prize.
            dialog_view.onItem = (SCPrize prize) =>
            {
                Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, false));
            };
        }

        /// <summary>
        /// Detaches all three callbacks so that taps are ignored; Buy calls this first to block
        /// repeated purchases.
        /// </summary>
        public void StopControl()
        {
            dialog_view.onBuy = null;
            dialog_view.onClosed = null;
            dialog_view.onItem = null;
        }

        public void OnEnd()
        {
        }
        
        public bool IsBack()
        {
            return is_back;
        }

        private void Buy(SCProductItem item)
        {
            // Disables the dialog before branching, so that it cannot be tapped again
            // mid-purchase.
            StopControl();
            // Store purchases require Context.isAgeEntry: with it, the platform purchase starts
            // under a blocking indicator; without it, the age control is created and the dialog
            // re-enabled.
            if (item.price_type == ((int)Static.PriceType.AppStore))
            {
                //年齢制限дErr
                if (Context.isAgeEntry == true)
                {
                    //決定音
                    Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SHOP_BUY_DEC);

                    // onFinished is a static slot, so it is cleared after one use and cannot fire
                    // for a later purchase. A negative code returns to the title screen, and any
                    // other failure re-enables the dialog.
                    Common.InAppPurchase.Control.onFinished = (success, res_code) =>
                    {
                        if (success == true)
                        {
                            result_.isBuy = true;

                            //課金時は銀行へ
                            BuyDialog(true);
                        }
                        else if (res_code < 0)
                        {
                            Static.ReturnTitle();
                        }
                        else
                        {
                            StartControl();
                        }

                        Indicator.Stop();
                        Common.InAppPurchase.Control.onFinished = null;
                    };
                    Indicator.Start(true);
                    Common.InAppPurchase.Control.OnBuy(item.product_id);
                    return;
                }

                //年齢制限дEnd
                Game.Recover.Purchase.Age.Control.Create();
                StartControl();
                return;
            }
            // A CP price above the player's balance (for example price 50 with 30 CP) opens the CP
            // top-up flow instead of a request; the dialog is re-enabled afterwards, and the
            // player must tap buy again.
            if (item.price_type == ((int)Static.PriceType.CP) && item.price > Game.PlayerInfo.Model.User.cp)
            {
                //CP不足しているか
                Game.Recover.Control recover = Game.Recover.Control.Create(Game.Recover.Control.State.CpBuySelect,
                                                         Game.Recover.View.Type.None);
                recover.onFinished = () =>
                {
                    StartControl();
                };
                return;
            }
            // All remaining cases go to the server.
            ConnectBuy(item);
        }
        /// <summary>
        /// 相手を確認しにいく系のは失敗を確認すること
        /// </summary>
        /// <param name="item"></param>
        private void ConnectBuy(SCProductItem item)
        {
            // Back navigation is blocked while the request is outstanding.
            is_back = false;
            if (model_.isPvp == false)
            {
                int offer_flag = 0;
                if (item.is_offer == true)
                {
                    offer_flag = 1;
                }
                connect.RequestShopBuy(item.uniq, offer_flag, (res, res_code) =>
                {
                    // A positive res_code means failure: the dialog is re-enabled and the response
                    // is ignored. Zero or negative codes go to ConnectEnd, which acts only on a
                    // non-null response.
                    if (res_code > 0)
                    {
                        StartControl();
                        return;
                    }
                    ConnectEnd(res, item);
                });
            }
            else
            {
                connect.RequestPvpExchangeExec(item.uniq, (res, res_code) =>
                {
                    if (Game.Pvp.Utility.IsTransToMap(res_code))
                    {
                        return;
                    }
                    // As in the shop path, a positive code re-enables the dialog.
                    if (res_code > 0)
                    {
                        StartControl();
                        return;
                    }

                    PvpConnectEnd(res, item);
                });
            }
        }

        /// <summary>
        /// Applies a successful shop purchase: sets CP from the server's user data, re-enables the
        /// dialog, marks the result as bought and calls BuyDialog with is_cash false, which always
        /// takes the completion-dialog branch.
        /// </summary>
        private void ConnectEnd(ShopBuyResponse res, SCProductItem item)
        {
            if (res != null)
            {
                //決定音
                Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SHOP_BUY_DEC);

                //CP更新
                Game.PlayerInfo.Model.SetCp(res.usr.cp);
                StartControl();
                result_.isBuy = true;
                BuyDialog(false);
            }
        }

        /// <summary>
        /// PVP exchanges skip the completion dialog: the new coin total is stored, the received
        /// items go into the result and the scene goes back. is_back is set first because
        /// OnBackScene checks it.
        /// </summary>
        private void PvpConnectEnd(PvpExchangeExecResponse res, SCProductItem item)
        {
            if (res != null)
            {
                //決定音
                Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SHOP_BUY_DEC);

                //PVPコイン更新
                Game.PlayerInfo.Model.SetPvpCoin(res.pvp_coin);
                is_back = true;
                result_.isBuy = true;
                result_.item_list = res.item_list;
                scene_.OnBackScene();
            }
        }

        /// <summary>
        /// Follow-up after a purchase. For a real-money purchase, when Context.IsLock(43) is false
        /// and an offer gacha exists, it swaps in a due queued offer, starts or extends the offer's
        /// end time and shows OfferGachaDialog. Otherwise it closes the payment dialog and shows a
        /// completion dialog whose button goes back.
        /// </summary>
        private void BuyDialog(bool is_cash)
        {
            SCOfferGacha gacha_data = Common.InAppPurchase.Control.ofr_gch;
            SCOfferGachaNext gacha_data_next = Common.InAppPurchase.Control.ofr_gch_next;

            if (Context.IsLock(43) == false && gacha_data != null && is_cash == true)
            {
                //オファー引き以外では他のオファーを消さない
                if (gacha_data_next != null)
                {
                    // Once the queued offer's start time has passed, its display fields replace
                    // the current offer's, and end_ts is reset to 0 so that the timer below starts
                    // fresh; the queue slot is then emptied.
                    var current_time = TALVORA.Common.Time.Manager.clientTime;
                    if (current_time >= gacha_data_next.ofr_start_tm)
                    {
                        gacha_data.ofr_name = gacha_data_next.ofr_name;
                        gacha_data.img = gacha_data_next.img;
                        gacha_data.end_ts = 0;
                        gacha_data.add_tm = gacha_data_next.add_tm;
                        gacha_data.disp_chara = gacha_data_next.disp_chara;
                        gacha_data.words = gacha_data_next.words;

                        Common.InAppPurchase.Control.ofr_gch_next = null;
                    }
                }

                // A running offer is extended (end_ts 1000 with add_tm 300 becomes 1300); a fresh
                // one ends add_tm after the current client time.
                if (gacha_data.end_ts > 0)
                {
                    //ポイントアップ中に再度引いた場合
                    gacha_data.end_ts += gacha_data.add_tm;
                }
                else
                {
                    gacha_data.end_ts = TALVORA.Common.Time.Manager.clientTime + gacha_data.add_tm;
                }

                // An empty words object lets the dialog read msg and voice without a null check.
                if (gacha_data.words == null)
                {
                    //ガチャ2回引いた後のオファー引き
                    gacha_data.words = new Http.Facility.SCWords();
                }

                //ちいさい方で情報を保存
                Common.InAppPurchase.Control.ofr_gch = gacha_data;

                Game.gacha.OfferGachaDialog offerGachaDialog = Game.gacha.OfferGachaDialog.Create(
                    gacha_data.ofr_name, gacha_data.end_ts,
                    gacha_data.img, gacha_data.disp_chara,
                    gacha_data.words.msg, gacha_data.words.voice, "Shop");

                // Closing or backing out of the offer dialog re-enables the payment dialog.
                offerGachaDialog.onBack = () =>
                {
                    StartControl();
                };
                offerGachaDialog.onClose = () =>
                {
                    StartControl();
                };

            }
            else
            {
                // onClosed is cleared before Close so that closing does not go back at once; the
                // scene stays until the completion dialog's button calls OnBackScene.
                if (dialog_view != null)
                {
                    dialog_view.onClosed = null;
                    dialog_view.Close();
                }
                new Peltevex.Common.UI.Dialog.Control(
                  TALVORA.Text.Manager.GetText("shop_buy_dialog_title"),
                  TALVORA.Text.Manager.GetText("shop_buy_dialog_msg"),
                  null,
                  (i) => scene_.OnBackScene(),
                  Common.UI.Dialog.Size.S,
                  new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close }
               );
            }

            return;
        }
    }
} // Peltevex.Scenes.BuyDialog
