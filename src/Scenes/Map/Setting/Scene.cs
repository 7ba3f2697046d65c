/*
 * A thin settings scene that passes lifecycle calls through to its Control and enables back only
 * while control is active. Back starts a save instead of leaving at once. ConnectSave sends the
 * settings and reports success as a non-null response; OnNextScene returns with result_ or changes
 * to a named scene.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys;
using Peltevex.Sys.Scene;
using Peltevex.Common;
using Peltevex.Http.Setting;
using Peltevex.Game;
namespace Peltevex.Scenes.Map.Setting
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control control_ = null; 

		private Result result_ = null; 

		public Scene() : base()
		{
		}
		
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
			this.enableBack = true;
			this.control_.StartControl();
		}
		
		public override void OnStopControl()
		{
			this.enableBack = false;
			this.control_.StopControl();
		}
		
		public override void OnEndScene()
		{
			this.control_.OnEnd();
		}
		
		protected override void OnOverrideDestroyScene()
		{
			// "setting" is the group that the settings View.Create uses, so the settings UI is
			// cleared along with the scene.
			TALVORA.uGUI.Manager.ClearGroup("setting");
		}
		
		public override void OnBackScene()
		{
			// Back does not leave directly; the scene leaves through OnNextScene only once the
			// save succeeds or the user gives up in the failure dialog.
			this.control_.ConnectSave();
		}
		
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		//設定情報送信
		public void ConnectSave(SCSetting setting_data, Action<bool> success)
		{
			// A null response counts as failure. The callback is optional, and when it is null the
			// result is dropped.
			Peltevex.Game.Setting.Connect.RequestSettingSave(setting_data, (SettingSaveResponse _res) => {
				if(success != null)
				{
					success( _res != null);
				}
			});
		}

	}
	
}
