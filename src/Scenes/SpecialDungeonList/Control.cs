/*
 * Drives the dungeon list for one category. OnStart builds the view once and picks the info text;
 * when tutorial data exists it starts a drama whose taps go to the quest scene. StartControl wires
 * taps, unopened-dungeon handling and, for category type 1, the awaken command panel. Using an
 * item goes confirm dialog, then scene_.ConnectUseItem, then ConnectEnd(true); a timer expiry goes
 * StopControl, then ConnectUpdate after one second, then ConnectEnd(false). Each pause calls
 * StopControl first and StartControl when it ends, and ConnectEnd refreshes the view from the
 * model before control resumes.
 */
using UnityEngine;
using System;
namespace Peltevex.Scenes.SpecialDungeonList{
	using Http.SpecialDungeon;
	using Peltevex.Http.Quest;
	using Peltevex.Http.Tutorial;
	using Peltevex.Http.Item;

	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;
		private Result result_;
		private View view_;
		private Common.UI.ButtonBack	btnBack_;
		/// <summary>
		/// Taken from the view when tutorial data exists; SetTutorialName and OnTutorialTap read
		/// its name and id.
		/// </summary>
		private SCDungeon tutorial_dungeon;

		/// <summary>
		/// Dungeon ids that SetTutorialName maps to the item word set for the tutorial text.
		/// </summary>
		const int DUNGEON_TYPE_LIGHT = 203;
		const int DUNGEON_TYPE_DARK = 204;
		const int DUNGEON_TYPE_NEUTRAL = 205;
		const int DUNGEON_TYPE_LAW = 206;
		const int DUNGEON_TYPE_CHAOS = 207;

		private Common.UI.Dialog.View dialog_;
		private Game.Item.ConfirmDialog check_dialog;

		public Control(){}

		public void OnInit(Game.SpecialDungeon.Connect connect)
		{
		}

		public void OnStart()
		{
			// メインメニュー表示(マップ用)
			Game.MainMenu.Control.Open( Game.MainMenu.Scene.Map);
			Game.Chat.Control.Create( Game.Chat.Scene.Normal );
			Game.SpecialDungeon.BG.Create();

			if( this.view_ == null ){
				bool is_sp_open = false;
				// Special dungeons are shown open while an event runs or the awaken command
				// timestamp is above zero.
				if (model_.Is_event || model_.Awaken_command_ts > 0)
				{
					is_sp_open = true;
				}

				this.view_ = View.Create( model_.Category, model_.Dungeons, is_sp_open );
				var text = string.Empty;
				// CategoryID 1 and 2 get their own info text; any other category gets an empty
				// string.
				switch (model_.CategoryID)
				{
				case 1:
					text = TALVORA.Text.Manager.GetText("special_dungeon_list_info_awaken");
					break;
				case 2:
					text = TALVORA.Text.Manager.GetText("special_dungeon_list_info_magatama");
					break;
				default:
					break;
				}
				Common.UI.InfoView.Create(text, "special_dungeon_list");

				this.btnBack_ = Common.UI.ButtonBack.Create( this.view_.transform );

				Game.PlayerInfo.ResourceView.Create( Game.PlayerInfo.ResourceView.TrsType.DevilBuster, this.view_.transform, TALVORA.uGUI.Layer.Overlay );

				if( model_.igt != null )
				{
					view_.TutorialSetup( model_.igt.id );
					tutorial_dungeon = this.view_.Igt_dungeon;
					// Tutorial 401 also sets the dungeon name and item text before its drama; 402
					// starts a different drama; other ids only set up the view.
					switch( model_.igt.id )
					{
					case 401:
						SetTutorialName();
						Game.Drama.ViewOnDrama.Create(model_.igt, "003", null, OnTutorialTap);
						break;
					case 402:
						Game.Drama.ViewOnDrama.Create(model_.igt, "001", null, OnTutorialTap);
						break;
					}
				}
			}
		}

		public void StartControl()
		{
			this.btnBack_.onClick = () => {
				this.result_.igt = null;
				this.scene_.OnBackScene();
			};
			// Passes the category, the tapped dungeon and the tutorial data on to the quest scene;
			// Backable lets that scene return here.
			this.view_.onClick = ( dungeon ) => {
				Peltevex.Scenes.SpecialDungeonQuest.Argument argument = new Peltevex.Scenes.SpecialDungeonQuest.Argument(
					this.model_.Category,
					dungeon, dungeon.name,
					model_.Category.type,
					dungeon.id,
					model_.igt);

				var attr = Sys.Scene.Attribute.Backable;
				attr.arg = argument;
				this.scene_.OnNextScene( "SpecialDungeonQuest", attr );
			};

			this.view_.onInvalid = () => {
				// A tap on an unopened dungeon offers to use an item if at least one is held; with
				// zero it only shows a flying text.
				if( 0 < model_.Item_num )
				{
					CreateUseCheckDialog(new System.Action(onUseAwakenCommand), false);
				}
				else
				{
					Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText("special_dungeon_not_open") );
				}
			};

			this.view_.onClickAwakenCommand = () => 
			{
				CreateUseCheckDialog(new System.Action(onUseAwakenCommand), true);
			};

			this.view_.onInvalidAwakenCommand = () => 
			{
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText("special_dungeon_not_have_item") );
			};

			// 超越のみ使用
			if( model_.Category.type == 1 )
			{
				// During an event the panel uses the event timestamp; otherwise it uses the awaken
				// command timestamp.
				long ts;
				if (model_.Is_event)
				{
					ts = model_.Event_ts;
				}
				else
				{
					ts = model_.Awaken_command_ts;
				}
				view_.SetupAwakenCommand(model_.Is_event, model_.Item_num, ts);
			}
			else
			{
				view_.CloseAwakenCommand();
			}

			// On a timer expiry input stops and a refresh runs one second later; Invoke finds
			// ConnectUpdate by its name, so the two must stay in step.
			view_.onTimeout = () => {
				StopControl();
				Invoke("ConnectUpdate", 1);
			};

			Game.Chat.Control.EnableControl();
		}

		public void OnTutorialTap( string tag )
		{
			// Only the tags for nodes 0 and 2 act; both end the drama and send the tutorial
			// dungeon to the quest scene the same way a normal tap does.
			switch( tag )
			{
			case "tutorial_tgt_node_0":
			case "tutorial_tgt_node_2":
				Game.Drama.ViewOnDrama.End();
				//出撃
				Peltevex.Scenes.SpecialDungeonQuest.Argument argument = new Peltevex.Scenes.SpecialDungeonQuest.Argument(
					this.model_.Category,
					tutorial_dungeon, tutorial_dungeon.name,
					model_.Category.type,
					tutorial_dungeon.id,
					model_.igt);

				var attr = Sys.Scene.Attribute.Backable;
				attr.arg = argument;
				this.scene_.OnNextScene( "SpecialDungeonQuest", attr );
				break;
			}
		}

		public void StopControl()
		{
			this.btnBack_.onClick = null;
			this.view_.onClick = null;
			this.view_.onClickAwakenCommand = null;
			view_.onTimeout = null;
			Game.Chat.Control.DisableControl();
		}

		public void OnEnd()
		{
		}

		private void ConnectUpdate()
		{
			scene_.ConnectUpdate(() => ConnectEnd(false));
		}

		private void SetTutorialName()
		{
			TALVORA.Text.Manager.SetSystemData( "dungeon_name", tutorial_dungeon.name );
			string item = string.Empty;
			// Ids outside 203 to 207 leave the item text empty.
			switch( tutorial_dungeon.id )
			{
			case DUNGEON_TYPE_LIGHT:
				item = "Light";
				break;
			case DUNGEON_TYPE_DARK:
				item = "Dark";
				break;
			case DUNGEON_TYPE_NEUTRAL:
				item = "Neutral";
				break;
			case DUNGEON_TYPE_LAW:
				item = "Law";
				break;
			case DUNGEON_TYPE_CHAOS:
				item = "Chaos";
				break;
			}
			TALVORA.Text.Manager.SetSystemData( "dungeon_item", item );
		}

		private void CreateUseCheckDialog(System.Action callback, bool tap_flg)
		{
			// Input stops while the dialog is open. Both dialog buttons destroy the dialog and
			// clear check_dialog; closing restarts control through onCloseDialog, and agreeing
			// runs the callback instead.
			StopControl();
			var item_data = Common.Context.FindItem( 3200 );
			// The text names item 3200 and a count of one; the dialog also receives the held item
			// count.
			var text = TALVORA.Text.Manager.GetText( "item_list_use_check", item_data.name, 1 );
			check_dialog = Peltevex.Game.Item.ConfirmDialog.Create(item_data, 0, text, 1, this.model_.Item_num, false, 0, "special_dungeon_list");
			check_dialog.onClickAgree = () => {
				GameObject.Destroy( check_dialog.gameObject );
				check_dialog = null;
				if( callback != null )
				{
					callback();
				}
			};
			check_dialog.onClickClose = () => {
				GameObject.Destroy( check_dialog.gameObject );
				check_dialog = null;
				onCloseDialog(0);
			};
		}

		private void onCloseDialog(int status)
		{
			// Only status 0 restarts control, and the one caller passes 0.
			if( status == 0 )
			{
				StartControl();
			}
		}

		private void onUseAwakenCommand()
		{
			scene_.ConnectUseItem(() => ConnectEnd(true));
		}

		private void ConnectEnd(bool is_use_item)
		{
			// The panel and open state are recomputed from the model that the request just
			// refreshed, and then the lines are rebuilt.
			if( model_.Category.type == 1 )
			{
				long ts;
				if (model_.Is_event)
				{
					ts = model_.Event_ts;
				}
				else
				{
					ts = model_.Awaken_command_ts;
				}
				view_.SetupAwakenCommand(model_.Is_event, model_.Item_num, ts);
			}
			bool is_sp_open = false;
			if (model_.Is_event || model_.Awaken_command_ts > 0)
			{
				is_sp_open = true;
			}
			view_.Refresh(model_.Category, model_.Dungeons, is_sp_open);
			// After an item is used, a message is shown and either closing path restarts control;
			// a plain refresh restarts control at once.
			if( is_use_item )
			{
				new Common.UI.Dialog.Control(	null,
					TALVORA.Text.Manager.GetText( "special_dungeon_use_awaken_command_used" ),
					()=>{ StartControl(); },
					(i)=>{ StartControl(); },
					Common.UI.Dialog.Size.S, new Common.UI.Dialog.Button[]{ Common.UI.Dialog.Button.Close } );
			}
			else
			{
				StartControl();
			}
		}

	}
}
