/*
 * Drives the present-box screen. OnStart opens the main menu and, on the first call only, builds
 * the list view from the model's normal and social lists, with a back button, an info view and a
 * resource bar. It also plays the model's in-game tutorial drama if one is pending. StartControl
 * wires the view's callbacks and StopControl clears them, so input is disconnected while a dialog
 * or request is open; each of those paths ends by calling StartControl again. Taps and bulk
 * selections lead to a confirm dialog, then scene_.ConnectRecieve, then OnConnectEnd's
 * PrizeDialog, whose close refreshes the lists.
 */
using UnityEngine;
using System;
using TALVORA.uGUI;
namespace Peltevex
{
	namespace Scenes
	{
		namespace Present
		{
			public class Control : MonoBehaviour
			{
				/// <summary>
				/// scene_ handles navigation and the network calls, model_ holds the present and
				/// log arrays, and view_ is the list UI that raises the callbacks wired in
				/// StartControl.
				/// </summary>
				Scene scene_;
				Model model_;
				View view_;
				Common.UI.ButtonBack btnBack_;
				public void OnInit ()
				{
				}
				bool isInitOnStart;
				public void OnStart(Connect connect)
				{
					Game.MainMenu.Control.Open (Game.MainMenu.Scene.Home, null);
					// The guard keeps a repeated OnStart from building a second set of UI objects,
					// while the tutorial check below still runs on every call.
					if (view_ == null) {
						Game.Menu.BG.Create ();
						view_ = View.Create (model_.Normal_presents, model_.Social_presents);
						Common.UI.InfoView.Create (TALVORA.Text.Manager.GetText ("present_msg"), "present");
						btnBack_ = Common.UI.ButtonBack.Create (view_.transform);
						res_view = Game.PlayerInfo.ResourceView.Create (Game.PlayerInfo.ResourceView.TrsType.Present, view_.transform, Layer.Overlay, true);
					}
					if (model_.igt != null) {
						IgtStart ();
					}
				}

				/// <summary>
				/// is_back is reset before the early return, so back navigation is allowed even
				/// when no view exists. The callbacks are assigned, not added, so calling this
				/// again replaces the previous handlers instead of stacking them.
				/// </summary>
				public void StartControl()
				{
					is_back = true;
					if (view_ == null || btnBack_ == null) {
						return;
					}
					if (!isInitOnStart) {
						isInitOnStart = true;
					}

					btnBack_.onClick = delegate {
						scene_.OnBackScene ();
					};
					view_.onClickPresent =
						delegate(Http.Present.SCPresent present,
						         bool is_social) {
						if (present == null) {
							return;
						}
						// 個別の処理
						switch (present.type) {
						// A type-11 present is looked up as a stamina item. If its recover_type is
						// 2 and IsLock(21) holds, only a close-only message is shown and no
						// confirm dialog opens. Any other type-11 present falls through to the
						// confirm dialog.
						case 11:
							Http.Item.SCBDStamina sta = Common.Context.FindStaminaItem (present.id);
							
							if (sta.recover_type == 2
								&& Common.Context.IsLock(21))
							{
								dialog_ = Common.UI.Dialog.View.Create (
									string.Empty,
									TALVORA.Text.Manager.GetText ("present_get_not_pvp"),
									delegate(int status) {
										GameObject.Destroy(dialog_.gameObject);
									},
									Common.UI.Dialog.Size.S,
									Layer.System,
									Common.UI.Dialog.Button.Close);
								return;
							}
							break;
						// Types 2 and 15 with item effect_type 19 parse item.param as a box id. A
						// box with is_select_ui opens MagatamaBox; any other box goes straight to
						// MagatamaBox.Confirm with -1, -1. If param is not an int, nothing
						// happens. If the box is not found, the break falls through to the normal
						// confirm.
						case 2:
						case 15:
							Http.Item.SCBD item = Common.Context.FindItem(present.id);
							if (item != null && item.effect_type == 19)
							{
								int box_id = 0;
								if (int.TryParse(item.param, out box_id))
								{
									Http.Item.SCBDBox scbd_box = Common.Context.FindBox(box_id);
									if (scbd_box == null)
									{
										break;
									}
									if (scbd_box.is_select_ui)
									{
										scene_.OnAddScene("MagatamaBox", new MagatamaBox.Argument(present.id, scbd_box, present.present_id));
									}
									else
									{
										scene_.OnAddScene("MagatamaBox.Confirm", new MagatamaBox.Confirm.Argument(present.id, present.present_id, -1, -1, scbd_box));
									}
								}
								return;
							}
							break;
						}

						// Every case not handled above goes through the same confirm path as bulk
						// receipt, as a one-element array.
						CreateConfirmDialog(new Http.Present.SCPresent[]{present}, is_social);
					};
					// タッチしてるときにステータスを開く
					view_.onLongPressPresent = delegate(Http.Present.SCPresent present) {
						if (present == null)
						{
							return;
						}

						switch (present.type)
						{
						case 1:
							AddSceneDevil(present.dvl);
							break;

						case 2:
						case 3:
						case 6:
						case 7:
						case 8:
						case 12:
						case 14:
						case 15:
							Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(present));
							break;

						default:
							break;
						}
					};
					view_.onClickAllGet = delegate(bool is_social, Http.Present.SCPresent[] presents){
						CreateConfirmDialog(presents, is_social);
					};
					view_.onClickSelectGet = delegate(Http.Present.SCPresent[] value, bool is_social) {
						CreateConfirmDialog(value, is_social);
					};
					// Handlers are stopped first so nothing fires mid-switch. The normal tab
					// updates immediately, while the social and log tabs wait for the scene's
					// connection callback before updating the view and re-enabling input.
					view_.onChangeTab = delegate(Action<int> connect_end, int value) {
						StopControl();
						switch (value)
						{
						case (int)View.Tab.normal:
							// スクロールビュー表示更新
							SetRes(false);
							connect_end(value);
							StartControl();
							break;
						case (int)View.Tab.social:
							// ソシャゲフレンド接続
							// スクロールビュー表示更新
							scene_.ConnectSocialList(
							delegate {
								view_.Social_presents = model_.Social_presents;
								connect_end(value);
								if (model_.igt != null)
								{
									IgtStart ();
								}
									SetRes(false);
								StartControl();
							});
							break;
						case (int)View.Tab.log:
							scene_.ConnectLog(delegate{
								view_.Log_ = model_.Log;
								connect_end(value);
								StartControl();
							});
							// The log tab removes the resource bar right after the request is
							// made, without waiting for the callback.
							SetRes(true);
							break;
						}
					};
				}

				/// <summary>
				/// Both btnBack_ and view_ must already exist. Clearing prize_dialog.onClose stops
				/// a later close from re-enabling input.
				/// </summary>
				public void StopControl()
				{
					btnBack_.onClick = null;
					view_.onClickPresent = null;
					view_.onClickAllGet = null;
					view_.onClickSelectGet = null;
					view_.onLongPressPresent = null;
					view_.onChangeTab = null;
					if (dialog_ != null) GameObject.Destroy(dialog_.gameObject);
					if (prize_dialog != null) prize_dialog.onClose = null;
				}

				public void OnEnd()
				{
				}
				
				bool is_back = true;
				/// <summary>
				/// Returns false when the back press was used to close a dialog. Otherwise it
				/// returns is_back, which is false between sending a receive request and the next
				/// StartControl.
				/// </summary>
				public bool OnBack ()
				{
					if(prize_dialog != null)
					{
						prize_dialog.onClose();
						GameObject.Destroy(prize_dialog.gameObject);
						prize_dialog = null;
						return false;
					}
                    else if (dialog_ != null)
                    {
                        GameObject.Destroy(dialog_.gameObject);
                        dialog_ = null;
                        StartControl();
                        return false;
                    }
                    return is_back;
                }

				Common.UI.Dialog.View dialog_;
				/// <summary>
				/// Input is stopped so the list can't be tapped again while the dialog is open.
				/// Button 0 only closes; button 1 also runs the receive logic. The dialog's own
				/// callback calls StartControl for any button.
				/// </summary>
				void CreateConfirmDialog(Http.Present.SCPresent[] presents, bool is_social)
				{
					StopControl();
						
					Common.UI.Dialog.Button[] buttons = new Common.UI.Dialog.Button[2];
					buttons[0] = Common.UI.Dialog.Button.Close;
					buttons[1] = new Common.UI.Dialog.Button();
					buttons[1].size = Common.UI.ButtonCommon.Size.Medium;
					buttons[1].color = Common.UI.ButtonCommon.Color.Yellow;
					buttons[1].text = TALVORA.Text.Manager.GetText ("common_ok");
					buttons[1].isClose = true;
					buttons[1].onClick = delegate {
						GameObject.Destroy(dialog_.gameObject);
						dialog_ = null;

						bool flagCapacityUp = false;
						// The capacity check runs only for a single present. Arrays of two or more
						// are always sent.
						if(presents.Length < 2)
						{
							flagCapacityUp = IsValidCapacityUp(presents);
						}
						if(!flagCapacityUp)
						{
							// The failure flags are recomputed for each batch and later passed to
							// PrizeDialog. Any type-11 stamina item with recover_type 2 under
							// IsLock(21) sets is_faild_pp; one with recover_type 3 under
							// IsLock(17) sets is_faild_dp.
							is_faild_pp = false;
							is_faild_dp = false;
							for(int i=0; i<presents.Length; i++)
							{
								if(presents[i].type == 11)
								{
									Http.Item.SCBDStamina sta = Common.Context.FindStaminaItem(presents[i].id);
									if(sta.recover_type == 2 && Common.Context.IsLock(21))
									{
										is_faild_pp = true;
									}
									if(sta.recover_type == 3 && Common.Context.IsLock(17))
									{
										is_faild_dp = true;
									}
								}
							}
							is_back = false;
							// 通信
							scene_.ConnectRecieve(presents, is_social, OnConnectEnd);
						}
					};
					dialog_ = Common.UI.Dialog.View.Create (
						null,
						TALVORA.Text.Manager.GetText ("present_confirm_message"),
						delegate(int button) {
							StartControl ();
						},
						Common.UI.Dialog.Size.S,
						Layer.System,
						buttons);
				}

				// タマ箱のキャパがあるかどうか調べる -> ないならタマ箱キャパオーバーダイアログ表示
				bool IsValidCapacityUp(Http.Present.SCPresent[] presents)
				{
					// Returns true only when receiving must be blocked. If no type-1 present
					// exists, or the response is Safety, NotExec or IsMax, it returns false and
					// the request proceeds. Example: one type-1 present with any other response
					// shows the capacity dialog, rewires input and sends nothing.
					int num_devil = 0;
					foreach(Http.Present.SCPresent present in presents)
					{
						if(present.type == 1)
						{
							num_devil++;
						}
					}
					if(num_devil == 0)
					{
						return false;
					}
					
					// 空きチェック
					Peltevex.Game.DevilCapup.Control.IsCapacityUpResponse response =
						Peltevex.Game.DevilCapup.Control.IsCapacityUp(num_devil);
					if(response == Peltevex.Game.DevilCapup.Control.IsCapacityUpResponse.Safety)
					{
						// 空きがある
						return false;
					}
					else if(response == Peltevex.Game.DevilCapup.Control.IsCapacityUpResponse.NotExec || response == Peltevex.Game.DevilCapup.Control.IsCapacityUpResponse.IsMax)
					{
						return false;
					}
					// 空きがないので、ダイアログ表示
					Game.DevilCapup.Control.Create (false);
					StartControl ();
					return true;
				}

				PrizeDialog prize_dialog;
				bool is_social;
				bool is_faild_pp = false;
                bool is_faild_dp = false;
				/// <summary>
				/// is_social is stored so onCloseDialog knows which list to refresh. A null prize
				/// array counts as empty. Example: two type-1 prizes and one type-13 prize with
				/// DevilNum 50 set the owned count to 53.
				/// </summary>
				void OnConnectEnd(Http.Prize.SCPrize[] presents, bool is_social, bool is_receive_failed) {
					this.is_social = is_social;
					prize_dialog = PrizeDialog.Create (presents, is_social, is_receive_failed, is_faild_pp, is_faild_dp);
					prize_dialog.onClose = onCloseDialog;

					// 獲得したデビルの数を取得
					int num_devil = 0;
                    foreach (Http.Prize.SCPrize pri in presents ?? new Http.Prize.SCPrize[0])
                    {
                        if (pri.type == 1 || pri.type == 13)
                        {
                            num_devil++;
                        }
                    }
					if(num_devil != 0)
					{
						Game.DevilList.Model.SetOwnDevilNum(Game.DevilList.Model.DevilNum + num_devil);
					}
				}
				
				/// <summary>
				/// Refreshes the items of the list that was received from, then updates both lists
				/// and rewires input. If view_ is null, nothing is refreshed and input stays off.
				/// </summary>
				void onCloseDialog ()
				{
                    if (view_ != null)
                    {
                        if (is_social)
                        {
                            view_.RefreshItems(model_.Social_presents);
                        }
                        else
                        {
                            view_.RefreshItems(model_.Normal_presents);
                        }
                        view_.UpdateList(model_.Normal_presents,
                            model_.Social_presents);
                        StartControl();
                    }
                }

				void AddSceneDevil(Http.Devil.SCDevil devil)
				{
					Sys.Scene.Manager.Add(
						"DevilSimple",
						new DevilSimple.Argument(
							devil,
							false,
							false,
							0,
							false,
							false,
							false,
							true));
				}

				/// <summary>
				/// IgtEnd reports the drama's id and whether it was skipped, then clears model_.igt
				/// so a later OnStart or social-tab switch does not replay it.
				/// </summary>
				void IgtStart()
				{
					Game.Drama.ViewOnDrama.Create (model_.igt, "001", IgtEnd, null, null, false);
				}

				void IgtEnd(bool is_skip)
				{
					Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
					model_.igt = null;
				}

				Game.PlayerInfo.ResourceView res_view;
				/// <summary>
				/// Calling this repeatedly has no extra effect: true destroys the bar if present,
				/// and false creates it under view_ only if it is missing.
				/// </summary>
				void SetRes(bool is_log)
				{
					if (is_log) {
						if (res_view != null)
						{
							GameObject.Destroy(res_view.gameObject);
							res_view = null;
						}
					} else {
						if (res_view == null)
						{
							res_view = Game.PlayerInfo.ResourceView.Create (Game.PlayerInfo.ResourceView.TrsType.Present, view_.transform, Layer.Overlay, true);
						}
					}
				}
			}
		}
	}
}
