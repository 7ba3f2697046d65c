/*
 * Scene lifecycle for the title screen: the scene framework's Base callbacks are forwarded to the
 * Control, which receives this scene's Connect when it starts. Init resets the login and return
 * flags and prepares the scene manager before Control.OnInit runs. Control start and stop toggle
 * back handling together with the title buttons, and the two public helpers let Control change or
 * stack scenes by id.
 */
using System;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game;
using Peltevex.Sys.Scene;
using UnityEngine;

namespace Peltevex.Scenes.Title
{
	public class Scene : global::Peltevex.Common.Scene.Base
	{
		private Connect connect_ = new Connect();
		private Control control_;

		public override void OnInitScene()
		{
			Static.isReturnInit = false;
			global::Peltevex.Common.Context.isLogin = false;
			global::Peltevex.Sys.Scene.Manager.Initialize();
			// When the delete-voice-automatically preference is on, the cached drama voice data is
			// removed each time the title initializes.
			if(Static.getPrefBool(Static.PrefKey.DeleteVoiceAuto))
				global::TALVORA.Ab.Manager.RemoveCacheFile(global::TALVORA.Ab.Manager.GetDataTag("drama_voice"));
			control_.OnInit();
			global::TALVORA.Common.Singleton<global::TALVORA.NoahPass.Noah.Manager>.Instance.OpenBanner();
		}

		public override void OnStartScene()
		{
			control_.OnStart(connect_);
		}

		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
			global::Peltevex.Common.Static.isReturnTitle = false;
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
			global::TALVORA.uGUI.Manager.ClearGroup("title");
		}
		
		public override void OnBackScene()
		{
			// The second OkCancel button quits the application. Base back handling still runs
			// after the dialog is shown.
			Button[] btns = Button.OkCancel;
			btns[1].onClick = delegate {
				global::UnityEngine.Application.Quit();
			};
			new Peltevex.Common.UI.Dialog.Control(null, global::TALVORA.Text.Manager.GetText("title_back_msg"), null, null, Peltevex.Common.UI.Dialog.Size.S, btns);
			base.OnBackScene();
		}
		
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty id means going back instead of changing scene.
			if(string.IsNullOrEmpty(sceneId))
			{
				global::Peltevex.Sys.Scene.Manager.Back(null);
			}
			else
			{
				global::Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			global::Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
	}
}
