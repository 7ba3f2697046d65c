/*
 * Runs the stamina recovery flow as a state machine: choosing recovery by item or by CP, showing
 * the result, offering a CP purchase when CP is short, running the in-app purchase (with age entry
 * first when needed) and shutting down. Only one instance exists at a time. Apart from Wait, each
 * State has a matching _Init method here, handlers move on by calling mode.set, and Update
 * advances the mode every frame. Term raises onFinished, removes the age control, destroys this
 * object and clears the "recover" UI group.
 */
using System;
using UnityEngine;
using TALVORA.Scene;
using TALVORA.uGUI;
using TALVORA.InAppPurchase;
using TALVORA.Common;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Recover.Purchase;
using Peltevex.Game.Recover.Purchase.Age;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.User;
using Peltevex.Game.Item;
using Peltevex.Game.gacha;
using Peltevex.Common.InAppPurchase;
using Peltevex.Common.UI;
using Peltevex.Common;
using Peltevex.Http.Offer;
using Peltevex.Http.Item;
using Peltevex.Http.User;
using Peltevex.Http.Facility;

namespace Peltevex.Game.Recover
{
	public class Control : MonoBehaviour, IBackKey
	{
		//enum
		public enum State
		{
			Wait,			//待機

			RecoverSelect,	//回復選択
			RecoverResult,	//回復結果

			CpBuySelect,	//CP購入選択
			CpBuy,			//CP購入

			Term,			//終了
		}

		/// <summary>
		/// The single live instance; Create hands it back instead of building a second one.
		/// </summary>
		private static Control instance;
		//イベント定義
		public Action onFinished;
		/// <summary>
		/// Raised when the offer gacha dialog is closed through its close path, not its back path.
		/// </summary>
		public Action onMove;
		/// <summary>
		/// Raised after every item-use response, whatever the outcome.
		/// </summary>
		public Action onRecoverFinished;

		//フィールド定義
		public bool isDungeonTimeOut = false;

		//変数定義
		private Mode mode;
		private View.Type type;
		private int recoverNum;
		private View view;
		private Purchase.View purchaseView;
		private Purchase.Age.Control ageCtrl;
		/// <summary>
		/// Decides where declining the CP purchase dialog leads.
		/// </summary>
		private Control.State initialState;

		private string scene;
		/// <summary>
		/// When false, a successful purchase skips all offer gacha handling.
		/// </summary>
		private bool offer;

		public bool IsCpOffer {
			get;
			set;
		}

		/// <summary>
		/// If an instance already exists, it is returned unchanged and the new arguments are
		/// ignored.
		/// </summary>
		public static Recover.Control Create(State state = State.RecoverSelect, View.Type type = View.Type.None, string scene = null, bool offer = true ) 
		{
			if (instance != null)
				return instance;

			instance = Peltevex.Sys.UI.Manager.Create<Recover.Control>("Prefabs/Recover/recover_ctrl", null, "recover", null, TALVORA.uGUI.Layer.Overlay);
			
			instance.Setup(state, type, scene, offer);
			return instance;
		}

		//インスタンス削除
		public static void Remove()
		{
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}

		/// <summary>
		/// Ends the flow from the selection view or the purchase view; with neither open it does
		/// nothing.
		/// </summary>
		public void OnBackKey()
		{
			if (view != null)
			{
				view.Close(-1);
				mode.set(State.Term);
				view = null;
			}
			else if (purchaseView != null)
			{
				mode.set(State.Term);
				purchaseView = null;
			}
		}

		//セットアップメソッド
		private void Setup(State state, View.Type type, string scene, bool offer)
		{
			//バックキー
			BackKey.Mount(this);

			this.type = type;
			initialState = state;
			this.scene = scene;
			this.offer = offer;
			mode = Mode.create<State>(this);
			// Only RecoverSelect, CpBuySelect and CpBuy are used as starting states; any other
			// value sets no state here.
			if (state == State.RecoverSelect)
			{
				mode.set(State.RecoverSelect);
			}
			else if (state == State.CpBuySelect)
			{
				mode.set(State.CpBuySelect);
			}
			else if (state == State.CpBuy)
			{
				mode.set(State.CpBuy);
			}
		}

		//回復選択メソッド
		private void RecoverSelect_Init()
		{
			view = View.Create(this.type);
			
			// Detaches every view callback, so further taps do nothing while a request is in
			// flight.
			Action _stopControl = () =>
			{
				view.onCancel = null;
				view.onAp = null;
				view.onCp = null;
				view.onItem = null;
			};

			view.onCancel = () =>
			{
				view = null;
				mode.set(State.Term);
			};
			view.onItem = () =>
			{
				_stopControl();

				// The item id follows the view type; a type not listed keeps 0.
				int item_id = 0;
				switch (this.type)
				{
					case View.Type.Ap:
						item_id = 1100;
						break;
					case View.Type.Pp:
						item_id = 1200;
						break;
					case View.Type.Dp:
						// For Dp with the dungeon timed out, the flow ends without sending a
						// request.
						if (this.isDungeonTimeOut)
						{
							view = null;
							mode.set(State.Term);
							return;
						}
						item_id = 1300;
						break;
				}
				Item.Connect.RequestItemUse(item_id,
					(ItemUseResponse _res, int _res_code) =>
				{
					// On success, one remaining recovery use is taken and param1 is added. For
					// example, param1 50 on Ap adds 50 AP and the result dialog shows 50. A
					// negative code ends the flow, and any other failure returns to RecoverSelect,
					// which builds a new view.
					if (_res != null)
					{
						switch (type)
						{
							case View.Type.Ap:
								Peltevex.Game.PlayerInfo.Model.SubApRecoverNum(1);
								Peltevex.Game.PlayerInfo.Model.AddAp(_res.param1);
								view.PopupStamina(ResourceType.AP, _res.param1);
								break;
							case View.Type.Pp:
								Peltevex.Game.PlayerInfo.Model.SubPpRecoverNum(1);
								Peltevex.Game.PlayerInfo.Model.AddPp(_res.param1);
								view.PopupStamina(ResourceType.PvP, _res.param1);
								break;
							case View.Type.Dp:
								Peltevex.Game.PlayerInfo.Model.SubDpRecoverNum(1);
								Peltevex.Game.PlayerInfo.Model.AddDp(_res.param1);
								view.PopupStamina(ResourceType.DP, _res.param1);
								break;
						}
						recoverNum = _res.param1;
						mode.set(State.RecoverResult);
					}
					else if (_res_code < 0)
					{
						mode.set(State.Term);
					}
					else
					{
						mode.set(State.RecoverSelect);

					}
					if (this.onRecoverFinished != null)
					{
						onRecoverFinished.Invoke();
					}
				});
			};

			view.onCp = () =>
			{
				_stopControl();

				// CP recovery is handled for Ap and Pp only.
				if (this.type == View.Type.Ap)
				{
					// If CP covers the cost the request is sent; otherwise the CP purchase offer
					// is shown. For example, with a cost of 10 and 9 CP the flow goes to
					// CpBuySelect.
					if (Peltevex.Game.PlayerInfo.Model.User.cp >= Peltevex.Common.Context.consts.recover_ap_cost)
					{
						User.Connect.RequestUserRecoverAp(
							(UserRecoverApResponse _res, int _res_code) =>
						{
							if (_res != null)
							{
								this.recoverNum = _res.val;
								// The response carries the new CP total, so it is set, not
								// subtracted.
								Peltevex.Game.PlayerInfo.Model.SetCp(_res.cp_num);
								Peltevex.Game.PlayerInfo.Model.AddAp(_res.val);
								view.PopupStamina(ResourceType.AP, _res.val);
								mode.set(State.RecoverResult);
							}
							else if (_res_code < 0)
							{
								mode.set(State.Term);
							}
							else
							{
								mode.set(State.RecoverSelect);
							}
						});
					}
					else
					{
						mode.set(State.CpBuySelect);
					}
				}
				else if (this.type == View.Type.Pp)
				{
					if (Peltevex.Game.PlayerInfo.Model.User.cp >= Peltevex.Common.Context.consts.recover_pp_cost)
					{
						User.Connect.RequestUserRecoverBp(
							(UserRecoverBpResponse _res, int _res_code) =>
						{
							if (_res != null)
							{
								this.recoverNum = _res.val;
								Peltevex.Game.PlayerInfo.Model.SetCp (_res.cp_num);
								Peltevex.Game.PlayerInfo.Model.AddPp(_res.val);
								view.PopupStamina(ResourceType.PvP, _res.val);
								mode.set(State.RecoverResult);
							}
							else if (_res_code < 0)
							{
								mode.set(State.Term);
							}
							else
							{
								mode.set(State.RecoverSelect);
							}
						});
					}
					else
					{
						mode.set(State.CpBuySelect);
					}
				}
			};

			// With callbacks wired, the flow idles until the user acts.
			mode.set(State.Wait);
		}

		//回復結果メソッド
		private void RecoverResult_Init()
		{
			string recover_msg = null;
			if (this.type == View.Type.Dp)
			{
				recover_msg = "game_fail_dp_recover_msg";
			}
			else
			{
				recover_msg = "game_fail_stamina_recover_msg";
			}

			// Closing the result dialog ends the flow.
			new Peltevex.Common.UI.Dialog.Control
				(null, TALVORA.Text.Manager.GetText(recover_msg, recoverNum), null, (_ => { mode.set(State.Term); }), Peltevex.Common.UI.Dialog.Size.S, Peltevex.Common.UI.Dialog.Button.Close);

			mode.set(State.Wait);
		}

		//CP購入選択メソッド
		private void CpBuySelect_Init()
		{
			new Peltevex.Common.UI.Dialog.Control
				(TALVORA.Text.Manager.GetText("game_fail_cp_title"),
				 TALVORA.Text.Manager.GetText("game_fail_cp_msg"),
				 null,
				 ( (_val)=>{ 
						// 1 means Ok, which goes to purchase. Cancel returns to selection when the
						// flow began there, and ends it when it began at CpBuySelect.
						if( _val == 1 )
						{
							mode.set(State.CpBuy); 
						}
						else if (this.initialState == State.RecoverSelect)
						{
							mode.set(State.RecoverSelect);
						}
						else if (this.initialState == State.CpBuySelect)
						{
							this.mode.set(State.Term);
						}
					}),
					Peltevex.Common.UI.Dialog.Size.S, Peltevex.Common.UI.Dialog.Button.Cancel, Peltevex.Common.UI.Dialog.Button.Ok);
		}

		//CP購入メソッド
		private void CpBuy_Init()
		{
			purchaseView = Purchase.View.Create(Peltevex.Common.InAppPurchase.Model.GetCpProductList());

			// Declared before assignment so each lambda can refer to the other.
			Action _startControl = null;
			Action _stopControl = null;
			_startControl = ( () =>
			{
				this.purchaseView.onClose = ( () =>
				{
					_stopControl();
					mode.set(State.Term);
				});
				
				this.purchaseView.onBuy = ( (item) =>
				{
					// Without a prior age entry, the age control runs first. Its finish only ends
					// the flow on error, so after a successful entry the user presses buy again.
					if (Peltevex.Common.Context.isAgeEntry)
					{
						// The finish handler is set before OnBuy and cleared inside itself, so it
						// only serves this purchase.
						Peltevex.Common.InAppPurchase.Control.onFinished = ( (_success, _res_code) =>
						{
							if (_success)
							{
								if (offer == true)
								{
									SCOfferGacha gacha      = Peltevex.Common.InAppPurchase.Control.ofr_gch;
									SCOfferGachaNext next   = Peltevex.Common.InAppPurchase.Control.ofr_gch_next;
									// The offer gacha is extended only when feature 43 is not
									// locked, an offer exists and the bought item grants free CP.
									if ( !Peltevex.Common.Context.IsLock(43) && gacha != null  && item.add_cp_free > 0)
									{
										// Once the next offer's start time is reached, its content
										// replaces the current one, end_ts is reset to start a
										// fresh period, and the next offer is used up.
										if ( next != null && TALVORA.Common.Time.Manager.clientTime >= next.ofr_start_tm) {
											gacha.ofr_name = next.ofr_name;
											gacha.img = next.img;
											gacha.end_ts = 0;
											gacha.add_tm = next.add_tm;
											gacha.disp_chara = next.disp_chara;
											gacha.words = next.words;
											Peltevex.Common.InAppPurchase.Control.ofr_gch_next = null;
										}

										// A running offer is extended. For example, end_ts 1000
										// with add_tm 3600 becomes 4600, and a reset offer ends at
										// clientTime plus add_tm.
										if (gacha.end_ts > 0) {
											gacha.end_ts = gacha.end_ts + gacha.add_tm;
										} else {
											gacha.end_ts = TALVORA.Common.Time.Manager.clientTime + gacha.add_tm;
										}

										if (gacha.words == null) {
											gacha.words = new SCWords();
										}
										Peltevex.Common.InAppPurchase.Control.ofr_gch = gacha;
										OfferGachaDialog dialog = OfferGachaDialog.Create(gacha.ofr_name, gacha.end_ts, gacha.img, gacha.disp_chara, gacha.words.msg, gacha.words.voice, this.scene);
										// Both dialog exits close the purchase view through
										// onClose, which ends the flow; only the close path sets
										// IsCpOffer and raises onMove.
										dialog.onBack = () =>
										{
											IsCpOffer = false;
											if (purchaseView != null && purchaseView.onClose != null)
											{
												purchaseView.onClose();
											}
										};
										dialog.onClose = () =>
										{
											IsCpOffer = true;
											if (purchaseView != null && purchaseView.onClose != null) {
												purchaseView.onClose();
											}
											if (this.onMove != null) {
												onMove();
											}
										};
									}
								}
								// Controls are reattached after success so the user can buy again.
								_startControl();
							}
							else if (_res_code < 0)
							{
								mode.set(State.Term);
							}
							else
							{
								_startControl();
							}
							Peltevex.Common.UI.Indicator.Stop();
							Peltevex.Common.InAppPurchase.Control.onFinished = null;
						});
						// The indicator shows and controls are detached until the purchase result
						// arrives.
						Peltevex.Common.UI.Indicator.Start(true);
						_stopControl();
						Peltevex.Common.InAppPurchase.Control.OnBuy(item.product_id);
					}
					else
					{
						ageCtrl = Purchase.Age.Control.Create();
						ageCtrl.onFinished = ( (error) => 
						{
							if(error)
							{
								mode.set(State.Term);
							}
						});
					}
				});

				this.purchaseView.onCommerce = ( ()=>
				{
					// The back key is released while the Commerce scene is open and taken back
					// when that scene is destroyed.
					BackKey.Unmount(this);
					Peltevex.Sys.Scene.Manager.Add("Commerce", null, (_add) =>
					{
						_add.onChangeState = (_state) => {
							if (_state == Base.State.Destroy) 
								BackKey.Mount(this);
						};
					});
				});
			});
			
			_stopControl = ( () =>
			{
				this.purchaseView.onClose = null;
				this.purchaseView.onBuy = null;
				this.purchaseView.onCommerce = null;
			});
			
			_startControl();
		}

		//終了メソッド
		private void Term_Init()
		{
			// onFinished is raised before the instance is destroyed.
			if (onFinished != null)
				onFinished();

			if (ageCtrl != null)
			{
				Purchase.Age.Control.Remove();
				ageCtrl = null;
			}

			Remove();

			TALVORA.uGUI.Manager.ClearGroup("recover");
		}

		private void Update()
		{
			mode.proc();
		}

		private void OnDestroy()
		{
			BackKey.Unmount(this);
		}
	}
}
