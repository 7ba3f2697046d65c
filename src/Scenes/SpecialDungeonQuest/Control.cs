/*
 * Controls the special dungeon quest screen. OnStart opens the main menu and, the first time only,
 * builds the background, the view, an info header chosen by category, a back button and the
 * resource display. It then starts any tutorial drama matching the model's tutorial id and clears
 * that data. StartControl wires view events to scene navigation, adding scenes or changing to one,
 * and StopControl detaches most of them and closes an open dialog. OnQuest checks the player's AP
 * before moving to the helper or party scene.
 */
using System;
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Http.Quest;
using Peltevex.Http.User;
using Peltevex.Scenes.BattleSpecialDungeonParty;
using Peltevex.Scenes.Drop;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Scenes.DevilUseRanking;
using Peltevex.Scenes.ItemSimple;
using Peltevex.Scenes.Map;
using Peltevex.Scenes.SpecialDungeonHelper;
using Peltevex.Sys;
using Peltevex.Sys.Scene;
namespace Peltevex.Scenes.SpecialDungeonQuest
{
	using Dialog = Peltevex.Common.UI.Dialog;
	public class Control : MonoBehaviour
	{
		Scene						scene_;
		Model						model_;
		Result						result_;

		View						view_;

		ButtonBack					btnBack_;
		Dialog.View					dialog_;
		Game.MainMenu.Control mainMenu;

		/// <summary>
		/// Keeps the tutorial id after model_.tutorial_data is cleared at the end of OnStart,
		/// because TutorialEnd needs it later.
		/// </summary>
		int igt_id;

		public Control()
		{
		}



		public void	OnInit()
		{
		}
		public void	OnStart()
		{
			mainMenu = Game.MainMenu.Control.Open( Game.MainMenu.Scene.Map, null );
			// Later OnStart calls reuse the view but still reopen the main menu and the chat.
			if( view_ == null )
			{
				Game.SpecialDungeon.BG.Create();

				view_	= View.Create( model_.Category, model_.Dungeon );

				string areaName = string.Empty;
				// Any category not listed leaves areaName empty.
				switch( model_.SdCategory ){
				case 1:	//覚醒.
					areaName = TALVORA.Text.Manager.GetText( "special_dungeon_quest_info_awaken" );
					break;
				case 2:	//魔法珠.
					areaName = TALVORA.Text.Manager.GetText( "special_dungeon_quest_info_magatama" );
					break;
				case 3:	//隠し.
					areaName = TALVORA.Text.Manager.GetText( "special_dungeon_quest_info_secret" );
					break;
				case 4:	//謎カテ.
					areaName = TALVORA.Text.Manager.GetText( "special_dungeon_quest_info_hero" );
					break;
				case 8:	//蝕.
					areaName = TALVORA.Text.Manager.GetText( "special_dungeon_quest_info_eclipse" );
					break;
				case 10:// 極カテ.
					areaName = TALVORA.Text.Manager.GetText("special_dungeon_quest_info_kiwami");
					break;
				}

				Common.UI.InfoView.Create( areaName,"special_dungeon_quest");

				btnBack_		= ButtonBack.Create( view_.transform, null );
				Game.PlayerInfo.ResourceView.Create( Game.PlayerInfo.ResourceView.TrsType.DevilBuster,view_.transform,TALVORA.uGUI.Layer.Overlay,true );

				// Each tutorial id picks a drama and a step. Ids 491 and 455 wait until the view
				// reports that its list has finished updating.
				if( model_.tutorial_data != null ) {
					switch ( model_.tutorial_data.id ) {
						case 401:
							Game.Drama.ViewOnDrama.Create( model_.tutorial_data, "004", TutorialEnd );
							break;
						case 402:
							// Tutorial 402 plays only for category type 2.
							if( model_.Category.type == 2 ) {
								Game.Drama.ViewOnDrama.Create( model_.tutorial_data, "002", TutorialEnd );
							}
							break;
						case 491:
							var igt_data = model_.tutorial_data;
							// The hook is cleared first so the drama starts only once.
							view_.onTutorialUpdateListFinish = () => {
								view_.onTutorialUpdateListFinish = null;
								Game.Drama.ViewOnDrama.Create( igt_data, "004", ( bool is_skip ) => {
									TutorialEnd( is_skip );
								} );
							};
							break;
						case 455:
							var igt = model_.tutorial_data;
							view_.onTutorialUpdateListFinish = () => {
								view_.onTutorialUpdateListFinish = null;
								Game.Drama.ViewOnDrama.Create( igt, "001", ( bool is_skip ) => {
									TutorialEnd( is_skip );
								} );
							};
							break;

						case 451:
							// The data is copied to result_ because the model's copy is cleared
							// below, while TutorialMenuOpen and TutorialMenuJump read it from
							// result_.
							result_.tutorial_data = model_.tutorial_data;

							if ( mainMenu != null ) {
								mainMenu.SetButtonTag( Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0" );
							}

							Game.Drama.ViewOnDrama.Create( model_.tutorial_data, "001", TutorialMenuOpen );
							break;
					}
					// The id is saved before the data is cleared.
					igt_id = model_.tutorial_data.id;
					model_.tutorial_data		= null;
				}
			}
			Game.Chat.Control.Create( Game.Chat.Scene.Normal );
		}

		public void	StartControl()
		{
			btnBack_.onClick	= ()=>
			{
				// Going back clears the tutorial data so the previous scene receives none.
				result_.tutorial_data = null;
				scene_.OnBackScene();
			};

			view_.onQuest	= OnQuest;
			view_.onUseRanking = ( SCQuestSpecialDungeon quest ) =>
			{
				Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
				attr.arg= new DevilUseRanking.Argument( quest.usages,null );
				scene_.OnNextScene( "DevilUseRanking", attr );
			};
			view_.onUseRankingNone = () =>
			{
				// The dialog is kept so onCloseDialog or StopControl can destroy it.
				dialog_ = Dialog.View.Create( null, TALVORA.Text.Manager.GetText( "special_dungeon_use_ranking_data_none" ),onCloseDialog,Dialog.Size.S,TALVORA.uGUI.Layer.System, new Common.UI.Dialog.Button[ 1 ]{Dialog.Button.Close } );
			};
			view_.onDrop= dungeon=>
			{
				scene_.OnAddScene( "Drop", new Drop.Argument( dungeon.drop ) );
			};

			view_.onSetting= ()=>
			{
				scene_.OnAddScene( "SpecialDungeonQuest.Setting", null );
			};

			view_.onLongPressDevil	= ( SCDevil devil )=>
			{
				if( devil != null )
				{
					// A long press on an empty slot does nothing.
					scene_.OnAddScene( "DevilSimple", new Peltevex.Scenes.DevilSimple.Argument( 0, devil.uniq, true, false, false, true ));
				}
			};

			view_.onLongPressItem = ( SCPrize prize )=>
			{
				ShowItemDialog( prize );
			};

			Game.Chat.Control.EnableControl();
		}

		public void TutorialEnd( bool is_skip )
		{
			// Reports the end of the saved tutorial id, then removes that id from the context's
			// list.
			Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd( igt_id, is_skip,null,null,0 );
			Common.Context.RemoveInGameTutorialList( igt_id );
			model_.tutorial_data = null;
		}

		public void	StopControl()
		{
			btnBack_.onClick			= null;

			view_.onQuest				= null;
			view_.onDrop				= null;
			view_.onSetting				= null;
			view_.onLongPressDevil		= null;

			Game.Chat.Control.DisableControl();
			// Destroys any open ranking dialog.
			if( dialog_ != null )
			{
				Destroy(dialog_.gameObject);
			}
		}
		public void	OnEnd()
		{
		}


		///	クエストを開始.
		void	OnQuest( SCQuestSpecialDungeon quest )
		{
			SCUser	user	= Game.PlayerInfo.Model.User;

			// For example, with 10 AP and a quest costing 12, the AP recovery screen opens
			// instead.
			if( user.ap >= quest.ap )
			{
				// Remembers the chosen quest under a key built from the dungeon id.
				PlayerPrefs.SetInt( "QuestSpDungeonID_" + model_.Dungeon.id, quest.id );
				Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
				// Quests flagged is_hlp go to the helper scene, and all others go to the party
				// scene.
				if ( quest.is_hlp == true )
				{
					SpecialDungeonHelper.Argument igt_data = new SpecialDungeonHelper.Argument( model_.Dungeon , quest );
					attr.arg = igt_data;
					scene_.OnNextScene( "SpecialDungeonHelper", attr );
				}else
				{
					attr.arg = new Scenes.BattleSpecialDungeonParty.Argument( model_.Dungeon , quest ,quest.name ,null );
					scene_.OnNextScene( "BattleSpecialDungeonParty", attr );
				}
			}
			else
			{
				Game.Recover.Control.Create( Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Ap, null, true);
			}
		}

		void onCloseDialog( int status )
		{
			// Only status 0 destroys the dialog.
			if( status == 0 )	Destroy(dialog_.gameObject);
		}

		///	報酬ダイアログ起動.
		void ShowItemDialog( SCPrize prize )
		{
			switch( prize.type )
			{
				// Only prize types 2 and 3 open the item detail scene. Other types are ignored.
				case 2:
				case 3:
					scene_.OnAddScene( "ItemSimple", new Peltevex.Scenes.ItemSimple.Argument( prize ,false ));
					break;
			}
		}
		private void TutorialMenuOpen( bool is_skip )
		{
			if ( mainMenu != null ) {
				mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Open );
				mainMenu.SetButtonTag( Game.MainMenu.View.Type.Map, "tutorial_tgt_node_0" );
				// Opens the menu from code and moves the tutorial tag from the Open button to the
				// Map button.
				mainMenu.View.onClickOpen( true );
			}
			Game.Drama.ViewOnDrama.End();
			// Continues with step "002" using the tutorial data kept in result_.
			Game.Drama.ViewOnDrama.Create( result_.tutorial_data, "002", TutorialMenuJump );
		}
		private void TutorialMenuJump( bool is_skip )
		{
			Game.Drama.ViewOnDrama.End();
			if ( mainMenu != null ) {
				mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Map );
			}

			// Uses NoReturn with clearStack set, passing the tutorial data to the Map scene.
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
			attr.clearStack = true;
			attr.arg = new Map.Argument(
				null ,//Http.Map.SCQuickQuest  quick_quest
				null,//SCQuestStory quest
				0,//int id
				0,//int spot
				false,//bool resistance
				result_.tutorial_data,//SCInGameTutorial igt
				null,//SCPrize prize
				false,//bool tutorial_avoidance_flag
				true,
				false,
				-1,
				0
				);
			//シーンジャンプ
			Sys.Scene.Manager.Change( "Map", attr );
		}
	}
}
