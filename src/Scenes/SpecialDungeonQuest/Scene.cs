/*
 * Runs the quest scene. ReceiveArgument and the ReceiveResult overloads fill the model and decide
 * whether Connect must fetch. Connect requests the list only when the model has no category or a
 * refetch is flagged, then picks the dungeon by id or falls back to the first one. Every later
 * lifecycle step returns early while the connection reports an error. OnAddScene adds scenes
 * through the scene manager, while OnNextScene changes scene or goes back with result_.
 */
using Peltevex.Http.Tutorial;
using TALVORA.uGUI;
using System;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.Scene;
using Peltevex.Game.SpecialDungeon;
using Peltevex.Http.SpecialDungeon;
using Peltevex.Scenes.BattleSpecialDungeonParty;
using Peltevex.Scenes.Drop;
using Peltevex.Scenes.ItemSimple;
using Peltevex.Scenes.SpecialDungeonHelper;
using Peltevex.Sys;
using Peltevex.Sys.Sound;
using BGM = Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SpecialDungeonQuest
{
	public class Scene : Base
	{
		Control	control_;
		Model	model_;
		Result	result_;
		/// <summary>
		/// Set when the argument has no dungeon or when returning from the Result scene.
		/// </summary>
		Boolean reconnect;

		//	Progress ID.
		private readonly uint ProgressID_Connect	= calcHash( "connect" );

		private Game.SpecialDungeon.Connect	connect_	= new Game.SpecialDungeon.Connect();



		/////////////////////////////////////////////// Public.

		public Scene()
		{
		}



		public override void OnInitScene()
		{
			control_.OnInit();

			this.Connect();
		}
		public override void OnStartScene()
		{
			if ( connect_.error )	return;

			BGM.Player.DownloadAndPlay( "bgm_drama_danger", false );

			control_.OnStart();
		}

		public override void OnStartControl()
		{
			if ( connect_.error )	return;

			enableBack	= true;
			control_.StartControl();
		}
		public override void OnStopControl()
		{
			if ( connect_.error )	return;

			enableBack	= false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			if ( connect_.error )	return;

			control_.OnEnd();

		}



		///	破棄時

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup( "special_dungeon_quest" );
			Game.SpecialDungeon.BG.Remove();
			Game.Chat.Control.Close();
		}

		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back( result_ );
		}

		public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null )
		{
			if( string.IsNullOrEmpty(sceneId) )
			{
				Sys.Scene.Manager.Back( result_ );
			}
			else
			{
				Sys.Scene.Manager.Change( sceneId, attr );
			}
		}
		/// <summary>
		/// Used for Drop, Setting, DevilSimple and ItemSimple, which are added through the scene
		/// manager's Add call.
		/// </summary>
		public void OnAddScene( string sceneId, System.Object arg = null )
		{
			Sys.Scene.Manager.Add( sceneId, arg );
		}


		/////////////////////////////////////////////// Private.

		private void ReceiveArgument( string prevSceneId, Argument arg )
		{
			model_.Initialize( arg.category, arg.dungeon, arg.igt );
			model_.SdCategory = arg.sdCategory;
			model_.DungeonID = arg.dungeonID;
			// Without a dungeon the scene has nothing to show, so Connect must fetch.
			if( arg.dungeon == null )	reconnect = true;
		}

		private void ReceiveResult( string prevSceneId, string resultSceneId, Scenes.Result.Result res )
		{
			// Returning from the Result scene forces the next Connect to fetch the list again.
			reconnect = true;
		}
		private void ReceiveResult( string prevSceneId, string resultSceneId, Scenes.SpecialDungeonHelper.Result res )
		{ 
			// These returns drop any pending tutorial data.
			model_.tutorial_data = null;
		}
		private void ReceiveResult( string prevSceneId, string resultSceneId, Scenes.BattleSpecialDungeonParty.Result res )
		{
			model_.tutorial_data = null;
		}
		private void ReceiveResult( string prevSceneId, string resultSceneId, Scenes.DevilUseRanking.Result res )
		{
			model_.tutorial_data = null;
		}

		private void Connect()
		{
			// Runs on every init, but sends a request only when the model lacks a category or a
			// refetch is flagged.
			if(model_.Category == null || reconnect){
			this.addProgress( ProgressID_Connect );

			// The request uses the stored SdCategory.
			connect_.RequestSpecialDungeonList( model_.SdCategory, _res =>
			{
				if( _res != null )
				{
					Game.PlayerInfo.Model.Setup( _res.usr );
					SCDungeon dungeon;
					// With DungeonID 0, the first dungeon in the response is used.
					if( model_.DungeonID != 0 ){
						// If no dungeon has that id, the first dungeon is used.
						dungeon = Array.Find( _res.dungeons, t => t.id == model_.DungeonID );
						if( dungeon == null )	dungeon = _res.dungeons[0];
					}
					else
					{
						dungeon = _res.dungeons[0];
					}

					// Tutorial data from the response is kept only if the model has none pending.
					model_.Initialize( _res.category, dungeon, _res.igt );
				}
				else
				{
					// With no response the player is sent back to the title, and the progress
					// entry is still marked done.
					Common.Static.ReturnTitle();
				}

				this.setDoneProgress( ProgressID_Connect );
			});
			}

		}

	}
}
