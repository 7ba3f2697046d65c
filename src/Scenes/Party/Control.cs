/*
 * Runs the party screen: builds or reuses the party list view along with the menu, chat and
 * optional back button, and routes the view's taps to other scenes or to a leader change request.
 * OnStart prepares the screen, StartControl attaches the view callbacks and StopControl detaches
 * them, so input is handled between those two calls. A leader change stops control for the length
 * of the request and resumes it in the response handler. When the model carries an in-game
 * tutorial, its taps and its end go to OnTutorialTap and OnTutorialEnd, which advance it by
 * tutorial id.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Peltevex;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Game.Drama;
using Peltevex.Game.Item;
using Peltevex.Game.Party;
using Peltevex.Game.Tutorial;
using Peltevex.Http;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Http.Gacha;
using Peltevex.Http.Item;
using Peltevex.Http.Party;
using Peltevex.Http.Present;
using Peltevex.Http.Quest;
using Peltevex.Http.Shop;
using Peltevex.Http.Summoner;
using Peltevex.Scenes;
using Peltevex.Scenes.DevilList;
using Peltevex.Sound;
using Peltevex.Sys;
using Peltevex.Sys.Scene;
using Attribute = Peltevex.Sys.Scene.Attribute;
using Connect = Peltevex.Game.Party.Connect;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Party
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;	

		private View view_;
		private Peltevex.Common.UI.ButtonBack btnBack_;
		/// <summary>
		/// Sends leader change requests; stored on each OnStart.
		/// </summary>
		private Connect connect_;

	    public void OnInit()
	    {
	    }
		
		public void OnStart(Connect connect)
		{
			Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party);
			Game.Chat.Control.Create(Game.Chat.Scene.Normal);
			connect_ = connect;

			// The view is built on the first start only; later starts reshow the same view.
			if (this.view_ == null)
			{
				Peltevex.Game.Party.BG.Create();
				// Passes !isBack, the same condition under which later starts refresh the helper.
				this.view_ = View.Create(model_.Parties, model_.HelperDevil, !model_.isBack, model_.igt, 0, null);
				// Restores the scroll position kept in the model; leaving for Edit passes
				// view_.GetScrollPos() in its argument.
				this.view_.SetScrollPos(model_.scrollPos);
				Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("party_msg"), "party");
				// A back button exists only when the screen was entered with isBack; StartControl
				// and StopControl skip it otherwise.
				if (model_.isBack)
				{
					btnBack_ = Peltevex.Common.UI.ButtonBack.Create(this.view_.transform, null);
				}
	
				if (null != model_.igt)
				{
                    // Chat is hidden during the tutorial; OnTutorialEnd shows it again once the
                    // end is recorded.
                    Game.Chat.Control.SetActive(false);
					System.Action<bool> action_end = null;
					System.Action<string> action_tap = null;

					// Tutorial ids 200 to 202 route taps to OnTutorialTap and 203 routes its end
					// to OnTutorialEnd; other ids play with neither callback.
					switch(model_.igt.id) {
						case 200:
						case 201:
						case 202:
							action_tap = this.OnTutorialTap; break;
						case 203:
							action_end = this.OnTutorialEnd; break;
	                }
                    Peltevex.Game.Tutorial.Utility.Play(model_.igt, model_.igt.id, "001", action_end, action_tap, layer:Layer.Overlay);
				}
            }
			else
			{
				this.view_.gameObject.SetActive(true);
				// The helper is refreshed only outside back mode, matching the flag passed at
				// creation.
				if ( ! model_.isBack ) this.view_.SetHelper(model_.HelperDevil);
				this.view_.OnEntry();
            }

            if (!model_.isBack) {
                bool b_lean = false;
                // The badge turns on if at least one summoner can learn a skill; the loop stops at
                // the first.
                foreach(var smn in model_.SCSummoners) {
                    if (smn.CanLearnSkill()) {
                        b_lean = true;
                        break;
                    }
                }
                view_.SetSummonerBadge(b_lean);
            }
		}

		public void StartControl()
		{
			if (this.btnBack_ != null)
			{
				this.btnBack_.onClick = () =>
				{
					this.scene_.OnBackScene();
				};
			}

			this.view_.onClickDevil = () =>
			{
				var attr = Attribute.BackableNoAnim;
				attr.arg = new DevilList.Argument(TALVORA.Text.Manager.GetText("devil_list_msg"), null, 0);
				this.scene_.OnNextScene("DevilList", attr);
			};

			this.view_.onClickSummoner = () =>
			{
				var attr = Attribute.BackableNoAnim;
				attr.arg = new Peltevex.Scenes.SummonerList.Argument(model_.SCSummoners);
				this.scene_.OnNextScene("SummonerList", attr);
			};

			// idx is the tapped party's index, forwarded to Edit together with the current scroll
			// position.
			this.view_.onClickParty = (idx) =>
			{
				var attr = Attribute.BackableNoAnim;
				attr.arg = new Peltevex.Scenes.Edit.Argument(idx, model_.SCSummoners, model_.SCParties, model_.Helper, model_.igt, model_.tutorialPartyDevil, view_.GetScrollPos());
				this.scene_.OnNextScene("Edit", attr);
			};

			this.view_.onClickHelper = (helper) =>
			{
                // Both helper handlers check the same lock and show its message instead of
                // navigating while it is set.
                if (Peltevex.Common.Context.IsLock(14))
                {
                    Peltevex.Common.Context.DispLockMsg();
                }
                else
                {
                    var attr = Attribute.BackableNoAnim;
                    attr.arg = new HelperSelect.Argument(model_.SCSummoners, model_.SCParties, model_.Helper, TALVORA.Text.Manager.GetText("helper_select_msg"), 0);
                    this.scene_.OnNextScene("HelperSelect", attr);
                }
			};

			// Long press opens the helper's detail scene with an id list holding only that devil.
			this.view_.onLongPressHelper = (helper) =>
			{
                if (Peltevex.Common.Context.IsLock(14))
                {
                    Peltevex.Common.Context.DispLockMsg();
                }
                else
                {
                    var attr = Attribute.Backable;
                    attr.arg = new Peltevex.Scenes.Devil.Argument(helper.uniq, new long[] { helper.uniq });
                    this.scene_.OnNextScene("Devil", attr);
                }
			};

            this.view_.onClickLeader = (summoner) => {
                // Input stays off while the request is pending so another tap cannot start a
                // second request.
                this.scene_.OnStopControl();
                this.connect_.RequestLeaderSet(summoner, (res) => 
                {
                    // Model and view change only on a non-null response; control resumes either
                    // way.
                    if (res != null) {
                        this.model_.SetLeader(summoner);
                        this.view_.SetLeader(summoner);
                    }
                    this.scene_.OnStartControl();
                });
            };

            Game.Chat.Control.EnableControl();
		}

		public void StopControl()
		{
			if (this.btnBack_ != null)
			{
				this.btnBack_.onClick = null;
			}

            this.view_.onClickParty = null;
			this.view_.onClickDevil = null;
			this.view_.onClickSummoner = null;
            this.view_.onClickHelper = null;
            this.view_.onClickLeader = null;

            Game.Chat.Control.DisableControl();
		}

	    /// <summary>
	    /// Plays the out animation and hides the view, keeping it for the next OnStart.
	    /// </summary>
	    public void OnEnd()
	    {
			this.view_.OnOut();
            this.view_.gameObject.SetActive(false);
		}

        void OnTutorialEnd(bool is_skip)
        {
            // Control stays off until the tutorial end has been reported.
            this.StopControl();
            // On success chat and control come back; on failure the game returns to the title
            // screen.
            Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip, ()=>
            {
                Game.Chat.Control.SetActive(true);
                this.StartControl();
            }, 
            (n) => {
                Peltevex.Common.Static.ReturnTitle();
            });
        }

        void OnTutorialTap(string tag)
        {
            // Closes the tutorial drama before acting on the tap.
            Peltevex.Game.Drama.ViewOnDrama.End();
            switch (model_.igt.id)
            {
            // Tutorial 200 opens Edit for the party at index 0.
            case 200:
                var attr = Attribute.BackableNoAnim;
                attr.arg = new Peltevex.Scenes.Edit.Argument(
                    0, model_.SCSummoners, model_.SCParties, model_.Helper, model_.igt, model_.tutorialPartyDevil, view_.GetScrollPos());
                this.scene_.OnNextScene("Edit", attr);
                break;
            // Tutorial 202 makes the first non-leader party's summoner leader, then plays step 002
            // of the same tutorial, whose end goes to OnTutorialEnd; if every party is leader,
            // summoner_id stays 0.
            case 202:
                int summoner_id = 0;
                for(int i = 0; i < model_.Parties.Length; ++i) {
                    if (model_.Parties[i].isLeader) continue;
                    summoner_id = model_.Parties[i].summoner.id;
                    break;
                }
                this.scene_.OnStopControl();
                this.connect_.RequestLeaderSet(summoner_id, (res) => 
                {
                    if (res != null) {
                        this.model_.SetLeader(summoner_id);
                        this.view_.SetLeader(summoner_id);
                        // The next step plays only after a successful change.
                        Peltevex.Game.Tutorial.Utility.Play(model_.igt, 202, "002", this.OnTutorialEnd, layer:Layer.Overlay);
                    }
                    this.scene_.OnStartControl();
                } );
                break;
            // Tutorial 201 opens the devil list carrying the tutorial data.
            case 201:
                var attr2 = Attribute.BackableNoAnim;
                attr2.arg = new Peltevex.Scenes.DevilList.Argument(
                    TALVORA.Text.Manager.GetText("devil_list_msg"), model_.igt, 0);
                this.scene_.OnNextScene("DevilList", attr2);
                break;
            }
        }
	}
}
