/*
 * Drives the exchange screen. On the first start it builds the background, the view, the resource
 * counter and the back button, and plays the tutorial drama if one was passed in. StartControl
 * wires the view's callbacks and StopControl clears them, which turns input off while a dialog,
 * request or added scene is open. Society items go through a payment dialog and
 * Scene.ConnectRecieve. PvP items open the BuyDialog scene, and when that scene reports a
 * purchase, OnStart shows a confirmation. Switching tabs fetches a tab's list only the first time,
 * then rebuilds the view from the model.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Exchange
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private View view_;
		private ButtonBack btnBack_;
		private PaymentDialog check_dialog_;
		private Peltevex.Game.PlayerInfo.ResourceView resourceView_;
		/// <summary>
		/// Cleared only while a society exchange request is in flight, so Scene.OnBackScene ignores
		/// back presses until StartControl sets it again.
		/// </summary>
		private bool is_back = true;

		private Connect connect_ = new Connect();


		public Control()
		{
		}

		public void OnInit()
		{
		}

		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();

			// A later call finds the view already built and only handles a purchase result
			// reported back to the model.
			if (this.view_ == null) {

				Peltevex.Game.Party.BG.Create();

				// View 生成
				this.view_ = View.Create(this.model_);

				this.SetResourceView();

				// 戻るボタン生成
				this.btnBack_ = ButtonBack.Create(this.view_.transform);

				// When the drama ends, IgtEnd leaves the scene through OnBackScene.
				if(this.model_.igt != null)
				{
					Peltevex.Game.Drama.ViewOnDrama.Create(
						igt: this.model_.igt,
						suffix: "006",
						endAction: IgtEnd,
						layer: TALVORA.uGUI.Layer.Overlay
					);
				}
			}
			else
			{
				if (this.model_.receiveIsBuy)
				{
					OnBuyPvp();
				}
			}
		}

		public void StartControl()
		{
			is_back = true;
			this.btnBack_.onClick = ()=> {
				this.scene_.OnBackScene();
			};

			this.view_.onClick = (Peltevex.Http.Shop.SCProductItem item) => {
				switch(this.model_.currentTab)
				{
					// 交換所
					case Scene.SceneType.Society:
						this.StopControl();
						// Shows item.prizes[0] in the payment dialog, so society items need at
						// least one prize.
						check_dialog_ = Peltevex.Common.UI.PaymentDialog.Create(item.prizes[0], item.price, Peltevex.Game.PlayerInfo.ResourceType.Fame, "exchange");
						check_dialog_.onBuy = () => {
							Destroy( check_dialog_.gameObject );
							// Back navigation stays blocked until the request result restarts
							// control.
							is_back = false;
							scene_.ConnectRecieve( item.uniq, OnEndConnect );
						};
						check_dialog_.onClosed = () => {
							Destroy( check_dialog_.gameObject );
							check_dialog_ = null;
							this.StartControl();
						};
						check_dialog_.onItem = prize => {
							Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize));
						};
						break;

					// Pvp交換所
					case Scene.SceneType.Pvp:
						// An item at its purchase limit only shows a message and leaves control
						// active.
						if( item.is_buy_limit && item.now_buy_num >= item.limit_buy_num )
						{
							Peltevex.Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText("game_less_exchange_limit") );
							break;
						}
						this.StopControl();
						// Records the item handed to BuyDialog, whose result comes back through
						// Scene.ReceiveResult.
						this.model_.buyItem = item;
						this.scene_.OnAddScene("BuyDialog", new Peltevex.Scenes.BuyDialog.Argument(item, true));
						break;
				}
			};

			this.view_.onChangeTab = (Scene.SceneType type) => {
				OnChangeTab(type);
			};
		}

		public void StopControl()
		{
			this.btnBack_.onClick = null;
			this.view_.onClick = null;
			this.view_.onChangeTab = null;
		}


		public void OnEnd()
		{
		}


		/// <summary>
		/// is_skip is ignored: skipping and finishing the drama both leave the scene.
		/// </summary>
		public void IgtEnd(bool is_skip)
		{
			this.scene_.OnBackScene();
		}

		public bool IsBack()
		{
			return is_back;
		}

		private void OnChangeTab(Scene.SceneType type)
		{
			// Input stays off for the whole switch and is restored by _OnChangeTab. After a failed
			// request it stays off while the title return or map change happens.
			this.StopControl();

			// A null list means that tab has not been fetched yet. Once fetched, the list is
			// reused on later switches.
			if (this.model_.GetExchangeList(type) == null)
			{
				switch(type)
				{
					case Scene.SceneType.Society:
						// 交換所リストリクエスト
						connect_.RequestExchange(
							(Peltevex.Http.Society.SocietyExchangeResponse _res) => {
								if(_res != null)
								{
									this.model_.exchange_res = _res;
									Peltevex.Game.PlayerInfo.Model.SetFame(_res.fame);
									this._OnChangeTab(type);
								}
								else
								{
									Peltevex.Common.Static.ReturnTitle();
								}
							}
						);
						break;

					case Scene.SceneType.Pvp:
						// Pvp交換所リストリクエスト
						connect_.PvpExchange(
							(Peltevex.Http.Pvp.PvpExchangeResponse _res, int _res_code) => {
								if(_res != null)
								{
									this.model_.pvp_exchange_res = _res;
									Peltevex.Game.PlayerInfo.Model.SetPvpCoin(_res.pvp_coin);
									this._OnChangeTab(type);
								}
								// A code that sends the player to the map has already changed scene there.
								else if (!Peltevex.Game.Pvp.Utility.IsTransToMap(_res_code, false))
								{
									Peltevex.Common.Static.ReturnTitle();
								}
							}
						);
						break;
				}
			}
			else
			{
				this._OnChangeTab(type);
			}

		}

		private void _OnChangeTab(Scene.SceneType type)
		{
			// currentTab must change before the counter and list are rebuilt, because the model's
			// getters read it.
			this.model_.currentTab = type;

			this.SetResourceView();

			view_.UpdateList();
			this.StartControl();

		}

		private void SetResourceView()
		{
			// Destroys the previous counter so only the current tab's resource is shown.
			if( this.resourceView_ != null )
			{
				Destroy( this.resourceView_.gameObject );
			}
			this.resourceView_ = Peltevex.Game.PlayerInfo.ResourceView.CreateSingle(this.model_.GetResourceType(), view_.transform, TALVORA.uGUI.Layer.Overlay);
		}

		private void OnEndConnect()
		{
			// The button action calls onCloseDialog with 0, and the same method is also passed as
			// the close handler with a status from the dialog.
			new Peltevex.Common.UI.Dialog.Control(
				string.Empty,
				TALVORA.Text.Manager.GetText( "society_exchange_end" ),
				()=>{ onCloseDialog( 0 ); },
				onCloseDialog,
				Peltevex.Common.UI.Dialog.Size.S,
				new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close }
			);
		}

		private void onCloseDialog( int status )
		{
			// The refresh picks up the list and fame already stored by Scene.ConnectRecieve.
			if( status == 0 && view_ != null )
			{
				view_.UpdateList();
				this.SetResourceView();
				this.StartControl();
			}
		}

		private void OnBuyPvp()
		{
			// Shown on resume after BuyDialog reports a purchase; Scene.ReceiveResult has already
			// replaced the list.
			new Peltevex.Common.UI.Dialog.Control(
				string.Empty,
				TALVORA.Text.Manager.GetText("shop_exchange_dialog_title"),
				() => { this.OnBuyPvpCloseDialog(0); },
				this.OnBuyPvpCloseDialog,
				Peltevex.Common.UI.Dialog.Size.S,
				new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close }
			);
		}

		private void OnBuyPvpCloseDialog( int status )
		{
			if (status == 0 && this.view_ != null )
			{
				this.view_.UpdateList();
				this.SetResourceView();
				this.StartControl();
			}
		}
	}
}
