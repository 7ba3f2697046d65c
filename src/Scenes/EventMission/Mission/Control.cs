/*
 * Builds the event mission list screen and handles its input. Claiming a reward sends a request
 * with input stopped, then refreshes the view with the returned missions and shows the server's
 * message. A jump button follows the mission's transition. Scene calls OnInit, then OnStart, then
 * StartControl and StopControl.
 */
using UnityEngine;
using System.Collections.Generic;
using TALVORA;
using TALVORA.Text;
using TALVORA.Common;
using Peltevex.Common;

namespace Peltevex.Scenes.EventMission.Mission
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private View view_;
		private Common.UI.ButtonBack btnBack_;
		private Connect connect_ = new Connect();

		//UIや初期化
		public void OnInit()
		{
			Game.EventMission.BGView.NotRemoveOnce();
		}

		public void OnStart()
		{
			if (view_ == null)
			{
				//表示コンポーネント
				Game.EventMission.BGView.Create(Game.EventMission.Utility.GetEventResourceBGName(model_.evt_id));
				Game.MainMenu.Control.Open(Game.MainMenu.Scene.None);
				Game.Chat.Control.Create(Game.Chat.Scene.Normal);
				view_ = View.Create(model_);
				Common.UI.InfoView.Create(Manager.GetText("event_mission_msn_info"), "eventmission_mission");
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
			}
		}

		//入力の開始
		public void StartControl()
		{
			Game.MainMenu.Control.Start();
			Game.Chat.Control.EnableControl();
			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};

			view_.onReceive = (int id) =>
			{
				// Input is stopped so that no other button acts while the claim request runs.
				StopControl();
				connect_.RequestEventMissionMissionExec(model_.evt_id, id, (Http.EventMission.EventMissionMissionExecResponse _res, int res_code) =>
				{
					// A positive code only restores input. A null response or a negative code
					// removes the background and returns to the title.
					if( res_code > 0)
					{
						StartControl();
						return;
					}

					if (_res != null && res_code == 0)//受取完了 
					{
						StartControl();
						// Only missions is replaced on the stored response, and then Refresh
						// redraws from the model.
						model_.response.missions = _res.missions;
						new Common.UI.Dialog.Control("", _res.dialog_msg, null, null, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Close);
						view_.Refresh(model_);
					}
					else
					{
						Game.EventMission.BGView.Remove();
						Common.Static.ReturnTitle();
					}
				});
			};
			view_.onJump = (Http.Game.SCTransition trns) =>
			{
				if (trns == null)
				{
					return;
				}
				Game.Transition.Change(trns);
			};
		}

		public void StopControl()
		{
			Game.MainMenu.Control.Stop();
			Game.Chat.Control.DisableControl();
			btnBack_.onClick = null;
			view_.onReceive = null;
			view_.onJump = null;
		}

		public void OnEnd()
		{
		}
	}
}
