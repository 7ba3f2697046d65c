/*
 * The scene object for the game-over screen. Create queues it with the scene manager under Name,
 * the lifecycle overrides forward to Control, and the received Argument is handed to Control. On
 * start it downloads and plays the bgm_gd track before Control builds its view. On destroy it
 * clears the whole gameover UI group.
 */
using UnityEngine;
using Peltevex.Sys.Scene;
using Peltevex.Utility;
using TALVORA.uGUI;
using Peltevex.Game;

namespace Peltevex
{
	namespace Scenes.Battle.GameOver
	{
		public class Scene : Peltevex.Common.Scene.Base
		{
			public const string Name = "Battle.GameOver";

            private Control control_;

            public Scene()
            {

            }

            public static void Create(Argument arg)
            {
                Sys.Scene.Manager.Add(Name, arg);
            }

            // @0
            public override void OnInitScene()
            {
                this.control_.OnInit();
                Peltevex.Game.Chat.Control.CloseChatLog();
            }
            
            // @1
            public override void OnStartScene()
            {
                Sys.Sound.BGM.Player.DownloadAndPlay("bgm_gd");
                this.control_.OnStart();
            }
            
            // @2
            public override void OnStartControl()
            {
                // Back input is enabled in both the start-control and stop-control callbacks.
                enableBack = true;
                this.control_.StartControl();
            }
            
            // @3
            public override void OnStopControl()
            {
                enableBack = true;
                this.control_.StopControl();
            }

            // @4
            public override void OnEndScene()
            {
                this.control_.OnEnd();
            }

            // @5
            protected override void OnOverrideDestroyScene()
            {
                // シーン全体のグループとして削除
                TALVORA.uGUI.Manager.ClearGroup(Const.GroupName);
            }

            // ３Ｄ側で呼び出す
            // @6
            public override void OnBackScene()
            {

            }

            /// <summary>
            /// Control calls this with no arguments, which goes back to the previous scene; passing
            /// a scene id switches to that scene with attr instead.
            /// </summary>
            public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
            {
                if (string.IsNullOrEmpty(sceneId))
                {
                    Sys.Scene.Manager.Back();
                }
                else
                {
                    Sys.Scene.Manager.Change(sceneId, attr);
                }
            }

            /// <summary>
            /// Lets the base class record the argument before Control stores it in its model.
            /// </summary>
            private void ReceiveArgument(string prevSceneId, Argument arg)
            {
                base.ReceiveArgument(prevSceneId, arg);

                this.control_.SetArg(arg);
            }
        }
    }
}
