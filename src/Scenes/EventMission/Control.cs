/*
 * Drives the event mission top scene. Before it builds any UI, it plays pending drama scenes one
 * at a time and comes back to this scene after each one. It then creates the background, the menus
 * and the view, and routes the view's buttons to the Mission, Shop, Reward, DramaList and web view
 * scenes. Scene calls OnInit, then OnStart, then StartControl and StopControl around input.
 * OnStart reports through scene_.IsDrama whether it left for a drama, and the scene skips its
 * later steps in that case.
 */
using UnityEngine;
using System;
using TALVORA;
using TALVORA.Text;
using TALVORA.Common;
using Peltevex.Common;

namespace Peltevex.Scenes.EventMission
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private View view_;
		private Common.UI.ButtonBack btnBack_;

		//UIや初期化
		public void OnInit()
		{
			Game.EventMission.BGView.NotRemoveOnce();
		}

		public void OnStart()
		{
			bool isDrama = false;
			string[] dramas = model_.response.drama_scenes;
			// Example: with two drama scenes and index 0, it plays scene 0 and comes back with
			// index 1. It then plays scene 1 and comes back with 2. Since 2 is not below the
			// length, the menu is built. The saved response travels along each time, so the return
			// skips the request.
			if (dramas != null && dramas.Length > model_.play_drama_index)
			{
				const string NEXT_STATE = "EventMission";
				Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturnFade;
				Argument arg = new Argument(model_.evt_id);
				arg.SetDrama(model_.play_drama_index + 1, model_.response);
				attr.arg = arg;
				Sys.Scene.Attribute dramaAttr = Sys.Scene.Attribute.NoReturnFade;
				dramaAttr.arg = new Drama.Argument(dramas[model_.play_drama_index], NEXT_STATE, attr);

				scene_.OnNextScene("Drama", dramaAttr);
				isDrama = true;
			}
			scene_.IsDrama = isDrama;
			if (!isDrama)
			{
				_OnStart();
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

			view_.onClick = (Model.EventType type) =>
			{
				Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
				switch (type)
				{
					case Model.EventType.Mission:
						attr.arg = new Mission.Argument(model_.evt_id);
						Sys.Scene.Manager.Change("EventMission.Mission", attr);
						break;
					case Model.EventType.Shop:
						attr.arg = new Shop.Argument(model_.evt_id);
						Sys.Scene.Manager.Change("EventMission.Shop", attr);
						break;
					case Model.EventType.Reward:
						attr.arg = new Reward.Argument(model_.evt_id);
						Sys.Scene.Manager.Change("EventMission.Reward", attr);
						break;
				}
			};
			view_.onClickDrama = () =>
			{
				Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
				// No response is passed, so the drama list scene requests its own list.
				attr.arg = new DramaList.Argument(model_.evt_id, -1, null);
				Sys.Scene.Manager.Change("EventMission.DramaList", attr);
			};
			view_.onClickInfo = () =>
			{
				Http.Event.SCBD evt = Game.EventMission.Utility.GetEvent(model_.evt_id);
				if (evt == null)
				{
					return;
				}
				if (string.IsNullOrEmpty(evt.url))
				{
					return;
				}
				scene_.OnAddScene("EventMission.WebView", new WebView.Argument(evt.url));
			};
		}

		public void StopControl()
		{
			Game.MainMenu.Control.Stop();
			Game.Chat.Control.DisableControl();
			btnBack_.onClick = null;
			view_.onClick = null;
			view_.onClickInfo = null;
		}

		public void OnEnd()
		{
		}

		private void _OnStart()
		{
			// view_ guards against building the UI twice.
			if (view_ == null)
			{
				//表示コンポーネント
				Game.EventMission.BGView.Create(Game.EventMission.Utility.GetEventResourceBGName(model_.evt_id));
				Game.MainMenu.Control.Open(Game.MainMenu.Scene.None);
				Game.Chat.Control.Create(Game.Chat.Scene.Normal);
				view_ = View.Create(model_);
				Common.UI.InfoView.Create(Manager.GetText("event_mission_top_info"), "eventmission");
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
			}
		}
	}
}
