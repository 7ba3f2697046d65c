using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

// 学習結果シーン.
namespace Peltevex.Scenes.Learn.LearnResult
{
    /// <summary>
    /// Scene wrapper for the skill learn result. It keeps the Argument, forwards lifecycle calls to
    /// Control, and restarts the fusion BGM when the scene ends. Back and close both unwind the
    /// stack to the learn scene and return a Result holding resultDevil.
    /// </summary>
    public class Scene : Base
    {
        // パラメーターリスト.
        public Argument argument;

        // 各コントロール.
        private Control control_;

        // constructor.
        public Scene()
        { }

        /// 初期化.
        public override void OnInitScene()
        {
            // コントロール初期化.
            control_.OnInit();
        }
        // 開始.
        public override void OnStartScene()
        {

            // コントロール開始.
            control_.OnStart();
        }

        // コントロール開始.
        public override void OnStartControl()
        {
            
            // Back works only while control is active.
            enableBack = true;

            control_.StartControl();
        }

        // コントロール終了.
        public override void OnStopControl()
        {

            enableBack = false;

            control_.StopControl();
        }

        // 終了.
        public override void OnEndScene()
        {
            // コントロール終了.
            control_.OnEnd();

            // BGM再開
            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
        }

        /// <summary>
        /// シーン削除.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Removes the view, info panel and message UI in "learn_result", along with the
            // "devil" group.
            TALVORA.uGUI.Manager.ClearGroup("learn_result");
            TALVORA.uGUI.Manager.ClearGroup("devil");
        }

        /// <summary>
        /// 戻るボタン.
        /// </summary>
        public override void OnBackScene()
        {

            // Pressing back behaves like closing the result.
            this.OnLearnNextScene();
        }

        /// <summary>
        /// 学習に戻る.
        /// </summary>
        public void OnLearnNextScene()
        {

            // 学習シーンまで戻る
            for (var stack = TALVORA.Scene.Manager.Peek(); !(stack.scene is Peltevex.Scenes.Learn.Scene); stack = TALVORA.Scene.Manager.Peek() )
            {
                // Every scene above the learn scene is destroyed and popped. A Learn.Scene must be
                // somewhere on the stack for the loop to stop.
                stack.scene.OnDestroyScene();
                TALVORA.Scene.Manager.RemoveLastStack(1);
            }

            // 次のシーンへ.
            Sys.Scene.Manager.Back(
                new Scenes.Learn.LearnResult.Result()
                {
                    devil = this.argument.resultDevil,
                },
                null);
        }
        /// <summary>
        /// 胎教へ戻る
        /// </summary>
        public void OnNextSceneTutorial() {
            // Tutorial runs leave to Facility and cannot return.
            Sys.Scene.Manager.Change("Facility", Sys.Scene.Attribute.NoReturn);
        }

        /// <summary>
        /// 情報表示
        /// </summary>
        /// <param name="sceneId"></param>
        /// <param name="arg"></param>
        public void OnAddScene(string sceneId, System.Object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        // 引数受け取り.
        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            base.ReceiveArgument(prevSceneId, arg);

            // The cast throws if arg is not a LearnResult.Argument.
            this.argument = (Argument)arg;
        }
    }
}
