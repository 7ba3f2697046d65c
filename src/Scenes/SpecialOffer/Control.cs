/*
 * Runs the special offer scene: OnStart creates the view once, StartControl routes its actions
 * here, and StopControl clears most of them while a flow is in progress. Packs of price_type 6 and
 * growth offers go through in-app purchase after an age check; other packs are paid in CP, opening
 * the CP purchase flow when the balance is too low. After a real-money purchase, reward dialogs
 * are shown in a chain, ending in BuyDialog, which extends the offer gacha or leaves the scene.
 * Each flow calls StopControl first and StartControl again when the user can go on.
 */
using System;
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.uGUI;
using TALVORA.Scene;
using TALVORA.Common;
using Peltevex.Http;
using Peltevex.Http.Offer;
using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Utility.MVC;
using Peltevex.Common;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.SE;
using UnityEngine;
using Peltevex.Common.UI.Dialog;
using Peltevex.Common.InAppPurchase;
using Peltevex.Common.UI;
using Peltevex.Sound;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.RewardDialog;
using Peltevex.Game.gacha;
using Peltevex.Game.Recover.Purchase.Age;

namespace Peltevex.Scenes.SpecialOffer
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private Result result_;
        private View view_;

        /// <summary>
        /// Client that BuyRequest uses for the limited-offer purchase.
        /// </summary>
        private Peltevex.Game.Offer.Connect connect = new Game.Offer.Connect();

        /// <summary>
        /// Age-check controller held while it is open; its onFinished handler drops the reference.
        /// </summary>
        private Game.Recover.Purchase.Age.Control age_ctrl;

        private ButtonBack btn_back;

		public Control()
		{
		}

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// The view, back button and CP display are created only on the first start; later
			// starts reuse them.
			if( this.view_ == null )
			{
				this.view_ = View.Create( this.model_.Packs, this.model_.Growup_offers );
				this.btn_back = Common.UI.ButtonBack.Create( this.view_.transform );
				Peltevex.Game.PlayerInfo.ResourceView.CreateSingle( ResourceType.CP, this.view_.transform, Layer.Overlay );
			}
		}

		public void StartControl()
		{
			// StopControl clears onBuy, onClickTrade, onPrize and the back button, but not
			// onBuyGrowup.
			this.view_.onBuy = this.ConfirmBuyDialog;
			this.view_.onBuyGrowup = this.BuyGrowupPack;
			this.view_.onClickTrade = this.OnTrade;
			this.view_.onPrize = this.OnPrize;
			this.btn_back.onClick = this.scene_.OnBackScene;
		}

		public void StopControl()
		{
			this.view_.onBuy = null;
			this.view_.onClickTrade = null;
			this.view_.onPrize = null;
			this.btn_back.onClick = null;
		}

		public void OnEnd()
		{
		}

        /// <summary>
        /// Picks one of three paths. Packs with price_type 6 use in-app purchase. Packs priced
        /// above the user's CP open the CP purchase flow. All others show a CP payment dialog. For
        /// example, a 300 CP pack with 250 CP held takes the CP purchase path.
        /// </summary>
        private void ConfirmBuyDialog( SCPack pack )
        {
            this.StopControl();

            if( pack.price_type == 6 )
            {
                // Without an age entry, only the age controller opens and nothing is bought, so
                // input is given back at once and the user must choose the pack again.
                if (Common.Context.isAgeEntry)
                {
                    // The purchase handler is a static slot, set before OnBuy and cleared inside
                    // itself once the result arrives.
                    Peltevex.Common.InAppPurchase.Control.onFinished = (success, res_code) =>
                    {
                        if (success)
                        {
                            // On success the result is marked bought, then the daily prize dialog
                            // is shown if the pack has one, otherwise the offer follow-up.
                            result_.isBuy = true;

                            if (pack.daily_prize != null)
                            {
                                SetDailyPrize( pack );
                            }
                            else
                            {
                                BuyDialog();
                            }
                        }
                        else
                        {
                            // A negative result code leaves the scene; any other failure gives
                            // control back.
                            if( res_code < 0 )
                            {
                                scene_.OnBackScene();
                            }
                            else
                            {
                                StartControl();
                            }
                        }
                        Common.UI.Indicator.Stop();
                        
                        Peltevex.Common.InAppPurchase.Control.onFinished = null;
                    };

                    // The indicator keeps running until onFinished stops it, whatever the outcome.
                    Common.UI.Indicator.Start(true);
                    Peltevex.Common.InAppPurchase.Control.OnBuy( pack.product_id );
                }
                else
                {
                    age_ctrl = Game.Recover.Purchase.Age.Control.Create();
                    // An age-check error leaves the scene; in every case the controller reference
                    // is dropped.
                    age_ctrl.onFinished = ( error ) => 
                    {
                        if ( error )
                        {
                            this.StopControl();

                            scene_.OnBackScene();
                        }

                        age_ctrl = null;
                    };

                    StartControl();
                }
            }
            else if( pack.price > Peltevex.Game.PlayerInfo.Model.User.cp )
            {
                // On finish, the recovery flow is destroyed and control returns; its onMove leaves
                // this scene.
                Game.Recover.Control cp_buy = Game.Recover.Control.Create( Game.Recover.Control.State.CpBuySelect );
                cp_buy.onFinished = () =>
                {
                    Destroy( cp_buy.gameObject );
                    cp_buy = null;

                    StartControl();
                };

                cp_buy.onMove = scene_.OnBackScene;
            }
            else
            {
                var dialog = Common.UI.PaymentDialog.Create( null, pack.price, ResourceType.CP, "SpecialOffer", pack.name, string.Empty, string.Empty, 0, false );
                // Confirming sends the purchase and destroys the dialog, while onClosed gives
                // control back.
                dialog.onBuy = () =>
                {
                    BuyRequest( pack );

                    Destroy( dialog.gameObject );
                };
                dialog.onClosed = () =>
                {
                    StartControl();
                };
            }
        }

		/// <summary>
		/// Works like the in-app path for price_type 6 packs, but for a growth offer. On success,
		/// each prize whose level is at or below the user's level goes into got_list. At level 15,
		/// for example, prizes at levels 10, 20 and 30 yield only the level-10 one.
		/// </summary>
		void BuyGrowupPack( SCGrowupOffer growup_offer )
		{
			this.StopControl();

            if(Peltevex.Common.Context.isAgeEntry)
            {
                Peltevex.Common.InAppPurchase.Control.onFinished = ( success, res_code ) =>
                 {
                    if( success )
                    {
                        result_.isBuy = true;

                        got_list = new List<SCLevelReward>();

                         var _lv = Game.PlayerInfo.Model.User.lv;
                         for( int i = 0; i < growup_offer.prizes.Length; i++ )
                         {
                             if( growup_offer.prizes[ i ].lv <= _lv )
                             {
                                 got_list.Add( growup_offer.prizes[ i ] );
                             }
                         }

                        // The purchase end is reported to the scene first. Then the rewards
                        // already reached are shown in turn, or the offer follow-up if there are
                        // none.
                        this.scene_.ConnectBuyEnd( growup_offer.uniq, () =>
                        {
                            if (got_list.Count > 0)
                            {
                                CheckReward();
                            }
                            else
                            {
                                BuyDialog();
                            }
                        } );
                        
                    }
                    else
                    {
                        // Here a negative code returns to the title screen; the pack path only
                        // leaves the scene.
                        if( res_code < 0 )
                        {
                            Peltevex.Common.Static.ReturnTitle();
                        }
                        else
                        {
                            StartControl();
                        }
                    }
                    Common.UI.Indicator.Stop();

                    Peltevex.Common.InAppPurchase.Control.onFinished = null;
                };

                Common.UI.Indicator.Start(true);
                Peltevex.Common.InAppPurchase.Control.OnBuy( growup_offer.product_id );
            }
            else
            {
                // Without an age entry, only the age controller opens; its result only clears the
                // reference and control is given back right away.
                age_ctrl = Game.Recover.Purchase.Age.Control.Create();
                age_ctrl.onFinished = ( error ) =>
                {
                    age_ctrl = null;
                };

                StartControl();
            }
        }

		/// <summary>
		/// Buys the limited offer by its uniq. A null response gives control back. Otherwise a
		/// dialog is built with scene_.OnBackScene passed directly, plus a callback that plays the
		/// buy sound, stores the new balance and leaves the scene.
		/// </summary>
		void BuyRequest( SCPack pack )
		{
			this.StopControl();
			this.connect.RequestLimitedOfferBuy( pack.uniq, ( Http.Shop.ShopBuyResponse res ) =>
			{
				if( res != null )
				{
				    new Common.UI.Dialog.Control(TALVORA.Text.Manager.GetText("shop_buy_dialog_title"), TALVORA.Text.Manager.GetText("shop_buy_dialog_msg"), scene_.OnBackScene, (int value) =>
					{
						Sys.Sound.SE.Player.Play(SE_SYS_CMN.SHOP_BUY_DEC);
						// Only price types 1, 5 and 2 copy a balance from the response into the
						// player model; other types update none.
						switch (pack.price_type)
						{
							case 1:
								Peltevex.Game.PlayerInfo.Model.SetCp(res.usr.cp);
								break;
							case 5:
								Peltevex.Game.PlayerInfo.Model.SetFame(res.usr.pvppt);
								break;
							case 2:
								Peltevex.Game.PlayerInfo.Model.SetMacca(res.usr.mc);
								break;
							default:
								break;
						}
						scene_.OnBackScene();
					}, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
				}
				else
				{
					this.StartControl();
				}
			} );
		}

		/// <summary>
		/// Shows the pack's daily prize, with an end time of term_ts added to the current client
		/// time. Closing it runs BuyDialog, and a long press on a prize opens the ItemSimple scene.
		/// </summary>
		void SetDailyPrize(Http.Item.SCPack pack)
		{
            Game.RewardDialog.View reward = Game.RewardDialog.View.Create(pack.daily_prize, (value) =>
            {
                BuyDialog();
            }, Game.RewardDialog.View.Type.DailyGem, "quest_list", pack.name, pack.term_ts + TALVORA.Common.Time.Manager.clientTime);

            reward.onLongPressItem = (prize) =>
            {
                if (prize != null)
                {
                    Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false));
                }
            };
        }

		/// <summary>
		/// Level rewards still to show; BuyGrowupPack fills it and CheckReward consumes it from the
		/// front.
		/// </summary>
		List< Http.Offer.SCLevelReward > got_list;
		/// <summary>
		/// Shows the first pending reward. Closing it removes that reward and calls this method
		/// again, so rewards appear in order until the list is empty and BuyDialog runs; three
		/// rewards open three dialogs.
		/// </summary>
		void CheckReward()
		{
			if( got_list.Count > 0 )
			{
				Game.RewardDialog.View reward = Game.RewardDialog.View.Create( got_list[ 0 ].reward, ( value ) => {
					got_list.RemoveAt( 0 );
					CheckReward();
				}, Game.RewardDialog.View.Type.Growup, "result", 0, got_list[ 0 ].lv );


				reward.onLongPressItem = ( prize ) => {
					if( prize != null )
					{
						Sys.Scene.Manager.Add( "ItemSimple", new Peltevex.Scenes.ItemSimple.Argument( prize, false ) );
					}
				};
			}
			else
			{
				BuyDialog();
			}
		}

		/// <summary>
		/// Runs when IsLock(43) is false and an offer gacha exists: extends or starts the offer and
		/// shows its dialog. Otherwise it just leaves the scene.
		/// </summary>
		void BuyDialog()
		{
			SCOfferGacha ofr_gch = Peltevex.Common.InAppPurchase.Control.ofr_gch;
			SCOfferGachaNext ofr_gch_next = Peltevex.Common.InAppPurchase.Control.ofr_gch_next;

			if( !Peltevex.Common.Context.IsLock( 43 ) && ofr_gch != null )
			{
				// Once the next offer's start time has passed, its fields replace the current ones
				// and end_ts is reset to 0, so the timer starts fresh below; the next offer is
				// then cleared.
				if( ofr_gch_next != null && TALVORA.Common.Time.Manager.clientTime >= ofr_gch_next.ofr_start_tm )
				{
					ofr_gch.ofr_name = ofr_gch_next.ofr_name;
					ofr_gch.img = ofr_gch_next.img;
					ofr_gch.end_ts = 0;
					ofr_gch.add_tm = ofr_gch_next.add_tm;
					ofr_gch.disp_chara = ofr_gch_next.disp_chara;
					ofr_gch.words = ofr_gch_next.words;
					Peltevex.Common.InAppPurchase.Control.ofr_gch_next = null;
				}

				// A running offer is extended by add_tm, and one with no end time starts from now.
				// End 1000 plus add_tm 3600 gives 4600; end 0 at client time 500 gives 4100.
				if( ofr_gch.end_ts > 0 )
				{
					ofr_gch.end_ts += ofr_gch.add_tm;
				}
				else
				{
					ofr_gch.end_ts = TALVORA.Common.Time.Manager.clientTime + ofr_gch.add_tm;
				}
				// Missing words become an empty object so msg and voice can be read for the
				// dialog.
				if( ofr_gch.words == null )
				{
					ofr_gch.words = new Http.Facility.SCWords();
				}
				Peltevex.Common.InAppPurchase.Control.ofr_gch = ofr_gch;
				var d = OfferGachaDialog.Create( ofr_gch.ofr_name, ofr_gch.end_ts, ofr_gch.img, ofr_gch.disp_chara, ofr_gch.words.msg, ofr_gch.words.voice, "SpecialOffer" );

				// Both closing and going back from the offer dialog leave the scene.
				d.onClose = this.scene_.OnBackScene;
				d.onBack = this.scene_.OnBackScene;
			}
			else
			{
				scene_.OnBackScene();
			}
		}

		/// <summary>
		/// Opens the Commerce scene on top and gives control back only when that scene reaches the
		/// Destroy state.
		/// </summary>
		void OnTrade()
        {
            StopControl();
            Sys.Scene.Manager.Add("Commerce", null, (_base) =>
            {
                _base.onChangeState = (_state) =>
                {
                    if (_state == TALVORA.Scene.Base.State.Destroy)
                    {
                        StartControl();
                    }
                };
            });
        }

		/// <summary>
		/// Opens ItemSimple for the prize with its flag true, and gives control back when that
		/// scene reaches the Destroy state.
		/// </summary>
		void OnPrize(Peltevex.Http.Prize.SCPrize prize)
        {
            StopControl();
            Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, true), (_base) =>
            {
                _base.onChangeState = (_state) =>
                {
                    if (_state == TALVORA.Scene.Base.State.Destroy)
                    {
                        StartControl();
                    }
                };
            });
        }
	}
}
