/*
 * Runs the quick-list scene. Each lifecycle step is forwarded to its Control, back input is turned
 * on and off along with control, and the received argument's SCQuick is passed to the Model. Scene
 * changes go through OnNextScene and OnAddScene. When the scene is destroyed, it clears the
 * quick_list UI group that holds this screen's views.
 */
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Map.QuickList
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        public Scene() : base()
        {
        }

        #region Base

        protected override void OnOverrideDestroyScene()
        {
            // QuickList SCENE終了時にUIグループをクリアする.
            TALVORA.uGUI.Manager.ClearGroup("quick_list");
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            control_.OnStart();
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public override void OnStartControl()
        {
            // Back input is turned on before the control handlers are wired, and OnStopControl
            // turns it off again along with them.
            enableBack = true;
            control_.StartControl();
        }

        /// <summary>
        /// 操作停止
        /// </summary>
        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        /// <summary>
        /// 戻るボタンを押したとき
        /// </summary>
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        #endregion

        #region function

        /// <summary>
        /// 次の画面を呼び出し
        /// </summary>
        /// <param name="sceneId"></param>
        /// <param name="attr"></param>
        public void OnNextScene(string sceneId = null, Attribute attr = null)
        {
            // If no scene id is given, this goes back and passes result_. Otherwise it changes to
            // the named scene with the given attribute.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// 次の画面を呼び出し
        /// </summary>
        /// <param name="sceneId"></param>
        /// <param name="arg"></param>
        public void OnAddScene(string sceneId, object arg = null)
        {
            // Adds the named scene with its argument instead of changing away from this one.
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        #endregion


        /// <summary>
        /// 引数を受け取る
        /// </summary>
        /// <param name="prevSceneId"></param>
        /// <param name="arg"></param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            //----
            model_.Initialize(arg.quick);
        }

        //------------
        private Control control_;
        /// <summary>
        /// The model is filled from the argument in ReceiveArgument. Control reads it when the view
        /// is built.
        /// </summary>
        private Model model_;
        private Result result_;
    }
}
