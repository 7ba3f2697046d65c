/*
 * Controls the limited-offer screen: it creates the view, shows the resource bar for packs priced
 * with price_type 1, and runs the purchase flows. Enable and Disable attach and detach every view
 * callback and the back-key handler together. Each flow disables the screen first, then either
 * re-enables it on cancel or failure or calls Close. Close runs finish, tears down the view,
 * removes the voice cue sheet and unmounts the back key.
 */
using System;
using Peltevex.Http.Item;
using TALVORA.Common;

namespace Peltevex.Game.Offer
{
	using Dialog = Peltevex.Common.UI.Dialog;

	public class Control : TALVORA.Scene.IBackKey
	{
		public Action finish = null;
        public Action<long> onBuy = null;

		View view = null;
		Connect connect = new Connect();
		/// <summary>
		/// Set by Enable and cleared by Disable. OnBackKey ignores presses while it is false, so
		/// Back does nothing while a dialog or purchase is in progress.
		/// </summary>
		bool enabled = false;
        Peltevex.Http.Offer.SCOffer offer	= null;
        Peltevex.Game.Recover.Purchase.Age.Control age_ctrl = null;
        static Action<Peltevex.Http.Prize.SCPrize> dna;

        public Control( Peltevex.Http.Offer.SCOffer offer, bool is_trade = false )
		{
            Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
            TALVORA.Scene.BackKey.Mount(this);
            this.offer      = offer;
            view            = View.Create(offer, is_trade);
            if(offer.pcks != null)
            {
                // The loop breaks at the first pack with price_type 1, so at most one resource
                // view is created however many packs match.
                for(int i=0; i<offer.pcks.Length; i++ )
                {
                    if( offer.pcks[i].price_type == 1 )
                    {
                        Peltevex.Game.PlayerInfo.ResourceView.Create(Peltevex.Game.PlayerInfo.ResourceView.TrsType.Offer, view.transform, TALVORA.uGUI.Layer.Overlay );
                        break;
                    }
                }
            }

            Peltevex.Common.EventTrackerPluginManager.TrackEvent(
                Peltevex.Common.EventTrackerPluginManager.Event.PurchaseView2,
                Peltevex.Common.EventTrackerPluginManager.Param.None,
                string.Empty);

            Enable();
		}

	    public void OnBackKey()
	    {
			if( !enabled )
				return;

            // Any open age-entry control is removed first so it does not outlive the offer view.
            if (age_ctrl != null)
            {
                Peltevex.Game.Recover.Purchase.Age.Control.Remove();
                age_ctrl = null;
            }

            view.Close();
        }

		void Enable()
		{
			enabled = true;

			view.onBuy		= ( Peltevex.Http.Item.SCPack pack ) => { ConfirmBuyDialog( pack ); };
			view.onClose	= OnClose;
			view.onClickTrade		= OnTrade;
			view.onPrize	= OnPrize;

			TALVORA.Scene.BackKey.Mount( this );
		}

		void Disable()
		{
			enabled = false;

			view.onBuy			= null;
			view.onClose		= null;
			view.onClickTrade	= null;
			view.onPrize		= null;

			TALVORA.Scene.BackKey.Unmount( this );
		}

		void ConfirmBuyDialog( Peltevex.Http.Item.SCPack pack )
		{
			// Disabling first detaches the view callbacks, so the offer buttons cannot start a
			// second flow while this one is pending.
			Disable();

			if( pack.price_type == 6 )
			{
				if( Peltevex.Common.Context.isAgeEntry )
				{
					// The handler is installed before OnBuy and set back to null at its end, so
					// later purchases elsewhere do not run it. On success, onBuy gets the pack
					// uniq, and the flow shows the daily-prize dialog if the pack has one,
					// otherwise BuyDialog. On failure, a negative res_code closes the whole screen
					// and any other code re-enables it.
					Peltevex.Common.InAppPurchase.Control.onFinished = ( bool success, int res_code ) =>
					{
						if( success )
						{
							if( onBuy != null )
							{
								onBuy( pack.uniq );
							}
							if( pack.daily_prize != null )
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
							if( res_code < 0 )
							{
								Close();
							}
							else
							{
								Enable();
							}
						}
						Peltevex.Common.UI.Indicator.Stop();
						Peltevex.Common.InAppPurchase.Control.onFinished = null;
					};
					Peltevex.Common.UI.Indicator.Start(true);
					Peltevex.Common.InAppPurchase.Control.OnBuy( pack.product_id );
				}
				else
				{
					// Without an age entry, the age control opens and the screen is re-enabled at
					// once. An error result disables the screen and closes the view through
					// CloseError.
					age_ctrl = Peltevex.Game.Recover.Purchase.Age.Control.Create();
					age_ctrl.onFinished = ( bool error ) =>
					{
						if( error )
						{
							Disable();
							view.CloseError();
						}
						age_ctrl = null;
					};
					Enable();
				}
			}
			else if( pack.price > Peltevex.Game.PlayerInfo.Model.User.cp )
			{
                // Whatever the price_type, a price above the player's cp opens the cp purchase
                // screen. Finishing it destroys that screen and re-enables the offer, and onMove
                // closes the offer entirely.
                Peltevex.Game.Recover.Control cp_buy = Peltevex.Game.Recover.Control.Create( Peltevex.Game.Recover.Control.State.CpBuySelect, Peltevex.Game.Recover.View.Type.None, null, true );
				cp_buy.onFinished = () =>
				{
					UnityEngine.Object.Destroy( cp_buy.gameObject );
					cp_buy	= null;
					Enable();
				};
				cp_buy.onMove = Close;
			}
			else
			{
                Peltevex.Game.PlayerInfo.ResourceType res_type = Peltevex.Game.PlayerInfo.ResourceType.None;
                if( pack.price_type == 1 )
                {
                    res_type = Peltevex.Game.PlayerInfo.ResourceType.CP;
                }
                Peltevex.Common.UI.PaymentDialog dialog = Peltevex.Common.UI.PaymentDialog.Create(
                    null,
                    pack.price,
                    res_type,
                    "shop_pack_buy",
                    pack.name,
                    string.Empty,
                    string.Empty,
                    0,
                    false);


				// The payment dialog closes before the request is sent. BuyRequest disables the
				// screen itself for the length of the network call.
				dialog.onBuy = () =>
				{
					dialog.Close();
					BuyRequest( pack );
				};
				dialog.onClosed = Enable;
			}
		}

		void BuyRequest( Peltevex.Http.Item.SCPack pack )
		{
			Disable();

			connect.RequestLimitedOfferBuy( pack.uniq, ( res ) =>

			{
				// A null response, whether from a failed request or a failed cast, re-enables the
				// screen so the player can try again.
				if( res != null )
				{
					string message_1 = TALVORA.Text.Manager.GetText( "shop_buy_dialog_title" );
					string message_2 = TALVORA.Text.Manager.GetText( "shop_buy_dialog_msg");

					new Dialog.Control( message_1, message_2, Close, ( int i ) =>
					{
						Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.SHOP_BUY_DEC );
						// Only the resource that was spent is refreshed from the response:
						// price_type 1 sets cp, 5 sets pvppt and 2 sets mc. Any other type updates
						// nothing.
						switch( pack.price_type )
						{
							case 1:
							Peltevex.Game.PlayerInfo.Model.SetCp( res.usr.cp );
							break;
							case 5:
							Peltevex.Game.PlayerInfo.Model.SetFame( res.usr.pvppt );
							break;
							case 2:
							Peltevex.Game.PlayerInfo.Model.SetMacca( res.usr.mc );
							break;
							default:
							break;
						}

						Close();

					} , Dialog.Size.S,
					Dialog.Button.Close );

				}
				else
				{
					Enable();
				}
			} );
		}

		void Close()
		{
			// finish runs before the view is torn down, so handlers can still read the view.
			if( finish != null )
			{
				finish();
			}
			if( view != null )
			{
				view.OnBack();
			}
			UnityEngine.Object.Destroy( view.gameObject );
			Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
            TALVORA.Scene.BackKey.Unmount( this );
		}

        void BuyDialog()
        {
            // Works on the offer-gacha state shared through InAppPurchase.Control. If a queued
            // next offer has reached its start time, its fields replace the current ones, end_ts
            // is reset, and the queue is cleared. The end time is then extended by add_tm. For
            // example, with end_ts 0, clientTime 5000 and add_tm 3600, end_ts becomes 8600. An
            // existing end_ts of 9000 becomes 12600. words is filled in before its msg and voice
            // are read, and the result is stored back into the shared state.
            Peltevex.Http.Offer.SCOfferGacha offer = Peltevex.Common.InAppPurchase.Control.ofr_gch;
            Peltevex.Http.Offer.SCOfferGachaNext next = Peltevex.Common.InAppPurchase.Control.ofr_gch_next;
            if( offer != null)
            {
                if(next != null)
                {
                    if(TALVORA.Common.Time.Manager.clientTime >= next.ofr_start_tm)
                    {
                        offer.ofr_name      = next.ofr_name;
                        offer.img           = next.img;
                        offer.end_ts        = 0;
                        offer.add_tm        = next.add_tm;
                        offer.disp_chara    = next.disp_chara;
                        offer.words         = next.words;

                        Peltevex.Common.InAppPurchase.Control.ofr_gch_next = null;
                    }
                }
                if(offer.end_ts > 0)
                {
                    offer.end_ts = offer.end_ts + offer.add_tm;
                }
                else
                {
                    offer.end_ts = TALVORA.Common.Time.Manager.clientTime + offer.add_tm;
                }

                if(offer.words == null)
                {
                    offer.words = new Peltevex.Http.Facility.SCWords();
                }

                Peltevex.Common.InAppPurchase.Control.ofr_gch = offer;

                Peltevex.Game.gacha.OfferGachaDialog dialog = Peltevex.Game.gacha.OfferGachaDialog.Create(offer.ofr_name, offer.end_ts, offer.img, offer.disp_chara, offer.words.msg, offer.words.voice, "Offer" );
                dialog.onClose = Close;
                dialog.onBack = Close;
            }
            else
            {
                Close();
            }
        }

        void SetDailyPrize(Peltevex.Http.Item.SCPack pack)
        {
            Peltevex.Game.RewardDialog.View reward;
            // The reward dialog's callback continues into BuyDialog, so this path ends the same
            // way as a plain purchase. term_ts is added to the client clock as a duration: with
            // term_ts 86400, the shown end is one day from now.
            reward = Peltevex.Game.RewardDialog.View.Create(pack.daily_prize, ( int value ) => BuyDialog(), Peltevex.Game.RewardDialog.View.Type.DailyGem, "quest_list", pack.name, pack.term_ts + TALVORA.Common.Time.Manager.clientTime );
            reward.onLongPressItem = ( Peltevex.Http.Prize.SCPrize prize ) =>
            {
                if( prize != null )
                {
                    Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument( prize, true ));
                }
            };
        }

        void OnPrize( Peltevex.Http.Prize.SCPrize prize )
		{
			// The screen stays disabled while the ItemSimple scene is open and is re-enabled only
			// when that scene reaches the Destroy state. OnTrade follows the same pattern with the
			// Commerce scene.
			Disable();
			Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument( prize, true ), ( TALVORA.Scene.Base _base ) =>
            {
				_base.onChangeState = ( TALVORA.Scene.Base.State _state ) => 
                {
					if( _state == TALVORA.Scene.Base.State.Destroy )
			        {
						Enable();
					}
				};
			});
		}

		void OnClose()
		{
            string timeStr = null;
            long minSec = long.MaxValue;

            // Finds the earliest pack end time. For example, packs ending at 2000 and 1500 give
            // 1500, and with clientTime 1000 the remaining time is 500 seconds, shown in the day
            // format or as HH:MM.
            for (int i = 0; i < offer.pcks.Length; i++)
            {
                if (minSec > offer.pcks[i].end_ts)
                {
                    minSec = offer.pcks[i].end_ts;
                }
            }
            long sec = minSec - TALVORA.Common.Time.Manager.clientTime;
	      	if(Peltevex.Common.Static.IsRestTimeOneDay(sec))
	        {
                timeStr = Peltevex.Common.Static.RestTimeToString(sec, Peltevex.Common.Static.TimeFormat.D);
	        }
	        else
	        {
	            timeStr = Peltevex.Common.Static.RestTimeToString(sec, Peltevex.Common.Static.TimeFormat.HHMM);
	        }

			string dlg_msg = null;
			Dialog.Button[] buttons = null;

			switch( offer.type )
			{
				case 0:	// 直後
				{
					dlg_msg = TALVORA.Text.Manager.GetText( "offer_just_time_msg");
					buttons	=
					new Dialog.Button[]
					{
						Dialog.Button.Cancel,
						Dialog.Button.Ok,
					};
				}
				break;
	
				case 1:	// HOME
				dlg_msg = TALVORA.Text.Manager.GetText( "offer_limited_time_home_msg", offer.name, timeStr );
				buttons	=
					new Dialog.Button[]
				{
					Dialog.Button.Close,
				};
				break;

				case 2:	// ショップ
				dlg_msg = TALVORA.Text.Manager.GetText( "offer_limited_time_shop_msg", offer.name, timeStr );
				buttons	=
					new Dialog.Button[]
				{
					Dialog.Button.Close,
				};
				break;
			}
			if( !string.IsNullOrEmpty( dlg_msg ) )
			{
				new Peltevex.Common.UI.Dialog.Control( null, dlg_msg, null, ( int _idx ) =>
				{
					// Only the type 0 dialog has two buttons. An index of 0 or less, the Cancel
					// button, leaves the offer open. Any index on the single-button dialogs closes
					// it.
					if( buttons.Length == 2 )
					{
						if( _idx <= 0 )
						{
							// キャンセル
							return;
						}
					}
					Close();

				}, Peltevex.Common.UI.Dialog.Size.M, buttons );
			}
			else
			{
				Close();
			}
		}

		void OnTrade()
		{
			Disable();
			Peltevex.Sys.Scene.Manager.Add( "Commerce", null, ( TALVORA.Scene.Base _base ) =>
			{
				_base.onChangeState = ( TALVORA.Scene.Base.State _state ) => 
				{
					if( _state == TALVORA.Scene.Base.State.Destroy )
					{
						Enable();
					}
				};
			} );
		}
	}
}
