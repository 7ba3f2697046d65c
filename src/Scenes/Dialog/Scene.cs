/*
 * Scene wrapper for the dialog that forwards lifecycle hooks to the control. It switches back
 * input on when the control starts and off when it stops, and returns to the previous scene with
 * the result.
 */
using UnityEngine;
using TALVORA.Touch;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Dialog
{
	public class Scene : Common.Scene.Base
	{
		private Control 			control_;
		private Model 				model_;
		private Result 				result_;

		public override void OnInitScene()
		{
			this.control_.OnInit();
		}

		public override void OnStartScene()
		{
			this.control_.OnStart();
		}

		public override void OnStartControl()
		{
			base.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl()
		{
			base.enableBack = false;
			this.control_.StopControl();
		}

		public override void OnEndScene()
		{
			this.control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			this.control_.OnOverrideDestroy();
		}

		public override void OnBackScene()
		{
			// Back input is honoured only when the caller allowed it; otherwise the back key
			// leaves the dialog open.
			if (this.model_.enableBack)
			{
				this.control_.OnBack();
			}
		}

		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			// A null or empty id pops this scene and hands the result to the previous one.
			if(string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(this.result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void Close(int idx = -1)
		{
			this.control_.Close(idx);
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			this.model_.Initialize(arg.title, arg.msg, arg.size, arg.closed, arg.enableBack, arg.buttons);
		}
	}
}
