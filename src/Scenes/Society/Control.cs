/*
 * Runs the Society hub screen. Argument carries the tutorial flag and in-game tutorial into the
 * scene. Connect wraps the server requests. Control builds the background and view once in
 * OnStart. When the view's entry animation ends, OnEndAnim opens the main menu and chat, picks a
 * drama from the tutorial state and wires the view's buttons to scene changes. Drama callbacks
 * form chains: drama "014" leads to WaitOrder, then the order sequence, then TutorialNext with
 * drama "015", then TutorialMoveMission. StartControl and StopControl attach and detach the back
 * button and chat control.
 */
using UnityEngine;
using System;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Scene;
using Peltevex.Game.Order;

namespace Peltevex.Scenes.Society
{
	public class Argument
	{
		public bool is_tutorial;
		public SCInGameTutorial igt;
		
		public Argument(bool is_tutorial = false, SCInGameTutorial igt = null)
		{
			this.is_tutorial = is_tutorial;
			this.igt = igt;
		}
	}

	/// <summary>
	/// The error field reflects only the most recently completed request; each response callback
	/// first resets it to false and then sets it when the result code is nonzero.
	/// </summary>
	public class Connect
	{
		public bool error;

		public Connect()
		{

		}

		public void RequestTutorialSociety(Action<Peltevex.Http.Tutorial.TutorialSocietyResponse> callback)
		{
			Peltevex.Game.Connect.Request(Peltevex.Http.Tutorial.TutorialSocietyRequest.Create(), (_res, _res_code, _error_msg) =>
			{
				// The as cast yields null when the response has another type, and the callback is
				// still invoked, so callers should check both the argument and error.
				Peltevex.Http.Tutorial.TutorialSocietyResponse res = _res as Peltevex.Http.Tutorial.TutorialSocietyResponse;
				error = false;
				if (_res_code != 0)
					error = true;
				if (callback != null)
					callback(res);
			});
		}

		public void RequestSociety(Action<Peltevex.Http.Society.SocietyResponse> callback)
		{
			Peltevex.Game.Connect.Request(Peltevex.Http.Society.SocietyRequest.Create(), (_res, _res_code, _error_msg) =>
			{
				Peltevex.Http.Society.SocietyResponse res = _res as Peltevex.Http.Society.SocietyResponse;
				error = false;
				if (_res_code != 0)
					error = true;
				if (callback != null)
					callback(res);
			});
		}

		/// <summary>
		/// The finished callback is passed straight to the request, so unlike the other requests
		/// this one never updates error.
		/// </summary>
		public void RequestDrama(string path, Action<TALVORA.Http.Response, int, string> finished)
		{
			int language_svr_cd = Peltevex.Common.Static.LanguageServerCode;
			Peltevex.Game.Connect.Request(Peltevex.Http.Drama.DramaRequest.Create(language_svr_cd, path), finished);
		}
	}

	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private View view_;
		private Common.UI.ButtonBack btnBack_;
		private Game.MainMenu.Control menu_ctr;

		public Control()
		{

		}

		public void OnInit()
		{

		}

		public void OnStart()
		{
			// The guard stops a repeated OnStart from creating a second background, view and back
			// button.
			if(view_ == null)
			{
				Game.Society.BG bg = Game.Society.BG.Create();
				// The tutorial flag is true in either tutorial stage. The background is only
				// activated when the view invokes the supplied callback.
				view_ = View.Create(model_.Is_tutorial || model_.Is_tutorial_next, model_.Society_res, model_.Tutorial_society_res , model_.is_back, model_.Igt, () => {
					bg.SetActive();
				});
				view_.onAnimEnd = () =>
				{
					Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("society_msg"), "society");
					this.OnEndAnim();
				};

				// The back button is parented under the view, and StartControl relies on it
				// existing, so OnStart must run first.
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
			}
		}

		public void StartControl()
		{
			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};

			Game.Chat.Control.EnableControl();
		}

		public void WaitOrder(bool is_skip)
		{
			// The pending orders are popped here. When the order sequence finishes, TutorialNext
			// plays drama "015", whose end calls TutorialMoveMission.
			Http.Mission.SCOrder[] Orders = Game.Order.Model.Pop();
			Game.Order.Control order_ctr = Game.Order.Control.Create(Orders);
			order_ctr.onFinished = () => TutorialNext();
		}

		public void TutorialNext()
		{
			Peltevex.Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "015", this.TutorialMoveMission);
		}

		public void TutorialMoveFacility(bool is_skip)
		{
			// NoReturn is used for the tutorial hand-off to Facility, while every other move here
			// uses Backable.
			Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
			attr.arg = new Peltevex.Scenes.Facility.Argument(false, true, true);
			Sys.Scene.Manager.Change("Facility", attr);
		}

		public void IgtSummonerAwakenEnd()
		{
			view_.EndTutorialMission();

			// Passes the current in-game tutorial on to the mission scene with first tab 0 and no
			// tutorial flag.
			Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
			attr.arg = new Peltevex.Scenes.Society.Mission.Argument(false, model_.Igt, 0);

			scene_.OnNextScene("Society.Mission", attr);
		}

		public void TutorialMoveMission(bool is_skip)
		{
			view_.EndTutorialMission();
			Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
			// Opens the mission list with only is_tutorial set; the mission control then plays
			// tutorial drama "016".
			attr.arg = new Peltevex.Scenes.Society.Mission.Argument(true);
			scene_.OnNextScene("Society.Mission", attr);
		}

		public void IgtMoveRankup(bool is_skip)
		{
			view_.EndIgtRankup();
			Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
			attr.arg = new Peltevex.Scenes.Society.Rankup.Argument(model_.Igt);
			scene_.OnNextScene("Society.Rankup", attr);
		}

		public void IgtMoveExchange(bool is_skip)
		{
			view_.EndIgtExchange();
			Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
			attr.arg = new Peltevex.Scenes.Exchange.Argument(Peltevex.Scenes.Exchange.Scene.SceneType.Society, model_.Igt);
			scene_.OnNextScene("Exchange", attr);
		}

		public void StopControl()
		{
			// The null checks let StopControl run even if OnStart never created the view or the
			// button.
			if (btnBack_ != null)
				btnBack_.onClick = null;

			if (view_ != null)
				view_.End();

			Game.Chat.Control.DisableControl();
		}

		public void OnEnd()
		{

		}

		private void OnEndAnim()
		{
			// The menu controller is kept so the next-tutorial branch can tag the menu's Open
			// button as the tutorial target.
			menu_ctr = Game.MainMenu.Control.Open(Game.MainMenu.Scene.Facility);

			Game.Chat.Control.Create(Game.Chat.Scene.Normal);


			// Is_tutorial is tested before Is_tutorial_next, so when both are set only drama "014"
			// plays.
			if (model_.Is_tutorial)
			{
				Peltevex.Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "014", this.WaitOrder);
			}
			else if(model_.Is_tutorial_next)
			{
				menu_ctr.SetButtonTag(Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0");
				Peltevex.Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "017", this.TutorialMoveFacility);
			}
			else if (model_.Igt != null)
			{
				Peltevex.Game.Drama.ViewOnDrama drama = null;
				// Only id 315 chooses a drama; for any other id, drama stays null and the in-game
				// tutorial is ended locally at once. For example, with is_return_rankup set, the
				// exchange highlight is shown and drama "005" leads to IgtMoveExchange.
				switch (model_.Igt.id)
				{
					case 315:
						// is_return_rankup wins over is_return_exchange. If neither is set, the
						// rankup step starts with drama "002".
						if (model_.is_return_rankup)
						{
							view_.SetIgtExchange();
							drama = Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt, "005", this.IgtMoveExchange);
						}
						else if (model_.is_return_exchange)
						{
							drama = Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt, "007", this.IgtEnd);
						}
						else
						{
							view_.SetIgtRankup();
							drama = Peltevex.Game.Drama.ViewOnDrama.Create(model_.Igt, "002", this.IgtMoveRankup);
						}
						break;
				}
				if (drama == null)
				{
					model_.IgtEnd();
					view_.IgtEnd();
				}
			}
			else
				view_.TalkText();

			// These handlers are assigned after the branch above, whichever path ran, and they
			// open scenes without arguments, unlike the tutorial moves.
			view_.onMission = () =>
			{
				Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
				attr.arg = new Peltevex.Scenes.Society.Mission.Argument();
				scene_.OnNextScene("Society.Mission", attr);
			};

			view_.onGetRankup = () =>
			{
				Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
				scene_.OnNextScene("Society.Rankup", attr);
			};

			view_.onExchange = () =>
			{
				Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
				scene_.OnNextScene("Exchange", attr);
			};
		}

		private void IgtEnd(bool is_skip)
		{
			// The end is reported to the server by id before the model and view clear their
			// in-game tutorial state.
			Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.Igt.id);
			model_.IgtEnd();
			view_.IgtEnd();
		}
	}
}
