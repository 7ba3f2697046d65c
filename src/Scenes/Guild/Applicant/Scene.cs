/*
 * Runs the scene lifecycle for the applicant screen, forwarding each phase to Control and toggling
 * enableBack with control state. ReceiveArgument fills the model before OnStartScene builds the
 * view. Sort filter choices arrive through ReceiveResult. The watch request is sent at init with
 * the guild id taken from the model.
 */
using TALVORA.uGUI;
using Peltevex.Common.Scene;
using Peltevex.Scenes.Guild;
using Peltevex.Scenes.SortFilter;

namespace Peltevex.Scenes.Guild.Applicant
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control				control_;
		private Model				model_;
		private Result				result_;

		public override void OnInitScene()
		{
			control_.OnInit();

			// Relies on ReceiveArgument having already set guildId.
			Connect.RequestWatch(model_.guildId);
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
			// Back input is enabled only while Control has its handlers wired.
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
			// Clears the "guild_member" UI group, which InfoView joined in Control.OnStart.
			TALVORA.uGUI.Manager.ClearGroup("guild_member");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		//*************************************************
		// 外部とやりとり
		//*************************************************
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId) == true)
			{
				// Without a scene id, the scene goes back and hands result_ to the previous scene.
				Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId,attr);

			}
		}

		public void OnAddScene(string sceneId, object arg)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}



		//*************************************************
		// 外部からのアクセスから呼ばれる
		//*************************************************
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Initialize loads and sorts the list using the saved order pref. guildId and
			// memberMax are set afterwards.
			model_.Initialize(arg.applicants);
			model_.guildId	= arg.guildId;
			model_.memberMax	= arg.memberMax;
		}

		private void ReceiveResult(string prevSceneID, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			// The key and direction are both set before SortExec, so the re-sort uses the new
			// choice.
			model_.SortIndex = (Model.Sort)res.sortIndex;
			model_.SetOrder(res.ascend);

			model_.SortExec();
		}



	}
}
