/*
 * Controls the screen that lists devils for magatama work. On the first start it sorts and filters
 * the Model, creates the list view, info button, back button and info bar, and starts a tutorial
 * drama for tutorial 306 or 319. On later starts it refreshes the view according to which added
 * scene just closed, using the flags Scene set from that scene's result. Selecting a devil opens
 * Magatama.Equip, long-pressing opens DevilSimple, and the filter button opens SortFilter.
 */
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Chat;
using Peltevex.Game.Drama;
using Peltevex.Scenes.Magatama.Equip;
using Peltevex.Scenes.SortFilter;
using uGUI = TALVORA.uGUI;

namespace Peltevex.Scenes.Magatama.SelectDevil
{
    //! コントローラ
    public class Control : UnityEngine.MonoBehaviour
    {
        private Scene scene_;
        private Model model_;
        private Result result_;
        private View view_;
        /// <summary>
        /// Kept so the back button's click handler and interactable state can be changed across
        /// starts.
        /// </summary>
        private ButtonBack btnBack_;
        /// <summary>
        /// The info bar exists only until the first StopControl closes it; it is not created again.
        /// </summary>
        private InfoBarView info_bar = null;

        public void OnInit()
        {
        }

        /// <summary>
        /// addSceneId names the scene that was just added on top, or is empty on the first start.
        /// </summary>
        public void OnStart(string addSceneId)
        {
            Game.Chat.Control.Close();
            Game.MainMenu.Control.Remove();
            if (view_ == null)
            {
                // Sorting first means the view is built from the current order and filter.
                model_.SortAndFilter();
                view_ = View.Create(model_.Devils, model_.SortName, model_.EnableFilter, model_);

                InfoView.Create(TALVORA.Text.Manager.GetText("magatama_select_devil_info"), "magatama_select_devil");
                btnBack_ = ButtonBack.Create(view_.transform);

                info_bar = InfoBarView.Create(TALVORA.Text.Manager.GetText("magatama_info_1"), view_.transform);

                if (model_.isTutorial)
                {
                    // Tutorial 306 covers magatama equip and 319 magatama awakening; 319 also
                    // disables the back button.
                    switch (model_.tutorialID)
                    {
                        // マガタマ装備
                        case 306:
                            {
                                view_.OnDramaStart();
                                ViewOnDrama.Create(model_.igt, "002", null, this.OnDramaTap, null, false, uGUI.Layer.Overlay);
                                break;
                            }
                        // 魔魂覚醒
                        case 319:
                            {
                                btnBack_.SetInteractabled(false);
                                view_.OnDramaStart();
                                ViewOnDrama.Create(model_.igt, "001", null, this.OnDramaTap, null, false, uGUI.Layer.Overlay);
                                break;
                            }
                    }
                }
            }
            else
            {
                // Returning from DevilSimple only patches one devil, because OnEnd did not end the
                // view for that scene.
                if (addSceneId != "DevilSimple")
                {
                    view_.GetComponent<UnityEngine.Canvas>().enabled = true;
                    // A full reload is requested only when Equip reported changed devils; the flag
                    // is cleared so the next return does not reload again.
                    if (addSceneId == "Magatama.Equip" && model_.equipUpdate)
                    {
                        view_.Restart(model_.Devils, true);
                        model_.equipUpdate = false;
                    }
                    else
                    {
                        view_.Restart(model_.Devils, false);
                    }
                }
                else
                {
                    // 更新された魔魂があるなら更新する
                    if (model_.updateDevil != null)
                    {
                        // The devil from DevilSimple's result is applied once and then cleared.
                        view_.UpdateDevil(model_.updateDevil);
                        model_.updateDevil = null;
                    }
                }

                // Outside the tutorial the back button is re-enabled, undoing the 319 lock from an
                // earlier start.
                if (!model_.isTutorial)
                {
                    btnBack_.SetInteractabled(true);
                }
            }
        }

        void OnResultSelect(long uniq)
        {
            // チュートリアルフラグを起こしておく
            if (model_.isTutorial && model_.tutorialID == 306)
            {
                model_.tutorialEquip = true;
            }
            result_.uniq = uniq;
            // The uniq is stored in Result first, then passed to Equip with the stored response.
            scene_.OnAddScene("Magatama.Equip", new Equip.Argument(result_.uniq, result_.resp, model_.tutorialEquip));
        }

        void OnDramaTap(string tag)
        {
            view_.OnDramaTap(tag);
        }

        void OnLongPressItem(Http.Devil.SCDevil devil)
        {
            // The list is re-sorted before DevilSimple opens.
            model_.SortAndFilter();
            scene_.OnAddScene("DevilSimple", DevilSimple.Argument.SelfDevil(devil, true, true));
        }

        void OnClickFilter()
        {
            // The same FilterIndex is passed for each filter tab's index; the sort index and
            // filter type are cast to int.
            SortFilter.Argument arg = SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, (int)model_.FilterType, false, model_.FilterIndex, model_.filterItems1, model_.filterTab1, model_.FilterIndex, model_.filterItems2, model_.filterTab2, model_.FilterIndex, model_.filterItems3, model_.filterTab3, model_.FilterIndex, model_.filterItems4, model_.filterTab4, model_.filterMsg, 0, 0, null);
            scene_.OnAddScene("SortFilter", arg);
        }

        public void StartControl()
        {
            view_.onClickFilter = OnClickFilter;
            view_.onResultSelect = OnResultSelect;
            view_.onLongPressItem = OnLongPressItem;

            // Back goes through Scene.OnBackScene, which refuses during tutorial 319.
            btnBack_.onClick = () => { scene_.OnBackScene(); };
        }

        public void StopControl()
        {
            view_.onClickFilter = null;
            view_.onResultSelect = null;
            view_.onLongPressItem = null;

            btnBack_.onClick = null;

            // The info bar is closed at the first stop and the field cleared, so later stops skip
            // it.
            if(info_bar != null)
            {
                info_bar.Close();
                info_bar = null;

            }
        }

        public void OnEnd(string addSceneId)
        {
            // DevilSimple is treated as an overlay: the view is not ended and the tutorial stays
            // active.
            if (addSceneId != "DevilSimple")
            {
                view_.End();
                // Clearing the tutorial here makes isTutorial false for later starts and
                // selections.
                model_.TutorialEnd();
            }
        }
    }
}
