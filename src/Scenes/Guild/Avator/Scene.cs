/*
 * Runs the avator scene lifecycle, forwarding each phase to Control and toggling enableBack with
 * control state. ReceiveArgument initializes the model before OnStartScene builds the view. The
 * two ReceiveResult overloads are told apart by result type: one for sort filter, one for devil
 * detail.
 */
using TALVORA.uGUI;
using Peltevex.Common.Scene;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Scenes.SortFilter;

namespace Peltevex.Scenes.Guild.Avator
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control				control_;
		private Model				model_;
		private Result				result_;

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
			// Set before StartControl, so Control's tutorial check can turn it back off.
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
			// Clears the "guild_avator" UI group, which the list view and InfoView joined in
			// Control.OnStart.
			TALVORA.uGUI.Manager.ClearGroup("guild_avator");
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
				// Goes back with result_, which Control fills only after a successful set.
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
			// Passes Grade and Descend explicitly, the same values as Initialize's defaults.
			model_.Initialize(arg.avator, arg.avatorList, arg.igt, Peltevex.Game.Guild.DevilList.Model.Sort.Grade, Peltevex.Game.Guild.DevilList.Model.Order.Descend);
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			model_.SortIndex = (Peltevex.Game.Guild.DevilList.Model.Sort)res.sortIndex;
			model_.SetOrder(res.ascend);

			// The key and direction are set first, so SortExec re-sorts with the new choice.
			model_.SortExec();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
		{
			// Returning from devil detail clears isUpdateView, so the next OnStart only updates
			// the sort label.
			model_.isUpdateView = false;
		}

	}
}
