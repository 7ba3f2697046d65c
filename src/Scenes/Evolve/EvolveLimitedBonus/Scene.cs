//
// 進化後限定ログインボーナスシーン
//
using System;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Evolve.EvolveLimitedBonus
{
    /// <summary>
    /// 進化後限定ログインボーナスシーン
    /// </summary>
    public class Scene : Base
    {
        /// <summary>
        /// 引数
        /// </summary>
        public Argument argument;

        /// <summary>
        /// コントロールクラス
        /// </summary>
        Control control_ = null;

        /// <summary>
        /// シーンが評価された
        /// シーンがオーバーレイ等で停止されている間も呼び出されます.
        /// </summary>
        public override void OnInitScene()
        {
            // Each lifecycle hook forwards to control_, which must be set before the scene manager
            // calls these hooks.
            control_.OnInit();
        }

        /// <summary>
        /// シーンが起動しました
        /// 全てのシーンのOnInitSceneが呼ばれた後に呼ばれます.
        /// </summary>
        public override void OnStartScene()
        {
            control_.OnStart();
        }

        /// <summary>
        /// シーンの操作が可能になった
        /// </summary>
        public override void OnStartControl()
        {
            // enableBack is true only while control is active. It is set here and cleared in
            // OnStopControl.
            enableBack = true;
            control_.StartControl();
        }

        /// <summary>
        /// シーンの操作が不可になった
        /// </summary>
        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// シーンの終了が次に呼び出すシーンのロード前に呼ばれます.
        /// </summary>
        /// <param name="isNextAddScene">次に被さるようにシーンが呼び出された</param>
        public override void OnPrepareEndScene(bool isNextAddScene) { }

        /// <summary>
        /// シーンの終了が次に呼び出す
        /// </summary>
        public override void OnPrepareEndSceneWait() { }

        /// <summary>
        /// シーンが終了する．全てのシーンのOnPrepareEndSceneが呼ばれた後に呼ばれます.
        /// </summary>
        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        /// <summary>
        /// APPEND：シーン終了で破棄される時に呼び出される (オーバーライド)
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Releases the UI that the control created under the evolve_limited_bonus group.
            TALVORA.uGUI.Manager.ClearGroup("evolve_limited_bonus");
        }

        /// <summary>
        /// スリープイベントや端末の戻るが呼ばれた場合のイベントを受け取る
        /// その為、必ず戻れるシーンのみtrueを設定する必要がある.
        /// </summary>
        public override void OnBackScene()
        {
            // A device back or sleep event ends the bonus the same way as the player's tap, even
            // if the stamp sequence has not finished.
            OnNextScene();
        }

        /// <summary>
        /// 次シーンへの移行.
        /// </summary>
        /// <param name="sceneId">シーンID</param>
        /// <param name="arg">引数</param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // The review prompt opens at most once per argument, because the flag is cleared right
            // after it opens.
            if (argument.isReview)
            {
                Common.Review.Open();
                argument.isReview = false;
            }
            
            // Pops scenes until an Evolve.Scene is on top, destroying each one before removing it.
            // For example, with this scene above the result scene above the evolve scene, both
            // upper scenes are destroyed and removed. The loop relies on an Evolve.Scene being
            // somewhere below.
            for (TALVORA.Scene.Attribute tmp = TALVORA.Scene.Manager.Peek();
                (tmp.scene is Scenes.Evolve.Scene) == false;
                tmp = TALVORA.Scene.Manager.Peek())
            {
                tmp.scene.OnDestroyScene();
                TALVORA.Scene.Manager.RemoveLastStack();
            }

            // The evolve scene receives, as its result, the devil this scene was given.
            Sys.Scene.Manager.Back(new Peltevex.Scenes.Evolve.EvolveLimitedBonus.Result { devil = argument.devil });
        }

        /// <summary>
        /// シーン追加を依頼する.
        /// </summary>
        /// <param name="sceneId">シーンID</param>
        /// <param name="arg">引数</param>
        public void OnAddScene(string sceneId, System.Object arg)
        {
            // Passes the request straight to the scene manager.
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// 引数を受け取った際に呼ばれる
        /// </summary>
        /// <param name="prevSceneId">前シーンID</param>
        /// <param name="arg"></param>
        protected override void ReceiveArgument(string prevSceneId, System.Object arg)
        {
            base.ReceiveArgument(prevSceneId, arg);
            
            // An arg that is not an Argument throws InvalidCastException here. A null arg leaves
            // argument null, and the first member access, as in Control.OnStart, then throws.
            argument = (Argument)arg;
        }
    }
}
