/*
 * Drives the awaken list screen. On the first start it finds the tagged scene object, sets up sort
 * and filter state on the model (forced to fixed values in tutorials), builds the view and info
 * bar, and may launch a tutorial drama. On later starts it refreshes the existing view instead.
 * StartControl and StopControl attach and detach the view's callbacks, and each callback opens a
 * sub-scene through scene_ with an argument built from the model. OnEnd decides from the next
 * scene id whether the view stays visible, and OnStart re-enables it on return.
 */
using UnityEngine;
using UnityEngine.Events;
using Peltevex.Common;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Sys;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Awaken
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private Model model_;

        private View view_;
        private Game.InfoBarView info_bar;

        // チュートリアルドラマ用
        private int tutorialIdx = 0;

        /// <summary>
        /// Set on the first OnStart from the object tagged "scene", and keeps its previous value if
        /// no such object exists. DoAwaken.Control reads it to get its View3D, so this screen must
        /// have started before the awakening step.
        /// </summary>
        public static Transform SceneObject;

        public void OnInit()
        {
        }

        public void OnStart(string addSceneName)
        {
            Game.Chat.Control.Close();
            Game.MainMenu.Control.Remove();

            // A null view_ marks the first start; after that the same view is reused and only
            // refreshed.
            if (view_ == null)
            {
                var obj = GameObject.FindGameObjectWithTag("scene");
                if (obj != null)
                {
                    SceneObject = obj.transform;
                }
                else
                {
                }

                // Tutorials override any saved sort: SetOrder(false), Order sort and filter index
                // 0 are applied before the first SortAndFilter.
                if (model_.isTutorial)
                {
                    model_.SetOrder(false);
                    model_.SortIndex = Game.DevilList.Model.Sort.Order;
                    model_.FilterIndex = 0;
                }
                
                model_.SortAndFilter();

                view_ = View.Create(model_, model_.EnableFilter);

                info_bar = Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("awaken_info"), view_.transform);

                // Drama step 0 starts only after the view exists, because OnTutorialStart calls
                // into view_.
                if (model_.isTutorial)
                {
                    OnTutorialStart(0);
                }
            }
            else
            {

                // In the awaken tutorial the view's sort display is left as it was built;
                // otherwise the current sort name and filter state are pushed back into the view
                // before re-sorting.
                if (!model_.isAwakenTutorial)
                {
                    view_.ChangeSort(model_.SortName, model_.EnableFilter);
                }

                model_.SortAndFilter();

                view_.GetComponent<Canvas>().enabled = true;

                // Returning from a detail popup or the confirm scene keeps the list as it was: the
                // awake skill effect is turned back on, and a devil changed meanwhile is redrawn
                // once. updateDevil is then cleared so the change is not applied again. Any other
                // return restarts the view from the model.
                if (addSceneName == "DevilSimple"
                    || addSceneName == "DevilSkillSimple"
                    || addSceneName == "Awaken.Confirm"
                    || addSceneName == "ItemSimple")
                {
                    view_.SetAwakeSkillEffectActive(true);

                    if (model_.updateDevil != null)
                    {
                        view_.UpdateDevil(model_.updateDevil);
                        model_.updateDevil = null;
                    }
                }
                else
                {
                    view_.Restart(model_);
                }
            }
        }

        public void Reset()
        {
            view_.Reset();
        }

        /// <summary>
        /// Each view callback is routed to a handler here; StopControl nulls the same eight, so a
        /// handler added or removed here must be changed in both places.
        /// </summary>
        public void StartControl()
        {
            view_.onClickFilter = OnClickFilter;
            view_.onClickBack = OnClickBack;
            view_.onClickAwaken = OnClickAwaken;
            view_.onClickAwakenItem = OnClickAwakenItem;
            view_.onLongPressDevil = OnLongPressDevil;
            view_.onLongPressItem = OnLongPressItem;
            view_.onClickSkill = OnClickSkill;
            view_.onClickItem = OnClickItem;
        }

        public void StopControl()
        {
            view_.onClickFilter = null;
            view_.onClickBack = null;
            view_.onClickAwaken = null;
            view_.onClickAwakenItem = null;
            view_.onLongPressDevil = null;
            view_.onLongPressItem = null;
            view_.onClickSkill = null;
            view_.onClickItem = null;
            // The info bar is closed and dropped here, and OnStart creates it only in its
            // first-start branch.
            if (info_bar != null)
            {
                info_bar.Close();
                info_bar = null;
            }
        }

        public void OnEnd(string nextSceneId)
        {
            view_.End();

            // Mirrors the return handling in OnStart. The confirm scene only hides the info area,
            // and the three popup scenes leave the view fully shown. Any other scene hides the
            // canvas, which OnStart enables again.
            switch (nextSceneId)
            {
                case "Awaken.Confirm":
                    view_.InfoHide();
                    break;
                case "ItemSimple":
                case "DevilSkillSimple":
                case "DevilSimple":
                    break;
                default:
                    view_.GetComponent<Canvas>().enabled = false;
                    break;
            }

        }

        private void OnClickFilter()
        {
            // The same model_.FilterIndex is passed as the selected index for all four filter
            // tabs.
            var arg = SortFilter.Argument.Create(model_.sortItems,
                (int)model_.SortIndex, model_.IsAscend,
                (int)model_.FilterType,
                false,
                model_.FilterIndex, model_.filterItems1, model_.filterTab1,
                model_.FilterIndex, model_.filterItems2, model_.filterTab2,
                model_.FilterIndex, model_.filterItems3, model_.filterTab3,
                model_.FilterIndex, model_.filterItems4, model_.filterTab4,
                model_.filterMsg,
                0, 0,
                null);

            scene_.OnAddScene("SortFilter", arg);
        }

        private void OnClickBack()
        {
            scene_.OnBackScene();
        }

        /// <summary>
        /// Both awaken handlers store the chosen devil as base_devil before opening the confirm
        /// scene. This one sends false and -1 where OnClickAwakenItem sends true and the current
        /// scrollNum.
        /// </summary>
        private void OnClickAwaken( long uniq)
        {
            SCDevil devil = model_.FindDevil(uniq);
            model_.base_devil = devil;

            Confirm.Argument arg = new Confirm.Argument(
                devil,
                model_.isAwakenTutorial,
                model_.igt,
                false,
                -1);

            scene_.OnAddScene("Awaken.Confirm", arg);
        }

        private void OnClickAwakenItem(long uniq)
        {
            SCDevil devil = model_.FindDevil(uniq);
            model_.base_devil = devil;

            Confirm.Argument arg = new Confirm.Argument(
                devil,
                model_.isAwakenTutorial,
                model_.igt,
                true,
                model_.scrollNum);

            scene_.OnAddScene("Awaken.Confirm", arg);
        }

        private void OnLongPressDevil(SCDevil devil)
        {
            DevilSimple.Argument arg = DevilSimple.Argument.SelfDevil(
                    devil,
                    true,
                    true);

            scene_.OnAddScene("DevilSimple", arg);
        }

        private void OnLongPressItem(SCItem item)
        {
            // The held item is repackaged as an SCPrize with type 2, the same type value ItemView
            // uses for awaken materials, so ItemSimple can show it.
            SCPrize prize_ = new SCPrize();
            prize_.id = item.id;
            prize_.num = item.num;
            prize_.type = 2;

            scene_.OnAddScene("ItemSimple", new ItemSimple.Argument(prize_, false));
        }

        private void OnClickSkill(SCSkill skill, bool is_awk)
        {
            scene_.OnAddScene("DevilSkillSimple", new DevilSkillSimple.Argument(skill, is_awk));

        }

        private void OnClickItem(SCPrize prize)
        {
            SCPrize p = prize;

            scene_.OnAddScene("ItemSimple", new ItemSimple.Argument(p, false));
        }

        // チュートリアル用 ====================================================
        private void OnTutorialStart(int idx)
        {
            tutorialIdx = idx;
            // Drama keys are the 1-based step written as three digits: idx 0 gives "001", idx 11
            // gives "012".
            string key = string.Format("{0:D3}", tutorialIdx + 1);
            if (model_.isAwakenTutorial)
            {
                view_.OnTutorialDramaStart(idx);
            }

            // Both branches open the same drama, and the callbacks read the tutorialIdx field when
            // they fire, not the idx passed here. Only the no-item tutorial forwards is_skip, so
            // OnTutorialEnd can report it.
            if (model_.isNoItemTutorial)
            {
                Game.Drama.ViewOnDrama.Create(model_.igt
                        , key
                        , (bool is_skip) =>
                        {
                            OnTutorialEnd(tutorialIdx, is_skip);
                        }, (string _tag) => OnTutorialTap(tutorialIdx, _tag)
                        , null, false, TALVORA.uGUI.Layer.Overlay, false);
            }
            else
            {
                Game.Drama.ViewOnDrama.Create(model_.igt
                        , key
                        , (bool is_skip) =>
                        {
                            OnTutorialEnd(tutorialIdx);
                        }, (string _tag) => OnTutorialTap(tutorialIdx, _tag)
                        , null, false, TALVORA.uGUI.Layer.Overlay, false);
            }
        }

        private void OnTutorialTap(int idx, string tag)
        {
            view_.InvokeDramaTap(idx, tag);
        }
        private void OnTutorialEnd(int idx, bool is_skip = false)
        {
            view_.OnDramaEnd(idx);

            // Only the no-item tutorial reports its end through InGameTutorialEnd, with the
            // tutorial id and the skip flag.
            if (model_.isNoItemTutorial)
            {
                Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
            }
        }
    }
}
