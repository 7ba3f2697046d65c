/*
 * Runs the special dungeon list scene. On init it hands the shared connection to the control and
 * requests the list for the model's category, registering a progress entry that the response
 * callback marks done. A non-null response sets up player info and fills the model; a null one
 * returns to the title. When that first request fails, the later control and end steps are
 * skipped. ConnectUpdate and ConnectUseItem reuse the same connection to refresh the model and
 * call back only on a non-null response, and every back navigation hands result_ to the scene
 * manager.
 */
using TALVORA.uGUI;
using TALVORA.Scene;
using System;
using System.Collections.Generic;
using Peltevex.Common.Scene;
using Peltevex.Game.Recover;
using Peltevex.Http;
using Peltevex.Http.SpecialDungeon;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using BGM = Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SpecialDungeonList
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		Control	control_;
		Model	model_;
		Result	result_;

		//	Progress ID.
		private readonly uint ProgressID_Connect	= calcHash( "connect" );

		/// <summary>
		/// One connection object serves the initial load, later refreshes and item use; only the
		/// initial load's error gates the lifecycle steps.
		/// </summary>
		private Game.SpecialDungeon.Connect	connect_	= new Game.SpecialDungeon.Connect();
		//	初回通信のエラー状態.
		private bool	initError_	= false;



		/////////////////////////////////////////////// Public.

		public Scene()
		{
		}



		public override void OnInitScene()
		{
			// The control gets the connection before the first request starts, so both share one
			// connection object.
			control_.OnInit( connect_ );

			this.Connect();
		}
		public override void OnStartScene()
		{
			// Uses the connection's current error flag, so music and control start are skipped
			// after a failed request.
			if ( connect_.error )	return;

			BGM.Player.DownloadAndPlay( "bgm_drama_danger", false );

			control_.OnStart();
		}

		public override void OnStartControl()
		{
			if ( initError_ )	return;

			enableBack	= true;
			control_.StartControl();
		}
		public override void OnStopControl()
		{
			if ( initError_ )	return;

			enableBack	= false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			if ( initError_ )	return;

			control_.OnEnd();

		}



		///	破棄時

		protected override void OnOverrideDestroyScene()
		{
			Game.SpecialDungeon.BG.Remove();
			Game.Chat.Control.Close();
			TALVORA.uGUI.Manager.ClearGroup( "special_dungeon_list" );
		}

		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back( result_ );
		}

		public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null )
		{
			// A null or empty sceneId means going back with result_ rather than changing to
			// another scene.
			if( string.IsNullOrEmpty(sceneId) )
			{
				Sys.Scene.Manager.Back( result_ );
			}
			else
			{
				Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		public void ConnectUpdate( Action call_back )
		{
			// Fetches the list again for the current category. Only a non-null response updates
			// player info and the model and runs call_back. The progress entry is marked done
			// either way.
			connect_.RequestSpecialDungeonList( model_.CategoryID, _res => {
				if ( _res != null ) {
					Game.PlayerInfo.Model.Setup( _res.usr );
					model_.Initialize( _res );
					if ( call_back != null ) call_back();
				}

				this.setDoneProgress( ProgressID_Connect );
			} );
		}


		public void ConnectUseItem( Action call_back )
		{
			// On a non-null response the model is rebuilt from the returned item count, awaken
			// command time and dungeon list before call_back runs. A null response changes
			// nothing, and no progress entry is touched.
			connect_.RequestUseItem( _res => {
				if ( _res != null ) {
					model_.Initialize( _res.num, _res.time_awaken_comannd, _res.dungeons );
					if ( call_back != null ) call_back();
				}
			});
		}


		/////////////////////////////////////////////// Private.

		private void ReceiveArgument( string prevSceneId, Argument arg )
		{
			//	カテゴリをセット.
			model_.CategoryID	= arg.category;
			// Tutorial data passed in from the previous scene is stored on the model.
			model_.igt	= arg.igt;
		}

		private void ReceiveResult( string prevSceneId, string resultSceneId,SpecialDungeonQuest.Result res )
		{
			// Coming back from the quest scene, that scene's tutorial data replaces the model's,
			// and the model is flagged as a return from a quest.
			model_.igt	= res.tutorial_data;
			model_.is_return_quest	= true;
		}

		private void Connect()
		{
			// Registered before the request, so the scene flow waits until the callback marks it
			// done.
			this.addProgress( ProgressID_Connect );

			connect_.RequestSpecialDungeonList(model_.CategoryID, _res =>
			{
				// The error flag is copied before anything else, so the lifecycle gates see the
				// outcome of this first request.
				initError_	= connect_.error;
				if( _res != null )
				{
					Game.PlayerInfo.Model.Setup( _res.usr );
					model_.Initialize( _res );
				}
				else
				{
					// With no response the player is sent back to the title, but the progress
					// entry is still marked done below.
					Common.Static.ReturnTitle();
				}

				this.setDoneProgress( ProgressID_Connect );
			});
		}

	}
}
