/*
 * Scene wrapper for the graphics settings screen. Its lifecycle calls go straight to the control,
 * and going back triggers a save, so the scene is left only after a successful save or a quit from
 * the failure dialog.
 */
using TALVORA.uGUI;
using System;
using Peltevex.Http;
using Peltevex.Common.Scene;
using Peltevex.Game.Setting;
using Peltevex.Http.Setting;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.SpecialDungeonQuest.Setting
{
	public class Scene : Base
	{
		Control		control_;

		/////////////////////////////////////////////// Public.

		public Scene()
		{
		}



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
			enableBack	= true;
			control_.StartControl();
		}
		public override void OnStopControl()
		{
			enableBack	= false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			control_.OnEnd();
		}


		///	破棄時
		protected override void OnOverrideDestroyScene()
		{
			// Clears the "setting" UI group.
			TALVORA.uGUI.Manager.ClearGroup( "setting" );
		}

		/// <summary>
		///	戻る.
		/// </summary>
		public override void OnBackScene()
		{
			// Back does not leave directly; the control saves first and leaves afterwards.
			control_.ConnectSave();
		}


		/// <summary>
		///	次のシーンへ.
		/// </summary>
		public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null )
		{
			if( string.IsNullOrEmpty(sceneId) )
			{
				// Goes back with no result.
				Sys.Scene.Manager.Back( null );
			}
			else
			{
				Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		public void ConnectSave( SCSetting setting_data , System.Action< bool > success )
		{
			Game.Setting.Connect.RequestSettingSave( setting_data, ( SettingSaveResponse _res ) =>
			{
				if( success != null )
				{
					// Any non-null response counts as success.
					success( _res != null );
				}
			} );
		}
	}
}
