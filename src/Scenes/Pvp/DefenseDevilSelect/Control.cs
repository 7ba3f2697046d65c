/*
 * Drives the devil list UI of the defense devil select scene. On the first start, OnStart builds
 * the background, list view, info view and back button. On later starts it only reapplies sort,
 * filter and devils to the existing view. StartControl wires handlers that fill Result and leave
 * the scene, open the sort/filter overlay, or open a devil's detail. StopControl clears these
 * handlers again.
 */
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using UnityEngine;

using System;

namespace Peltevex.Scenes.Pvp.DefenseDevilSelect
{
    using View = Peltevex.Game.DevilList.View;
    using BG = Peltevex.Game.Party.BG;
    /// <summary>
    /// 防衛対象神姫選択コントロールクラス.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// 防衛対象情報シーンクラス.
        /// </summary>
        private Scene scene_;

        /// <summary>
        /// モデルクラス.
        /// </summary>
        private Model model_;

        /// <summary>
        /// 返り値情報.
        /// </summary>
        private Result result_;

        /// <summary>
        /// ビュー.
        /// </summary>
        private View view_;

        private ButtonBack btnBack_;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Control()
        {

        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// 開始処理.
        /// </summary>
        public void OnStart()
        {
            Game.MainMenu.Control.Remove();
            // view_ is null only on the first start; later starts reuse it.
            if (view_ == null)
            {
                BG.Create();
                view_ = View.Create(model_.Devils, Game.DevilList.Model.DevilNum, Game.DevilList.Model.DevilMax
                    , model_.Selected, model_.Party, model_.SortIndex, model_.SortName, model_.FilterIndex, model_.IsAscend, model_.focusIndex);
                _ = InfoView.Create(model_.Desc, "devil_list");
                btnBack_ = ButtonBack.Create(view_.transform);
            }
            else
            {
                // Reapplies the model's current sort name, filter state and ordered devils to the
                // existing view.
                view_.ChangeSort(model_.SortName);
                view_.EnableFilter(model_.EnableFilter);
                view_.SetupDevil(model_.Devils, Game.DevilList.Model.DevilNum, Game.DevilList.Model.DevilMax
                    , model_.Selected, model_.Party, model_.SortIndex);
            }
        }

        /// <summary>
        /// 操作を開始する.
        /// </summary>
        public void StartControl()
        {
            // Back returns devil_uniq 0, which the defense model treats as no change to the slot.
            btnBack_.onClick = delegate ()
            {
                result_.idx = model_.DevilIndex;
                result_.devil_uniq = 0;

                scene_.OnBackScene();
            };

            view_.onSort = delegate ()
            {
                // Builds the overlay argument from the model's current sort, order and filter
                // state, so the overlay opens showing the active settings.
                var arg = SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend,
                    (int)model_.FilterType, false, model_.FilterIndex, model_.filterItems1, model_.filterTab1, model_.FilterIndex,
                    model_.filterItems2, model_.filterTab2, model_.FilterIndex, model_.filterItems3, model_.filterTab3, model_.FilterIndex,
                    model_.filterItems4, model_.filterTab4, model_.filterMsg);
                scene_.OnAddScene("SortFilter", arg);
            };

            // Tapping a devil returns its uniq together with the slot index and the edit-count
            // snapshot this scene was opened with, for the defense scene to check.
            view_.onClick = delegate (SCDevil devil)
            {
                result_.idx = model_.DevilIndex;
                result_.devil_uniq = devil.uniq;
                result_.editCount = model_.EditCount;
                scene_.OnBackScene();
            };

            view_.onLongPress = delegate (SCDevil devil)
            {
                // The pressed devil's position in model_.Devils is stored as focusIndex so the
                // list can return to it. If the devil is not found, the old focus stays.
                int focusIndex = Array.FindIndex(model_.Devils, t => t == devil);
                if (focusIndex >= 0)
                {
                    model_.focusIndex = focusIndex;
                }
                Sys.Scene.Attribute arg = Sys.Scene.Attribute.Backable;
                arg.arg = new Scenes.Devil.Argument(devil.uniq, model_.DevilUniqIds, -1, true, null, false, null, false);

                // Opens the Devil detail scene with the pressed devil's uniq and the model's list
                // of uniq ids.
                scene_.OnNextScene("Devil", arg);
            };

            Game.MainMenu.Control.Start();

        }

        /// <summary>
        /// 操作を停止する.
        /// </summary>
        public void StopControl()
        {
            // Clearing every handler keeps input from reaching the view while control is stopped.
            btnBack_.onClick = null;
            view_.onSort = null;
            view_.onClick = null;
			view_.onLongPress = null;

            Game.MainMenu.Control.Stop();
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        public void OnEnd()
        {

        }
    }
}
