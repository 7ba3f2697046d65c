/*
 * Drives the ingredient-selection list for double fusion. On the first OnStart it fills the owned
 * list from the fusion manager's stock, sorts and filters it, creates the view and info bar, and
 * in the tutorial moves the tutorial ingredients to the front. Later starts either keep the list
 * as it is, for detail and confirm scenes, or re-sort and restart it. StartControl and StopControl
 * attach and detach the view callbacks, each of which pushes another scene through the scene's
 * OnAddScene. OnEnd keeps, ends or also hides the view depending on the next scene.
 */
using TALVORA.Http;
using System;
using UnityEngine;

namespace Peltevex.Scenes.Fusion.Double.FromIngredient
{
    public class Control : MonoBehaviour
    {
        #region Variables
        private Scene scene_;
        private Model model_;
        private View view_;
        /// <summary>
        /// Created in OnStart and closed and cleared in StopControl, so it is recreated on each
        /// later start.
        /// </summary>
        private Peltevex.Game.InfoBarView info_bar;

        #endregion

        #region Functions
        public void OnInit()
        {

        }

        /// <summary>
        /// nextSceneId is the last scene id the scene pushed through OnAddScene, or
        /// "Fusion.FusionResult" after a fusion result arrives.
        /// </summary>
        public void OnStart(string nextSceneId)
        {
            Peltevex.Game.Chat.Control.Close();
            Peltevex.Game.MainMenu.Control.Remove();

            //最初の１回はViewの生成
            if (this.view_ == null)
            {
                //Viewに表示するデータをModelに生成
                var fmng = model_.FusionManager;
                // Replaces the owned list with the manager's stock before the model is initialized
                // from it.
                Peltevex.Game.DevilList.Model.SetOwnDevils(fmng.GetStock(), fmng.MaxDevilNum);

                this.model_.Initialize("Fusion.Double.FromIngredient", Peltevex.Game.DevilList.Model.Sort.Order, Peltevex.Game.DevilList.Model.Order.Descend, Peltevex.Game.DevilList.Model.Filter.Race);
                Http.Devil.SCDevil[] devils = null;
                bool isTutorial = fmng.isTutorial();
                if (isTutorial)
                {
                    // The tutorial forces order sorting with filter index 0 so the list starts
                    // from a known layout.
                    this.model_.SetOrder(false);
                    this.model_.SortIndex = Game.DevilList.Model.Sort.Order;
                    this.model_.FilterIndex = 0;
                    this.model_.SortAndFilter();
                    devils = this.model_.Devils;
                    var ingrs = fmng.TutorialDevils();
                    // Swaps the tutorial ingredients into the first positions, at most two of
                    // them. For example, with uniq values [5,7,9,3] and tutorial ids [9,3]: at i=0
                    // the 9 is found at index 2 and swapped to the front, giving [9,7,5,3]; at i=1
                    // the 3 is swapped in, giving [9,3,5,7]. An id that is not found leaves that
                    // slot unchanged.
                    for (int i = 0; i < Mathf.Min(2, devils.Length, ingrs.Length); ++i)
                    {
                        var tmp = devils[i];
                        var index = Array.FindIndex(devils, T => T.uniq == ingrs[i]);
                        if (index >= 0)
                        {
                            devils[i] = devils[index];
                            devils[index] = tmp;
                        }
                    }
                }
                else
                {
                    this.model_.SortAndFilter();
                    devils = this.model_.Devils;
                }
                this.view_ = View.Create(devils, this.model_.SortName, this.model_.EnableFilter, fmng);
                this.view_.ScreenInfoUpdate();
                info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("fusion_double_info"), view_.transform);
            }
            else
            {
                // StopControl may have closed the bar, so it is rebuilt when coming back.
                if (info_bar == null)
                    info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("fusion_double_info"), view_.transform);

                switch (nextSceneId)
                {
                    // When returning from these scenes the list keeps its order. A devil updated
                    // by DevilSimple is applied once and then cleared so a later return does not
                    // apply it again.
                    case "DevilSkillSimple":
                    case "Fusion.Double.Confirm":
                    case "DevilSimple":
                        //アイテム詳細から戻ってくるときはソートしない
                        if (model_.updateDevil != null)
                        {
                            view_.UpdateDevil(model_.updateDevil);
                            model_.updateDevil = null;
                        }
                        view_.RestartForBack();
                        break;
                    // Any other return re-enables the canvas that OnEnd's default branch disabled,
                    // and restarts the list with the model's devils, which SortFilter or
                    // FusionResult results may have re-sorted or rebuilt.
                    default:
                        this.view_.ChangeSort(this.model_.SortName, this.model_.EnableFilter);
                        this.view_.GetComponent<Canvas>().enabled = true;
                        this.view_.Restart(model_.Devils);
                        break;
                }
            }
            //チュートリアル中の処理
            Game.Fusion.Manager fmngIsTut = model_.FusionManager;
            bool isTutorialTut = fmngIsTut.isTutorial();
            if (isTutorialTut)
            {
                // During the tutorial the drama index is reset to 0 on every start, and
                // OnTutorialTap reads it back.
                fmngIsTut.tutorial_idx = 0;
                TutorialStartNext();
            }
        }

        public void StartControl()
        {
            // All seven view callbacks are set here, and StopControl clears the same seven.
            this.view_.onPairSelect = this.OnClickFusion;
            this.view_.onClickChart = this.OnClickChart;
            this.view_.onClickFilter = this.OnClickFilter;
            this.view_.onClickSkill = this.OnClickSkill;

            this.view_.onLongPressItem = this.OnLongPressItem;
            this.view_.onClickBack = this.OnClickBack;

            this.view_.onFusionLimit = this.OnFusionLimit;
        }

        public void StopControl()
        {
            this.view_.onPairSelect = null;
            this.view_.onClickChart = null;
            this.view_.onClickFilter = null;
            this.view_.onClickSkill = null;
            this.view_.onLongPressItem = null;
            this.view_.onClickBack = null;
            this.view_.onFusionLimit = null;
            if (info_bar != null)
            {
                info_bar.Close();
                info_bar = null;
            }
        }

        public void OnEnd(string nextSceneId)
        {
            // Detail scenes leave the view untouched. Confirm ends the view but keeps its canvas.
            // Any other scene also disables the canvas, which OnStart's default branch turns back
            // on.
            switch (nextSceneId)
            {
                case "DevilSkillSimple":
                case "DevilSimple":
                    break;
                case "Fusion.Double.Confirm":
                    this.view_.OnEnd();
                    this.view_.End();
                    break;
                default:
                    this.view_.OnEnd();
                    this.view_.End();
                    this.view_.GetComponent<Canvas>().enabled = false;
                    break;
            }
        }

        public void Reset()
        {
            this.view_.Reset();
        }

        // View Events

        private void OnClickFusion(Game.Fusion.Manager.Pair pair)
        {
            // Confirm receives both ingredient ids, their unique ids, the pair's result and the
            // shared fusion manager.
            scene_.OnAddScene("Fusion.Double.Confirm", new Peltevex.Scenes.Fusion.Double.Confirm.Argument(pair.a , pair.b, pair.uniqA, pair.uniqB, pair.res, this.model_.FusionManager));
        }

        private void OnClickSkill(Http.DevilSkill.SCSkill skill, bool is_awk)
        {
            this.scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, is_awk));

        }

        private void OnClickChart()
        {
            this.scene_.OnAddScene("Fusion.Double.Chart", new Peltevex.Scenes.Fusion.Double.Chart.Argument(this.model_.FusionManager));

        }

        private void OnClickFilter()
        {
            Peltevex.Scenes.SortFilter.Argument arg = Peltevex.Scenes.SortFilter.Argument.Create(
                model_.sortItems, (int)model_.SortIndex, model_.IsAscend,
                (int)model_.FilterType, false,
                model_.FilterIndex, model_.filterItems1, model_.filterTab1,
                model_.FilterIndex, model_.filterItems2, model_.filterTab2,
                model_.FilterIndex, model_.filterItems3, model_.filterTab3,
                model_.FilterIndex, model_.filterItems4, model_.filterTab4,
                model_.filterMsg);
            scene_.OnAddScene("SortFilter", arg);
        }

        private void OnLongPressItem(Http.Devil.SCDevil devil)
        {
            this.scene_.OnAddScene("DevilSimple", Peltevex.Scenes.DevilSimple.Argument.SelfDevil(devil, true, true));
        }

        private void OnClickBack()
        {
            this.scene_.OnBackScene();
        }

        private void OnFusionLimit(string msg)
        {
            // Declared before Create so the close callback can capture it; by the time a button is
            // pressed it holds the created dialog, which the callback destroys.
            Peltevex.Common.UI.Dialog.View dlg = null;
            dlg = Peltevex.Common.UI.Dialog.View.Create(
                string.Empty,
                msg,
                idx =>
                {
                    GameObject.Destroy(dlg.gameObject);
                },
                Common.UI.Dialog.Size.M,
                TALVORA.uGUI.Layer.System,
                new[] { Common.UI.Dialog.Button.Close }
            );
        }

        #region Tutorial
        /// <summary>
        /// Starts tutorial drama "003" from the manager's data with index 0; when the drama ends,
        /// the view is told to end drama 0.
        /// </summary>
        void TutorialStartNext()
        {
            var fmng = model_.FusionManager;
            var idx = 0;
            view_.OnDramaStart(idx, View.DramaType.Tutorial);
            Game.Drama.ViewOnDrama.Create(fmng.TutorialData, "003", _ =>
            {
                OnTutorialEnd(idx);
            }, OnTutorialTap);
        }

        void OnTutorialTap(string tag)
        {
            //tapは見てるシーン全部に送られるので、シーン側でインデックス保持して処理する
            var fmng = model_.FusionManager;
            // The index is read from the fusion manager at tap time; OnStart resets it to 0.
            var idx = fmng.tutorial_idx;
            view_.InvokeDramaTap(idx, tag);
        }

        void OnTutorialEnd(int idx)
        {
            view_.OnDramaEnd(idx, View.DramaType.Tutorial);
        }
        #endregion

        #endregion
    }
}
