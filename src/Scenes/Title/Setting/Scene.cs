/*
 * Scene wrapper for the graphics settings screen: framework callbacks go to its Control, and back
 * handling is enabled only while control is active. Back returns to the previous scene through the
 * scene manager.
 */
using System;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Title.Setting
{
	public class Scene : global::Peltevex.Common.Scene.Base
	{
		private Control control_;
		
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
			global::TALVORA.uGUI.Manager.ClearGroup("setting");
		}

		public override void OnBackScene()
		{
			global::Peltevex.Sys.Scene.Manager.Back();
		}

		public void OnNextScene(string sceneId = null, global::Peltevex.Sys.Scene.Attribute attr = null)
		{
			// A null or empty id goes back; otherwise the manager changes to that scene with the
			// given attributes.
			if(string.IsNullOrEmpty(sceneId))
			{
				global::Peltevex.Sys.Scene.Manager.Back(null);
			}
			else
			{
				global::Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}
	}
}
