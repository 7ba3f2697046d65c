/*
 * Runs the summoner list screen. Argument carries the summoners into the scene. On the first
 * OnStart, Control builds the list view, back button, info view and background; later starts only
 * re-sort the existing view. StartControl and StopControl bind and unbind the view's handlers as a
 * pair, so taps are handled only while the scene has control. Every way of choosing a summoner
 * (tap, long press or the tutorial) goes through OnClickSummoner, which packs the sorted list, the
 * chosen index and the current scroll position into a Summoner.Argument and changes to the
 * Summoner scene.
 */
using System;
using TALVORA.Common;
using UnityEngine;

namespace Peltevex.Scenes.SummonerList
{
    public class Argument
    {
        public Http.Summoner.SCSummoner[] summoners;

        public Argument(Http.Summoner.SCSummoner[] summoners)
        {
            this.summoners = summoners;
        }
    }

    public class Connect
    {
        public Connect()
        {
        }
    }

    public class Control : MonoBehaviour
    {
        #region Mode
        private enum State
        {
            None,
            Init,
            Wait,
            Term,
        }
        #endregion

        private Scene scene_;
        private Model model_;

        private Peltevex.Game.SummonerList.View view_;
        private Peltevex.Common.UI.ButtonBack btnBack_;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party);
            Game.Chat.Control.Create(Game.Chat.Scene.Normal);

            // After the first start the view already exists, so later starts only apply the
            // model's current sort.
            if (view_ == null)
            {
                Peltevex.Game.Party.BG.Create();
                view_ = Peltevex.Game.SummonerList.View.Create(model_.Summoners, model_.SortName);
                view_.SetScrollPos(model_.scrollPos);
                // The saved scroll position is applied once and then reset to 0.
                model_.scrollPos = 0f;
                // The sort and filter buttons are hidden while the in-game tutorial is active.
                view_.SetVisibleSortFilterButton(!model_.IsInGameTutorial);

                btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);

                Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("summoner_list_info"), "summoner_list");

                if (model_.InGameTutorial != null)
                {
                    Game.Chat.Control.SetActive(false);
                    // For tutorial 220, the first entry of OrgSummoners is highlighted and drama
                    // "001" plays on the overlay layer. When the drama closes, the highlight is
                    // removed and that summoner opens as if it had been tapped.
                    if (model_.InGameTutorial.id == 220)
                    {
                        var firstSummoner = model_.OrgSummoners[0];
                        var smnUniq = firstSummoner.uniq;

                        view_.TutorialSet(smnUniq, true);
                        Game.Drama.ViewOnDrama.Create(model_.InGameTutorial, "001", (is_skip) =>
                        {
                            view_.TutorialSet(smnUniq, false);
                            OnClickSummoner(firstSummoner);

                        }, null, null, false, TALVORA.uGUI.Layer.Overlay);
                    }
                }
            }
            else
            {
                view_.ChangeSort(model_.Summoners, model_.SortName);
            }
        }

        public void StartControl()
        {
            btnBack_.onClick = () =>
            {
                scene_.OnBackScene();
            };
            view_.onClickSummoner = OnClickSummoner;
            view_.onLongPress = OnLongPress;
            view_.onSort = () =>
            {
                var arg = Scenes.SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, 0, null);
                scene_.OnAddScene("SortFilter", arg);
            };
            Game.Chat.Control.EnableControl();
        }

        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onClickSummoner = null;
            view_.onLongPress = null;
            view_.onSort = null;
            Game.Chat.Control.DisableControl();
        }

        public void OnEnd()
        {
        }

        private void OnClickSummoner(Http.Summoner.SCSummoner summoner)
        {
            if (summoner == null)
            {
                return;
            }
            var att = Sys.Scene.Attribute.Backable;
            // 遷移のタイミングで一覧は並び替えてる前提
            int summonerIdx = Array.FindIndex(model_.Summoners, (T) => { return T.id == summoner.id; });
            var arg = new Summoner.Argument(summoner.id, model_.Summoners, summonerIdx, model_.InGameTutorial);
            // The scroll position travels with the argument so the list can restore it when the
            // detail scene returns it.
            arg.scrollPos = view_.GetScrollPos();
            att.arg = arg;
            scene_.OnNextScene("Summoner", att);
        }

        private void OnLongPress(Http.Summoner.SCSummoner summoner)
        {
            // A long press behaves exactly like a tap.
            OnClickSummoner(summoner);
        }
    }
}
