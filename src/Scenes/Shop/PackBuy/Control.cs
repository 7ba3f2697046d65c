/*
 * Runs the pack purchase screen. OnStart builds the offer view once, and StartControl and
 * StopControl attach and detach its buy, close and back handlers, so input is off while a purchase
 * flow runs. Buy branches on the item's price type. An in-app purchase goes through an age check
 * and the store callback. A CP purchase the player cannot afford opens the recovery flow. Any
 * other purchase shows a payment dialog and then a server request through ConnectBuy and
 * ConnectEnd. After a store purchase, any daily prize dialog is shown, then BuyDialog either shows
 * the limited offer gacha dialog or closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Touch;

namespace Peltevex.Scenes.Shop.PackBuy
{
    public class Control : MonoBehaviour
    {
        #region フィールド
		/// <summary>
		/// Owning scene; the close handler calls its OnNextScene and the back button calls its
		/// OnBackScene.
		/// </summary>
		private Scene scene_;						// 
		private Model model_;						// モデル
		/// <summary>
		/// isBuy is set to true after a successful purchase; Scene passes this object back through
		/// Sys.Scene.Manager.Back.
		/// </summary>
		private Result result_;						// 結果
        
		private Game.Offer.View view_;
        private Common.UI.ButtonBack btnBack_;

        /// <summary>
        /// Non-null while the daily reward view from SetDailyPrize is tracked, and OnBack treats
        /// that as an open dialog.
        /// </summary>
        private Game.RewardDialog.View daily_prize_view;
        private Game.RewardDialog.ContinuedView daily_prize_continue_view;
		/// <summary>
		/// Set when BuyDialog opens the offer gacha dialog, so OnBack can do what the dialog's own
		/// onBack does.
		/// </summary>
		private Game.gacha.OfferGachaDialog bought_view;

		/// <summary>
		/// Age check opened by Buy when no age entry exists; StopControl removes it, and its
		/// onFinished clears this field.
		/// </summary>
		private Game.Recover.Purchase.Age.Control age_ctrl;

		// 通信関連
		private Connect connect = new Connect();
		#endregion

		#region 関数
		public Control()
		{

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void OnInit()
		{

		}

		/// <summary>
		/// 開始
		/// </summary>
		public void OnStart()
        {
            // The view is built only on the first call, so repeated OnStart calls keep the
            // existing view and callbacks.
            if (view_ == null)
            {
                view_ = Game.Offer.View.Create(model_.item, "shop_pack_buy", model_.is_trade);
				view_.onPrize = OnPrize;
				view_.onClickTrade = () =>
				{
					Sys.Scene.Manager.Add("Commerce", null);
				};
                string shop_confirm = TALVORA.Text.Manager.GetText("shop_confirm_title");
                Setup(view_.transform, shop_confirm);
            }
        }

        /// <summary>
        /// コントロール開始
        /// </summary>
        public void StartControl()
        {
            // Handlers are assigned again on every call, so calling StartControl after a flow ends
            // restores input. The buy handler ignores the pack it receives and always buys
            // model_.item.
            view_.onBuy = (Http.Item.SCPack value) =>
            {
                Buy(model_.item);
            };

            view_.onClose = () =>
            {
                scene_.OnNextScene();
            };

            btnBack_.onClick = () =>
            {
                scene_.OnBackScene();
            };
        }

        /// <summary>
        /// コントロール停止
        /// </summary>
        public void StopControl()
        {
            // Clearing the handlers blocks more buy, close and back input while a purchase flow is
            // in progress; most exit paths of Buy call StartControl to restore them.
            view_.OnBack();
            view_.onBuy = null;
            view_.onClose = null;
            btnBack_.onClick = null;
			// Removing the age check here means that stopping control also takes down an age
			// dialog that is still open.
			if (age_ctrl != null)
			{
				Game.Recover.Purchase.Age.Control.Remove();
				age_ctrl = null;
			}
        }
        
        /// <summary>
        /// 終了
        /// </summary>
		public void OnEnd()
		{
            
		}

        /// <summary>
        /// 戻る
        /// </summary>
        public bool OnBack()
        {
            // Returning false stops Scene.OnBackScene from leaving the scene. With the daily
            // reward view open, back continues to BuyDialog, as closing the view would.
            if (daily_prize_view != null)
            {
                BuyDialog();

                daily_prize_view = null;

                return false;
            }
			// Matches bought_view.onBack: it restores input, closes the main view and forgets the
			// dialog.
			if (bought_view != null)
			{
				StartControl();
				view_.Close();
				bought_view = null;

				return false;
			}

            return true;
        }
        #endregion
        #region プライベート関数
        
        private void Setup(Transform trs, string shop_confirm)
        {
            Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Offer, view_.transform, TALVORA.uGUI.Layer.Overlay);
			btnBack_ = Common.UI.ButtonBack.Create(view_.trs_back);
        }

        private void Buy(Http.Shop.SCProductItem item)
        {
            // A purchase-limited item that has reached its limit is ignored; the handlers stay
            // attached because StopControl has not run yet.
            if (item.is_buy_limit && item.now_buy_num >= item.limit_buy_num)
            {
                return;
            }

            // Input is disabled before any branch, so each branch below has to call StartControl
            // itself when it finishes.
            StopControl();

			// アプリ内課金なら
			if (item.price_type == 6)
            {
				// Without a stored age entry, the purchase goes to the age check below instead of
				// the store.
				if (Common.Context.isAgeEntry)
				{
					// 年齢は確認済みだったら
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SHOP_BUY_DEC);

					// 終わった後はディレガシーでコントロール開始を送ってもらう
					Common.InAppPurchase.Control.onFinished = (bool is_finish, int res_code) =>
					{
						// On success the result is flagged and the prize flow chosen. A negative
						// res_code returns to the title. Any other outcome only restores input.
						if (is_finish)
						{
							StartControl();

							result_.isBuy = true;

							if (item.daily_prize != null)
							{
								if (item.continue_prizes != null && item.continue_prizes.Length > 0)
								{
									SetDailyPrizeContinue(item);
								}
								else
								{
									SetDailyPrize(item);
								}
							}
							else
							{
								BuyDialog();
							}
						}
						else if (res_code < 0)
						{
							//処理中のエラー
							Common.Static.ReturnTitle();
						}
						else
						{
							StartControl();
						}
						// Runs for every outcome, so the indicator never stays on and a later
						// purchase does not run this closure again.
						Common.UI.Indicator.Stop();
						Common.InAppPurchase.Control.onFinished = null;
					};
					// The indicator is started before OnBuy, so it is shown while the store
					// processes product_id.
					Common.UI.Indicator.Start();
					Common.InAppPurchase.Control.OnBuy(item.product_id);
				}
				else
				{
					//年齢確認しに行く
					age_ctrl = Game.Recover.Purchase.Age.Control.Create();
					// The callback only forgets the control; it does not resume the purchase, so
					// the player has to press buy again after the age check.
					age_ctrl.onFinished = (bool error) =>
					{
						age_ctrl = null;
					};

					// Input is restored at once while the age check is shown.
					StartControl();
					return;
				}
            }
            else if (item.price_type == 1 && item.price > Game.PlayerInfo.Model.User.cp)
            {
                // Price type 1 with a price above the user's cp opens recovery in the CpBuySelect
                // state instead of buying; input comes back when it finishes.
                Game.Recover.Control control = Game.Recover.Control.Create(Game.Recover.Control.State.CpBuySelect, Game.Recover.View.Type.None);
                control.onFinished = () =>
                {
                    StartControl();
                };
            }
            else
            {
                // The resource type stays None for every price type except 1, which the dialog
                // shows as CP.
                Game.PlayerInfo.ResourceType type = Game.PlayerInfo.ResourceType.None;

                if (item.price_type == 1)
                {
                    type = Game.PlayerInfo.ResourceType.CP;
                }

                Common.UI.PaymentDialog dialog = Common.UI.PaymentDialog.Create(null, item.price, type, "shop_pack_buy", item.name, string.Empty, string.Empty, 0);
                dialog.onBuy = () =>
                {
                    ConnectBuy(item);
                };
                // Closing the dialog restores input; after onBuy, ConnectEnd restores it as well.
                dialog.onClosed = StartControl;
            }
        }

        private void ConnectBuy(Http.Shop.SCProductItem item)
        {
			// The offer flag is sent as an integer, 1 for an offer item and 0 otherwise.
			int is_create_ofr = 0;
			if(item.is_offer)
			{
				is_create_ofr = 1;
			}
            connect.RequestShopBuy(item.uniq, is_create_ofr, ConnectEnd);
        }

        private void ConnectEnd(Http.Shop.ShopBuyResponse res)
        {
            // A null response counts as failure, and only input is restored.
            if (res != null)
            {
                StartControl();

                result_.isBuy = true;

                Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SHOP_BUY_DEC);

                // The server's new balance is copied for the currency that was paid: type 1 sets
                // cp, 5 sets pvppt as fame, 2 sets mc as macca. Other types leave the player model
                // unchanged.
                switch (model_.item.price_type)
                {
                    case 1:
                        Game.PlayerInfo.Model.SetCp(res.usr.cp);
                        break;
                    case 5:
                        Game.PlayerInfo.Model.SetFame(res.usr.pvppt);
                        break;
                    case 2:
                        Game.PlayerInfo.Model.SetMacca(res.usr.mc);
                        break;
                    default:
                        break;
                }

                // Both the close action and the button callback close view_, so dismissing this
                // message ends the pack screen.
                new Common.UI.Dialog.Control(TALVORA.Text.Manager.GetText("shop_buy_dialog_title"),
                                              TALVORA.Text.Manager.GetText("shop_buy_dialog_msg"),
                                              view_.Close,
                                              (int i) => { view_.Close(); },
                                              Common.UI.Dialog.Size.S,
                                              Common.UI.Dialog.Button.Close);
            }
            else
            {
                StartControl();
            }
        }

        private void SetDailyPrize(Http.Item.SCPack pack)
        {
            // Only a first daily prize of type 15 gets a plain text dialog; any other case opens
            // the reward view.
            if (pack.daily_prize != null && pack.daily_prize[0] != null && pack.daily_prize[0].type == 15) // 【暫定】ジェムの場合定数で指定する
            {
                // Names are joined with line breaks and null entries are skipped. For example,
                // prizes [A, null, C] give two lines, A and C.
                string str = Common.Context.GetPrizeName(pack.daily_prize[0].type, pack.daily_prize[0].id);
                if (pack.daily_prize.Length > 1)
                {
                    for(int i = 1; i < pack.daily_prize.Length; ++i)
                    {
                        if(pack.daily_prize[i] == null)
                        {
                            continue;
                        }
                        str += "\n" + Common.Context.GetPrizeName(pack.daily_prize[i].type, pack.daily_prize[i].id);
                    }
                }
                // Closing the message goes on to BuyDialog.
                new Common.UI.Dialog.Control(string.Empty,
                                              TALVORA.Text.Manager.GetText("offer_daily_effect_msg", pack.name, str),
                                              null,
                                              (int i) => { BuyDialog(); },
                                              Common.UI.Dialog.Size.Auto,
                                              Common.UI.Dialog.Button.Close);
            }
            else
            {
                // Closing the reward view also goes on to BuyDialog; a long press on a prize opens
                // the ItemSimple scene for it.
                daily_prize_view = Game.RewardDialog.View.Create(pack.daily_prize, (int value) => { BuyDialog(); }, Game.RewardDialog.View.Type.DailyGem, "quest_list", pack.name, pack.term_ts);
                daily_prize_view.onLongPressItem = ((Http.Prize.SCPrize prize) =>
                {
                    if (prize != null)
                    {
                        Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, true));
                    }
                });
            }
        }

        private void SetDailyPrizeContinue(Http.Item.SCPack pack)
        {
            // Used when the pack has continue_prizes; closing it goes on to BuyDialog, the same as
            // the single-day view.
            daily_prize_continue_view = Game.RewardDialog.ContinuedView.Create(pack, () => BuyDialog(), "quest_list");
            daily_prize_continue_view.onLongPressItem = ((Http.Prize.SCPrize prize) =>
            {
                if (prize != null)
                {
                    Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, true));
                }
            });
        }

        void BuyDialog()
        {
			// Offer data comes from static fields on InAppPurchase.Control, which the Shop scene
			// fills from its shop response.
			Peltevex.Http.Offer.SCOfferGacha dat = Peltevex.Common.InAppPurchase.Control.ofr_gch;
			Peltevex.Http.Offer.SCOfferGachaNext dat2 = Peltevex.Common.InAppPurchase.Control.ofr_gch_next;
			if(Common.Context.IsLock(Peltevex.Server.Define.LockMenu.LIMITED_OFFER) == false && dat != null)
			{
				// 次のオファーが有った場合、置き換える
				if(dat2 != null && TALVORA.Common.Time.Manager.clientTime >= dat2.ofr_start_tm)
				{
					// 次のバナー情報を適用する。
					dat.ofr_name = dat2.ofr_name;
					dat.img = dat2.img;
					// end_ts is reset to 0 so the timer step below starts from the current client
					// time for the new offer.
					dat.end_ts = 0;
					dat.add_tm = dat2.add_tm;
					dat.disp_chara = dat2.disp_chara;
					dat.words = dat2.words;

					// 反映したら、クリアをしておく。
					Common.InAppPurchase.Control.ofr_gch_next = null;
				}

				// An offer that has started is extended by add_tm; otherwise it starts now. For
				// example, end_ts 1000 and add_tm 600 give 1600; end_ts 0 at client time 5000
				// gives 5600.
				if (dat.end_ts > 0)
						dat.end_ts += dat.add_tm;
				else
					dat.end_ts = TALVORA.Common.Time.Manager.clientTime + dat.add_tm;
				
				// An empty SCWords is used so that words.msg and words.voice can be read without a
				// null check.
				if(dat.words == null)
					dat.words = new Http.Facility.SCWords();
				
                Common.InAppPurchase.Control.ofr_gch = dat;
				// Keeping the dialog in bought_view lets OnBack close it the same way its onBack
				// callback does.
				bought_view = Game.gacha.OfferGachaDialog.Create(dat.ofr_name, dat.end_ts, dat.img, dat.disp_chara, dat.words.msg, dat.words.voice, "Shop");
				bought_view.onBack = () =>
				{
					StartControl();
					view_.Close();
				};
            }
			else
			{
				// If the offer menu is locked or there is no offer data, input is restored and the
				// pack screen closes.
				StartControl();
				view_.Close();
			}
        }

		// 出現演出のプレゼントを押すと
		private void OnPrize(Http.Prize.SCPrize prize)
		{
			// Opens the ItemSimple scene for a prize tapped in the view's appearance effect.
			Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, true));
		}
        #endregion
        #region コルーチン

        #endregion
    }
}
