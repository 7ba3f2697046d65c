//
// 進化結果シーン
//
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

using UnityEngine;

namespace Peltevex.Scenes.Evolve.EvolveResult
{
	/// <summary>
	/// 進化結果シーン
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
        /// シーンが終了する．全てのシーンのOnPrepareEndSceneが呼ばれた後に呼ばれます.
        /// </summary>
        public override void OnEndScene()
		{
			control_.OnEnd();

            // The BGM is changed when the result scene ends, whichever path it leaves by.
            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
        }

        /// <summary>
        /// APPEND：シーン終了で破棄される時に呼び出される (オーバーライド)
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("evolve_result");
        }
        
        /// <summary>
        /// スリープイベントや端末の戻るが呼ばれた場合のイベントを受け取る
        /// その為、必ず戻れるシーンのみtrueを設定する必要がある.
        /// </summary>
        public override void OnBackScene()
		{
			// As the close button does, a limited bonus is shown first and its scene returns to evolve.
			if (argument.limited_bonus != null)
			{
				OnNextScene("Evolve.EvolveLimitedBonus", new Peltevex.Scenes.Evolve.EvolveLimitedBonus.Argument(argument.resultDevil, argument.limited_bonus, argument.isReview));
				return;
			}
			OnEvolveNextScene();
		}

		/// <summary>
		/// 次シーンへの移行.
		/// </summary>
		/// <param name="sceneId">シーンID</param>
		/// <param name="arg">引数</param>
		public void OnNextScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// 次シーン(進化)への移行.
		/// </summary>
		public void OnEvolveNextScene()
		{
            if (argument.isReview)
            {
                Common.Review.Open();
                argument.isReview = false;
            }

            // Unwinds the stack down to the evolve scene before Back. If no Scenes.Evolve.Scene is
            // on the stack, the loop does not stop there.
            for (TALVORA.Scene.Attribute tmp = TALVORA.Scene.Manager.Peek();
				(tmp.scene is Scenes.Evolve.Scene) == false;
				tmp = TALVORA.Scene.Manager.Peek())
			{
				tmp.scene.OnDestroyScene();
				TALVORA.Scene.Manager.RemoveLastStack();
			}

			Peltevex.Sys.Scene.Manager.Back(new Peltevex.Scenes.Evolve.EvolveResult.Result { devil = argument.resultDevil });
		}

        /// <summary>
        /// チュートリアル用のシーンへの移行
        /// </summary>
        public void OnNextSceneTutorial()
        {
            Peltevex.Sys.Scene.Manager.Change("Facility", Peltevex.Sys.Scene.Attribute.NoReturn);
        }

		/// <summary>
		/// 引数を受け取った際に呼ばれる
		/// </summary>
		/// <param name="prevSceneId">前シーンID</param>
		/// <param name="arg"></param>
		protected override void ReceiveArgument(string prevSceneId, System.Object arg)
		{
			base.ReceiveArgument(prevSceneId, arg);

			argument = (Argument)arg;
		}
	}
}
