/*
 * Scene entry for the dungeon info panel. Each lifecycle hook from the scene base is passed to the
 * info Control, and back is enabled only while control is active. The argument's info is stored in
 * the model, which the Control reads when it builds the view. OnNextScene with no id goes back to
 * the previous scene, which is how the panel closes; OnAddScene stacks another scene, such as the
 * devil detail, on top.
 */
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using System;
using UnityEngine;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    public class Scene : Base
    {
        private Control control_;
        private Model model_;

        //-------------------------------
        // ステート遷移関数
        //-------------------------------

        /// <summary>
        /// シーン初期化のエントリ
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();
        }

        /// <summary>
        /// シーンの開始のエントリ
        /// </summary>
        public override void OnStartScene()
        {
            control_.OnStart();
        }

        /// <summary>
        /// シーン操作開始のエントリ
        /// </summary>
        public override void OnStartControl()
        {
            // enableBack is true only between OnStartControl and OnStopControl.
            enableBack = true;
            control_.StartControl();
        }

        /// <summary>
        /// シーン操作停止のエントリ
        /// </summary>
        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// シーン終了のエントリ
        /// </summary>
        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        /// <summary>
        /// オーバーライドするハンドラ
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Clears the dungeon_select_info UI group that the info View is created in, removing
            // the panel and its rows.
            TALVORA.uGUI.Manager.ClearGroup("dungeon_select_info");
        }

        /// <summary>
        /// バック発生のエントリ
        /// </summary>
        public override void OnBackScene()
        {
            // Back closes the view with its out animation; the scene is left only after the
            // animation event.
            control_.OnBack();
        }

        //-------------------------------
        // リクエスト
        //-------------------------------

        /// <summary>
        /// 遷移申請
        /// </summary>
        /// <param name="attr"> 遷移属性 </param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // A null or empty id goes back; any other id replaces the current scene with the given
            // attribute.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back();
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        //-------------------------------
        // 引数と結果
        //-------------------------------

        /// <summary>
        /// 引数の受け取り
        /// </summary>
        /// <param name="prevSceneId"> 遷移前のシーンの名前 </param>
        /// <param name="arg"> 引数 </param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Only the info object is kept; the previous scene id is not used.
            model_.Initialize(arg.info);
        }

    }


}
