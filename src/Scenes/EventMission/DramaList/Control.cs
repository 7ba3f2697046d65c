/*
 * Builds the drama list screen from the model's stored drama_list. When an entry is chosen, it
 * plays that drama and then returns to the drama list scene. The return argument carries the event
 * id, the entry's position and the same response, so the list scene reuses the response rather
 * than requesting it again. Scene calls OnInit, then OnStart, then StartControl and StopControl
 * around input.
 */
using UnityEngine;
using System;
using TALVORA;
using TALVORA.Text;
using TALVORA.Common;
using Peltevex.Common;

namespace Peltevex.Scenes.EventMission.DramaList
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private Game.DramaReadBack.View view_;
		private Common.UI.ButtonBack btnBack_;

		//UIや初期化
		public void OnInit()
		{
			Game.EventMission.BGView.NotRemoveOnce();
		}

		public void OnStart()
		{
			// view_ guards against building the screen twice. The scene's connect step must
			// already have set the response.
			if (view_ == null)
			{
				//表示コンポーネント
				Game.EventMission.BGView.Create(Game.EventMission.Utility.GetEventResourceBGName(model_.evt_id));
				Game.MainMenu.Control.Open(Game.MainMenu.Scene.None);
				Game.Chat.Control.Create(Game.Chat.Scene.Normal);
				Game.DramaReadBack.View.ViewParam vParam = new Game.DramaReadBack.View.ViewParam();
				vParam.img = Game.EventMission.Utility.GetEventResourceDramaName(model_.evt_id);
				vParam.title = Manager.GetText("event_mission_drama_title");
				vParam.itemTextCategory = Manager.GetText("event_mission_drama_category");
				view_ = Game.DramaReadBack.View.Create(model_.response.drama_list, -1, vParam, "eventmission_dramalist");
				Common.UI.InfoView.Create(Manager.GetText("event_mission_drama_info"), "eventmission_dramalist");
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
			}
		}

		public void StartControl()
		{
			Game.MainMenu.Control.Start();
			Game.Chat.Control.EnableControl();
			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};

			if (view_ != null)
			{
				view_.onDrama = (Http.Drama.SCDramaReadBack drama, int _lineIndex) =>
				{
					if (drama == null)
					{
						return;
					}
					// Position of the chosen entry, matched by drm, or -1 when no entry matches.
					int playIndex = Array.FindIndex(model_.response.drama_list, T => T.drm == drama.drm);
					//配信できるドラマシナリオがある
					const string NEXT_STATE = "EventMission.DramaList";
					Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturnFade;
					attr.arg = new EventMission.DramaList.Argument(model_.evt_id, playIndex, model_.response);
					Sys.Scene.Attribute dramaAttr = Sys.Scene.Attribute.NoReturnFade;
					dramaAttr.arg = new Drama.Argument(drama.drm, NEXT_STATE, attr);

					// Drama receives the drm and, when done, returns to NEXT_STATE with attr.
					scene_.OnNextScene("Drama", dramaAttr);
				};
			}
		}

		public void StopControl()
		{
			Game.MainMenu.Control.Stop();
			Game.Chat.Control.DisableControl();
			btnBack_.onClick = null;
		}

		public void OnEnd()
		{
		}
	}
}
