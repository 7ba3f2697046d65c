/*
 * Runs the skill point list screen. It prepares the shared Model, creates the list view and info
 * bar, and routes view events to overlay scenes or to the confirm scene. Selecting OK writes the
 * chosen base devil, ingredient devils and items into the model, which the Confirm scene reads and
 * passes on to DoSkillPoint. OnStart and OnEnd look at the scene id being returned from or pushed
 * to: the list is left untouched behind overlays and is restarted or hidden otherwise.
 */
using System.Collections.Generic;

using UnityEngine;

using TALVORA.uGUI;

using Peltevex.Sys;
using Peltevex.Sys.Scene;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using Peltevex.Scenes.SkillPoint;
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.SkillPoint
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;

        /// <summary>
        /// Static so that DoSkillPoint's Control can fetch the View3D from the scene-tagged object.
        /// It is set on the first start, if that object exists.
        /// </summary>
        public static Transform SceneObject;
        private Model model_;
        private View view_;

        private Peltevex.Game.InfoBarView info_bar = null;

        public void OnInit()
        {
        }
        
        public void OnStart(string addSceneName)
        {
            // Chat and the main menu are closed on every start, not only the first.
            Game.Chat.Control.Close();
            Peltevex.Game.MainMenu.Control.Remove();

            if (view_ == null)
            {
                var go = GameObject.FindGameObjectWithTag("scene");
                if (go != null)
                {
                    SceneObject = go.transform;
                }

                if (model_.isTutorial)
                {
                    // The tutorial forces the Order sort, an order flag of false and filter 0, so
                    // the list is laid out the same way each time.
                    model_.SetOrder(false);
                    model_.SortIndex = Game.DevilList.Model.Sort.Order;
                    model_.FilterIndex = 0;
                }
                model_.SortAndFilter();

                view_ = View.Create(
                    model_,
                    model_.Devils,
                    model_.devilItems_, model_.SortName, model_.EnableFilter, model_.isTutorial);

                // The info bar is made only here, on the first start, and StopControl closes it.
                info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_point_info_1"), view_.transform);

                if (model_.isTutorial)
                {
                    int idx = 0;
                    view_.OnDramaStart(idx, View.DramaType.Tutorial);

                    Game.Drama.ViewOnDrama.Create(model_.igt, "002");
                }
            }
            else
            {
                if (!model_.isTutorial)
                {
                    view_.ChangeSort(model_.SortName, model_.EnableFilter);
                }

                view_.GetComponent<Canvas>().enabled = true;
                // Returning from an overlay keeps the list as it was and only applies a pending
                // updateDevil. Any other return rebuilds the list from model_.Devils.
                if (addSceneName != "DevilSimple" &&
                    addSceneName != "DevilSkillSimple" &&
                    addSceneName != "ItemSimple" &&
                    addSceneName != "Dialog")
                {
                    view_.Restart(model_.Devils);
                }
                else
                {
                    if (model_.updateDevil != null)
                    {
                        view_.UpdateDevil(model_.updateDevil);
                        // Cleared after use so the same update is not applied again on a later
                        // return.
                        model_.updateDevil = null;
                    }
                }
            }
        }

        public void StartControl()
        {
            ViewDelegateSetup();
            view_.onClickSkill = OnClickSkill;
        }

        public void Reset()
        {
            // 表示のリセット
            view_.Reset();
                        
            // 一覧更新
            view_.Restart(model_.Devils);
        }

        private void ViewDelegateSetup()
        {
            if (view_ != null)
            {
                // The selection is stored in the shared model, and the same model is handed to
                // Confirm, so both screens read one state.
                view_.onClickOk = (base_devil, vanish_devils_uniq, vanish_devil_items) =>
                {
                    model_.base_devil = base_devil;
                    model_.ingr_devils = vanish_devils_uniq;
                    model_.ingredient_devil_item = vanish_devil_items;

                    var arg = new Peltevex.Scenes.SkillPoint.Confirm.Argument(model_);
                    scene_.OnAddScene("SkillPoint.Confirm", arg);
                };

                view_.onClickBack = () => { scene_.OnBackScene(); };

                view_.onClickFilter = () =>
                {
                    // Builds the SortFilter argument from the model's sort and filter fields,
                    // passing FilterIndex in several positions.
                    var arg = SortFilter.Argument.Create(
                        model_.sortItems, (int)model_.SortIndex, model_.IsAscend, (int)model_.FilterType, false, model_.FilterIndex,
                        model_.filterItems1, model_.filterTab1, model_.FilterIndex,
                        model_.filterItems2, model_.filterTab2, model_.FilterIndex,
                        model_.filterItems3, model_.filterTab3, model_.FilterIndex,
                        model_.filterItems4, model_.filterTab4,
                        model_.filterMsg, 0, 0
                    );
                    scene_.OnAddScene("SortFilter", arg);
                };

                view_.onLongPressDevil = OnLongPressDevil;
                view_.onLongPressItem = OnLongPressItem;
            }
        }

        private void OnLongPressDevil(SCDevil devil)
        {
            scene_.OnAddScene("DevilSimple", Peltevex.Scenes.DevilSimple.Argument.SelfDevil(devil, true, true));
        }

        private void OnLongPressItem(SCDevil devil)
        {
            scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(devil.Prize, false));
        }

        /// <param name="skill">スキル</param>
        private void OnClickSkill(SCSkill skill, bool is_awk)
        {
            scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, is_awk));
        }

        /// <summary>
        /// Clears the OK, back, filter and long press handlers so that input is ignored while
        /// another scene is on top, and closes the info bar.
        /// </summary>
        public void StopControl()
        {
            view_.onClickOk = null;
            view_.onClickBack = null;
            view_.onClickFilter = null;
            view_.onLongPressDevil = null;
            view_.onLongPressItem = null;
            
            if (info_bar != null)
            {
                info_bar.Close();
                info_bar = null;
            }
        }

        public void OnEnd(string nextSceneId)
        {
            view_.End();
            // Going to Confirm keeps the list visible but hides its info panel, and overlay scenes
            // leave it shown. Any other scene disables the canvas, which OnStart re-enables.
            switch(nextSceneId)
            {
                case "SkillPoint.Confirm":
                    view_.InfoHide();
                    break;
                case "Dialog":
                case "ItemSimple":
                case "DevilSkillSimple":
                case "DevilSimple":
                    break;
                default:
                    view_.GetComponent<Canvas>().enabled = false;
                    break;
            }
        }
    }
}
