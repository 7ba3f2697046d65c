/*
 * Drives the park quest list screen. OnStart builds the list view, a park resource bar and an info
 * panel. StartControl then either plays a pending in-game tutorial drama first or wires the view's
 * callbacks straight away. Quest taps go to an AP check that leads either to party selection or to
 * the recovery dialog. Long presses open an item popup, and info taps fetch a usage ranking and
 * open the ranking scene. StopControl clears those same four callbacks and disables chat, undoing
 * StartControl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Prize;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Park.QuestList
{

	public class Control : MonoBehaviour
	{

		Scene scene_;

		Model model_;

		View view_;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// Repeated OnStart calls reuse the existing view, so a second list, resource bar or
			// info panel is never created.
			if (view_ == null)
			{
				view_ = View.Create(model_.Area, model_.AreaColor, model_.DescColor, model_.QuestColor, model_.Level, model_.QuestID);
				Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Park, view_.transform, TALVORA.uGUI.Layer.Overlay);
                Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("park_area_info"), "park_quest");
			}
		}

		public void StartControl()
		{
            // The gimmick tutorial is tested first, so when both tutorials are pending only the
            // gimmick one runs here.
            if (model_.IsGimmickTutorial())
            {
                IgtCheck(Peltevex.Server.Define.Tutorial.INGAME_TOWER_GIMMICK);
            }
            else if (model_.IsSelectTutorial())
            {
                IgtCheck(Peltevex.Server.Define.Tutorial.INGAME_TOWER_ROOT_SELECT);
            }
            else
            {
                ViewCallSet();
            }
            // Chat is enabled on every path, even while the tutorial check is still waiting for
            // its reply.
            Game.Chat.Control.EnableControl();
        }

        /// <summary>
        /// Deferred during tutorials, so the list only reacts to input once this has run.
        /// </summary>
        void ViewCallSet()
        {
            view_.onBack = OnBack;

            view_.onQuest = (quest) =>
            {
                OnClickItem(quest);
            };

            view_.onLongPressItem = (prize) =>
            {
                if (prize != null)
                {
                    Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize));
                }
            };

            view_.onInfo = (area_id, quest_id) =>
            {
                StartCoroutine(RankingProc(area_id, quest_id));
            };
        }

        /// <summary>
        /// With tutorial data in the reply, this marks the tutorial targets, plays the drama and
        /// clears the marks when it closes. It then reports the end along with the skip flag. Only
        /// after that report completes are the callbacks wired and the id removed from the pending
        /// list. A reply without tutorial data wires the callbacks immediately.
        /// </summary>
        void IgtCheck(int igt_id)
        {
            Game.Tutorial.TutorialDramaConnect.InGameTutorialCheck(igt_id, (res, res_code) =>
            {
                if (res != null && res.igt != null)
                {
                    OnTutorialStart(res.igt.id);

                    Game.Drama.ViewOnDrama.Create(res.igt, "001", (bool is_skip) =>
                    {
                        OnTutorialEnd(res.igt.id);

                        Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(res.igt.id, is_skip, () =>
                        {
                            ViewCallSet();
                            Common.Context.RemoveInGameTutorialList(res.igt.id);
                        });
                    }, null, null);
                }
                else
                {
                    ViewCallSet();
                }
            });
        }

        public void OnTutorialStart(int tutorialId)
        {
            view_.OnTutorialStart(tutorialId);
        }

        public void OnTutorialEnd(int tutorialId)
        {
            view_.OnTutorialEnd(tutorialId);
        }

        public void StopControl()
        {
            view_.onBack = null;
            view_.onQuest = null;
            view_.onInfo = null;
            view_.onLongPressItem = null;
            Game.Chat.Control.DisableControl();
        }

		public void OnEnd()
		{
		}

		/// <summary>
		/// Equal AP is enough. For example, with 8 AP against a 10 AP quest, the recovery selection
		/// opens instead of party selection.
		/// </summary>
		void OnClickItem(Http.Quest.SCQuestPark quest)
		{
			var user = Game.PlayerInfo.Model.User;
			if (user.ap >= quest.ap)
			{
				// The chosen quest is recorded in the park argument before the scene changes.
				model_.argArea.initQuestID = quest.id;
				var att = Sys.Scene.Attribute.BackableNoAnim;
                att.arg = new BattleParkParty.Argument(quest, model_.AreaName, model_.Area.gimmick_name);
                scene_.OnNextScene("BattleParkParty", att);
            }
			else
			{
				Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Ap);
			}
		}

		/// <summary>
		/// Uses the model's ranking if it returns one, otherwise sends a request and yields each
		/// frame until the callback sets done. A nonzero result code leaves rank_dvs null, so the
		/// coroutine ends without changing scene.
		/// </summary>
		IEnumerator RankingProc(int area_id, int quest_id)
		{
			Http.Quest.SCUseDevil[] rank_dvs = model_.GetDevilRanking(area_id, quest_id);
			if (rank_dvs == null)
			{
				var conn = new Connect();
				bool done = false;
				conn.RequestParkRanking((_res, res_code) =>
				{
					if (res_code == 0)
					{
						rank_dvs = _res.ranking;
					}
					done = true;
				}, area_id, quest_id);
				while (!done)
				{
					yield return null;
				}
			}
			if (rank_dvs == null)
			{
				yield break;
			}

			// Reached only with ranking data, so the quest id is recorded only when navigation
			// really happens.
			model_.argArea.initQuestID = quest_id;

			var attr = Sys.Scene.Attribute.Backable;
			attr.arg = new Peltevex.Scenes.DevilUseRanking.Argument(rank_dvs);

			scene_.OnNextScene("DevilUseRanking", attr);
		}

		public void OnBack()
		{
			scene_.OnBack();
		}
	}
}
