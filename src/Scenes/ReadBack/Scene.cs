/*
 * Runs the read-back scene through the scene manager's lifecycle callbacks, forwarding init,
 * start, control start and stop, and end to a Control object. Starting control enables the back
 * action and plays the map BGM before handing over; stopping disables back first. Destroying the
 * scene removes the menu background and clears the "read_back" UI group. OnNextScene either
 * returns to the previous scene with result_ or changes to a named scene.
 */
using Peltevex.Sound;
using System;

namespace Peltevex.Scenes.ReadBack
{
	/// <summary>
	/// シーンクラス.
	/// </summary>
	public class Scene : Common.Scene.Base
	{
		private Control			control_ = null;
		private Result			result_ = null;
		
	/* ----- LifeCycle ----- */
	
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnInitSceneWait()
		{
		}

		public override void OnStartScene()
		{
			control_.OnStart();
		}
		
		public override void OnStartSceneWait()
		{
		}
		
		public override void OnStartControl()
		{
			enableBack = true;
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_map");
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}
		
		public override void OnPrepareEndScene(bool isNextAddScene)
		{
		}
		
		public override void OnPrepareEndSceneWait()
		{
		}
		
		public override void OnEndScene()
		{
			control_.OnEnd();
		}
		
		protected override void OnOverrideDestroyScene()
		{
			Game.Menu.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup("read_back");
        }
	
		public override void OnBackScene()
		{
			base.OnBackScene();
		}

	/* ----- Function ----- */

		/// <summary>
		/// 次のシーンに変更.
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// 指定なしの時は前のシーンに戻る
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
		/// 指定したシーンを加算シーンとして動作させます.
		/// </summary>
		public void OnAddScene(string sceneId, object arg)
		{
			// Passes arg to the additive scene through the scene manager.
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// チャプター選択からリザルトを戻す.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Chapter.Result res)
		{
		}

	}
}
