/*
 * Scene wrapper for the defense devil select screen. ReceiveArgument loads the model from
 * Argument, lifecycle calls go to the Control, and leaving returns result_ to the defense scene.
 * When the scene ends, it copies the model's focusIndex into its own Argument so a later return
 * can restore the list position. Results from the SortFilter overlay update the sort and filter
 * settings and re-run SortAndFilter.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Peltevex.Http.Devil;
using Peltevex.Scenes.Pvp;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

using TALVORA.uGUI;

namespace Peltevex.Scenes.Pvp.DefenseDevilSelect
{

    /// <summary>
    /// 防衛対象神姫選択シーンクラス.
    /// </summary>
    public class Scene : Base
    {
        /// <summary>
        /// 防デ対象神姫選択コントロールクラス.
        /// </summary>
        private Control control_;

        /// <summary>
        /// 防衛対象神姫選択モデルクラス.
        /// </summary>
        private Model model_;

        /// <summary>
        /// 防衛対象神姫選択結果クラス.
        /// </summary>
        private Result result_;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Scene() : base()
        {

        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();
        }

        /// <summary>
        /// 開始処理.
        /// </summary>
        public override void OnStartScene()
        {
            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_danger");
            control_.OnStart();
        }

        /// <summary>
        /// 操作開始.
        /// </summary>
        public override void OnStartControl()
        {
            // Back is enabled only while controls are active.
            enableBack = true;
            control_.StartControl();
        }

        /// <summary>
        /// 操作停止.
        /// </summary>
        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        public override void OnEndScene()
        {
            TALVORA.Scene.Attribute attr = base.attr;
            // The attribute's arg is updated only when it is this scene's Argument type; any other
            // value is left alone.
            Argument arg = attr.arg as Argument;
            if (arg != null)
            {
                // ReceiveArgument reads this value back into focusIndex when the argument is
                // delivered again.
                arg.focus = model_.focusIndex;
            }
            control_.OnEnd();
        }

        /// <summary>
        /// シーン破棄通知.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Removes the list UI group and the party background that Control.OnStart created with
            // BG.Create.
            TALVORA.uGUI.Manager.ClearGroup("devil_list");           
            Game.Party.BG.Remove();
        }

        /// <summary>
        /// 戻る.
        /// </summary>
        public override void OnBackScene()
        {
            // Returns result_ as filled in by the Control's back or tap handler.
            Sys.Scene.Manager.Back(result_);
        }

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // An empty id returns to the caller with result_; otherwise the scene changes to
            // sceneId.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// 別のシーンを追加で表示する.
        /// </summary>
        /// <param name="sceneId">シーンID.</param>
        /// <param name="arg">引数情報.</param>
        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// 引数情報を受け取る.
        /// </summary>
        /// <param name="prevSceneId">前のシーンID.</param>
        /// <param name="arg">引数情報.</param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.Initialize(arg.party, arg.idx, arg.selected, arg.editCount);
            model_.Desc = arg.msg;
            // Restores the list focus saved in OnEndScene, or 0 for a fresh argument.
            model_.focusIndex = arg.focus;
        }

        /// <summary>
        /// 結果を受け取る.
        /// </summary>
        /// <param name="prevSceneId">前のシーンID.</param>
        /// <param name="resultSceneId">遷移先のシーンID.</param>
        /// <param name="res">遷移先からの返り値情報.</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, SortFilter.Result res)
        {
            // Of the filter indexes in the result, only filterIndex1 is applied.
            model_.SortIndex = (Game.DevilList.Model.Sort)res.sortIndex;
            model_.FilterType = (Game.DevilList.Model.Filter)res.filterType;
            model_.FilterIndex = res.filterIndex1;
            model_.SetOrder(res.ascend);
            // Runs last so the new sort, filter and order take effect, and the selected devil is
            // again moved to the front.
            model_.SortAndFilter();
        }
    }
}
