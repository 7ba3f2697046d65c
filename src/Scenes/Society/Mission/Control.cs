/*
 * Runs the mission list scene. Argument carries the tutorial flag, the in-game tutorial and the
 * first tab. Connect fetches the list, claims a reward and fetches a drama. Claiming calls
 * StopControl, then the scene's receive request, which returns two arrays of opened summoner ids,
 * then shows a prize dialog. Closing it plays an optional drama, then CheckSmnDialog shows one
 * dialog per known summoner. OnEndReceive then swaps in the new list and calls StartControl again,
 * with is_receive_restart_ set so tutorial and in-game tutorial starts are skipped.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Game.Facility;
using Peltevex.Game.Order;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Common.UI;
using Peltevex.Http.Prize;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.Society.Mission
{
	public class Argument
	{
		public bool is_tutorial;
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;
		public int first_tab;
		
		public Argument(bool is_tutorial = false, Peltevex.Http.Tutorial.SCInGameTutorial igt = null , int first_tab = 0)
		{
			this.is_tutorial = is_tutorial;
			this.igt = igt;
			this.first_tab = first_tab;
		}
	}

	public class Connect
	{
		public bool error;

		public Connect()
		{

		}

		public void RequestMission(Action<Http.Society.MissionResponse> callback)
		{
			Peltevex.Game.Connect.Request(Http.Society.MissionRequest.Create(), (_res, _res_code, _error_msg) =>
			{
				Http.Society.MissionResponse res = _res as Http.Society.MissionResponse;
				error = false;
				if (_res_code != 0)
					error = true;
				if (callback != null)
					callback(res);
			});
		}

		public void RequestMissionReceive(int id, Action<Http.Society.MissionReceiveResponse> callback)
		{
			Peltevex.Game.Connect.Request(Http.Society.MissionReceiveRequest.Create(id), (_res, _res_code, _error_msg) =>
			{
				Http.Society.MissionReceiveResponse res = _res as Http.Society.MissionReceiveResponse;
				error = false;
				if (_res_code != 0)
					error = true;
				if (callback != null)
					callback(res);
			});
		}
		public void RequestDrama(string path, Action<TALVORA.Http.Response, int, string> finished)//会話情報を取得
		{
			int language_svr_cd = Peltevex.Common.Static.LanguageServerCode;
			Peltevex.Game.Connect.Request(Peltevex.Http.Drama.DramaRequest.Create(language_svr_cd, path), finished);
		}


	}
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private Result result_;
		private Peltevex.Common.UI.ButtonBack btnBack_;
		private View view_;
		private Game.Prize.Dialog prize_dialog_;

		/// <summary>
		/// The two arrays come from the receive callback; each index advances as its dialogs close
		/// or its entries are skipped.
		/// </summary>
		int[] opn_smn_mission;// OPENサモナー取得用
		int idx_smn_mission;
		int[] opn_smn_quest;// OPENサモナー取得用
		int idx_smn_quest;
		/// <summary>
		/// Set by OnEndReceive and consumed by the next StartControl.
		/// </summary>
		bool is_receive_restart_;

		public Control()
		{

		}

		public void OnInit()
		{

		}

		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();
			if(view_ == null)
			{
				Game.Society.BG.Create(true);

				view_ = View.Create(model_.Response.mission_list,model_.first_tab);
				
				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("mission_msg"), "society_mission");

				btnBack_ = Common.UI.ButtonBack.Create(view_.back_root);

				// The voice plays only outside tutorials. The loop stops at the first type 0
				// mission not yet received. For example, a list with a received type 0 mission and
				// an open type 1 mission finds no match, so the mission voice plays instead of the
				// order voice.
				if (!model_.is_tutorial && model_.igt == null)
				{
					bool is_order = false;
					for(int i = 0; i < model_.Response.mission_list.Length; i++)
					{
						//自陣が終わっていないか確認
						if (model_.Response.mission_list[i].type == 0 && !model_.Response.mission_list[i].is_received)
						{
							Sys.Sound.Voice.Player.Play(Serif.CueSheetName, Serif.GetSocietyOrderVoice());
							is_order = true;
							break;
						}
					}
					//自陣が全クリア
					if (!is_order)
					{
						Sys.Sound.Voice.Player.Play(Serif.CueSheetName, Serif.GetSocietyMissionVoice());
					}
				}
			}
		}

		public void StartControl()
		{
			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};

			// StopControl runs first so the back button and further claims do nothing while the
			// request and dialog are up.
			view_.onClear = (id, prizes) =>
			{
				StopControl();
				Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SCT_GET_MSN_RWD);
				// Both indexes restart at 0 for every claim.
				scene_.ConnectRecieve(id, (opn_smn_mission, opn_smn_quest) => {
					this.opn_smn_mission = opn_smn_mission;
					this.idx_smn_mission = 0;
					this.opn_smn_quest = opn_smn_quest;
					this.idx_smn_quest = 0;

					prize_dialog_ = Game.Prize.Dialog.Create(prizes, "society_mission", TALVORA.Text.Manager.GetText("mission_receive"));
					prize_dialog_.onClose = () =>
					{
						onCloseDialog();
					};
				});
			};

			view_.onMove = (trns) =>
			{
				Game.Transition.Change(trns);
			};
			view_.onChangeTab = (Tab) =>
			{
				IgtMissionAwaken();
			};

			// After a receive restart, the tutorial and in-game tutorial paths return with the
			// handlers above rewired, while the normal path still reaches IgtMissionAwaken.
			if (is_receive_restart_)
			{
				is_receive_restart_ = false;
				if (model_.is_tutorial || model_.igt != null)
					return;
			}

			if (model_.is_tutorial)
			{
				// The next-tutorial result flag is set before drama "016"; when the drama ends,
				// the scene goes back.
				result_.is_tutorial_next = true;
				view_.SetTutorialTag();
				Peltevex.Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "016", (is_skip) =>
				{
					scene_.OnBackScene();
				});
			}
			else if (model_.igt != null)
				IgtStart(model_.igt);
			else
				IgtMissionAwaken();
		}

		public void StopControl()
		{
			// Only the back button and onClear are detached; onMove and onChangeTab remain active.
			btnBack_.onClick = null;
			view_.onClear = null;
		}

		public void OnEnd()
		{

		}

		/// <summary>
		/// With a prize dialog open, back closes it, destroys it and returns false. Otherwise any
		/// mission still flagged is_clear marks the result, and true is returned.
		/// </summary>
		public bool OnBack()
		{
			if (prize_dialog_ != null)
			{
				// onCloseDialog runs before Destroy because it clears the dialog's onClose and
				// continues the receive sequence.
				onCloseDialog();
				GameObject.Destroy(prize_dialog_.gameObject);
				prize_dialog_ = null;
				return false;
			}
			for (int i = 0; i < model_.Response.mission_list.Length; i++)
			{
				//報酬GET確認
				if (model_.Response.mission_list[i].is_clear)
				{
					result_.is_clear_mission = true;
					break;
				}
			}

			return true;
		}

		public void onCloseDialog()
		{
			prize_dialog_.onClose = null;
			// A drama path in the receive response plays before the summoner dialogs; either way,
			// CheckSmnDialog follows.
			if (!string.IsNullOrEmpty(model_.ReceiveResponse.drama_path))
			{
				// ミッション報酬獲得時のドラマがあった
				Peltevex.Game.Drama.ViewOnDrama.Create(model_.ReceiveResponse.drama_path, (value) =>
				{
					CheckSmnDialog();
				});
			}
			else
			{
				CheckSmnDialog();
			}
		}



		public void IgtStart(Http.Tutorial.SCInGameTutorial igt)
		{
			// The in-game tutorial drama is deferred until any popped orders have finished their
			// sequence.
			System.Action _igtStart = () =>
			{
				if (igt != null)
				{
					view_.SetIgtTag(igt.id);
					Peltevex.Game.Drama.ViewOnDrama.Create(igt, "001", this.IgtEnd, this.IgtTap);
				}
			};

			var orders = Game.Order.Model.Pop();
			if (orders != null)
			{
				Game.Order.Control order_ctr = Game.Order.Control.Create(orders);
				order_ctr.onFinished = () => _igtStart();
			}
			else
				_igtStart();
		}

		public void IgtEnd(bool is_skip)
		{
			view_.ResetIgtTag(model_.igt.id);
			Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
		}

		public void IgtTap(string tag)
		{
			// Only id 108 reacts to a tap, by switching tab; the tag value is ignored.
			if (model_.igt.id == 108)
				view_.IgtChangeTab();
		}

		/// <summary>
		/// section:召喚師OPEN演出
		/// </summary>
		private void CheckSmnDialog()
		{
			// Mission ids are walked before quest ids. Each step either shows a dialog whose
			// callbacks advance the index and recurse, or advances at once when the summoner is
			// unknown. For example, mission [a] and quest [b, c] with b unknown gives dialog a,
			// skips b, gives dialog c, then OnEndReceive.
			if(opn_smn_mission!=null &&
				idx_smn_mission < opn_smn_mission.Length)
			{
				var smn_bd = Common.Context.FindSummoner(opn_smn_mission[idx_smn_mission]);
				if (smn_bd != null)
				{
					new Common.UI.Dialog.Control(string.Empty, TALVORA.Text.Manager.GetText("summoner_opn_mission", smn_bd.hn),
						()=> {
							idx_smn_mission++;
							CheckSmnDialog();
						},
						(d)=> {
							idx_smn_mission++;
							CheckSmnDialog();
						},
						Common.UI.Dialog.Size.Auto,
						Common.UI.Dialog.Button.Close);
				}
				else
				{
					idx_smn_mission++;
					CheckSmnDialog();
				}
			}
			else if (opn_smn_quest != null &&
				idx_smn_quest < opn_smn_quest.Length)
			{
				var smn_bd = Common.Context.FindSummoner(opn_smn_quest[idx_smn_quest]);
				if (smn_bd != null)
				{
					new Common.UI.Dialog.Control(string.Empty, TALVORA.Text.Manager.GetText("summoner_opn_quest", smn_bd.hn),
						() =>
						{
							idx_smn_quest++;
							CheckSmnDialog();
						},
						(d) =>
						{
							idx_smn_quest++;
							CheckSmnDialog();
						},
						Common.UI.Dialog.Size.Auto,
						Common.UI.Dialog.Button.Close);
				}
				else
				{
					idx_smn_quest++;
					CheckSmnDialog();
				}
			}
			else
			{
				this.OnEndReceive();
			}
		}

		private void OnEndReceive()
		{
			//リスト差し替え
			view_.UpdateItemList(model_.ReceiveResponse.mission_list);

			// The list is already replaced with the receive response's missions before control
			// restarts.
			is_receive_restart_ = true;
			StartControl();
		}

		private void IgtMissionAwaken()
		{
			// Acts only on the summoner tab while id 122 is in the local list. Control is stopped
			// during the server check. On success, the drama plays, then the id is removed locally
			// and reported as ended, so it does not repeat. Either way, the scene restarts
			// control.
			if (view_.GetCurrentTab() == View.Tab.summoner)
			{
				int tutorialId = 122;
				if (Common.Context.IsInGameTutorialList(tutorialId))
				{
					StopControl();
					Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialCheck(tutorialId, (res, res_code) => {
						if (res_code == 0)
						{
							Peltevex.Game.Drama.ViewOnDrama.Create(res.igt, "001", (is_skip) => {
								Common.Context.RemoveInGameTutorialList(tutorialId);
								Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(tutorialId, is_skip);
								scene_.OnStartControl();
							});
						}
						else
							scene_.OnStartControl();
					});
				}
			}
		}
	}
}
