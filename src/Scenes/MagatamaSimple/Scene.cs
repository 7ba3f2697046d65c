/*
 * Runs the scene that shows one magatama's detail popup. ReceiveArgument copies the argument into
 * the Model, and the lifecycle hooks forward to Control. OnNextScene either returns with result_
 * or changes scene. The back key is routed through Control to close the view, and the scene change
 * follows through the view's onClosed.
 */
using System;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Magatama;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.MagatamaSimple
{
	public class Scene : Common.Scene.Base
	{
		private Control control_;
		private Model model_;
		private Result result_;

		public Scene()
		{}

		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart();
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

		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("magatama_simple");
		}

		public override void OnBackScene()
		{
			// Closes the view rather than leaving at once; the return happens when the view later
			// invokes onClosed.
			control_.OnBack();
		}

		//============================================================
		// 他のシーンへ
		// シーン開始呼び出し
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty id returns to the previous scene with result_.
			if(string.IsNullOrEmpty(sceneId))
			{
				Manager.Back(result_);
			}
			else
			{
				Manager.Change(sceneId, attr: attr);
			}
		}

		// シーン開始呼び出し
		public void OnAddScene(string sceneId, object arg = null)
		{
			Manager.Add(sceneId, arg);
		}

		//============================================================
		// 前シーンからの引数受け取りメソッド

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			this.model_.mgtm = arg.mgtm;
			this.model_.isSell = arg.isSell;
			this.model_.isDefaultSell = arg.isDefaultSell;
		}
	}
}
