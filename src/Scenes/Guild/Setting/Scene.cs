/*
 * Lifecycle for the guild setting scene. OnInitScene sends a watch request for the guild id. The
 * start hook builds the view, and the control hooks toggle back and input together. Back is routed
 * to Control.Cancel, which confirms and then calls BackScene, and BackScene reaches the base back
 * behavior directly.
 */
using System;

using TALVORA.uGUI;
using TALVORA.Http;

using Peltevex.Http.Guild;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Setting
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		#region メンバ変数

		private Control control_ = null;

		private Model model_ = null;

		private Result result_ = null;

		#endregion

		#region シーンイベント

		public override void OnInitScene()
		{
			control_.OnInit();

			// Needs model_.info, which ReceiveArgument sets from the argument.
			Connect.RequestWatch(model_.info.id);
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
			// Clears the "guild_setting" UI group that the view and info view were created in.
			TALVORA.uGUI.Manager.ClearGroup("guild_setting");
		}
		#endregion

		#region 遷移条件

		/// <summary>
		/// 戻る押下時
		/// </summary>
		public override void OnBackScene()
		{
			// Back always asks for confirmation, even when nothing was edited, unlike the view's
			// cancel button.
			control_.Cancel();
		}

		/// <summary>
		/// 次のシーンに遷移
		/// </summary>
		public void OnNextScene(string sceneId = null, global::Peltevex.Sys.Scene.Attribute attr = null)
		{
			if(String.IsNullOrEmpty(sceneId))
			{
				global::Peltevex.Sys.Scene.Manager.Back(result_);
				return;
			}
			global::Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
		}

		/// <summary>
		/// ディフォルトポップアップなどなでシーンを重ねる
		/// </summary>
		/// <param name="sceneId">シーンＩＤ</param>
		/// <param name="arg">Argument</param>
		public void OnAddScene(string sceneId, System.Object arg)
		{
			global::Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		public void BackScene()
		{
			// Calls the base directly; calling the override above would open the confirmation
			// again.
			base.OnBackScene();
		}

		#endregion

		#region プライベートメソッド

		/// <summary>
		/// 受け取ったアーギュメント
		/// </summary>
		/// <param name="prevSceneId"></param>
		/// <param name="arg"></param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.info = arg.info;
			model_.isLeader = arg.isLeader;
		}
		#endregion
	}
}
