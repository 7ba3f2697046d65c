/*
 * Drives the helper selection screen. OnStart opens the main menu and chat, then builds the view,
 * back button, resource view and info text the first time. On later starts it only reloads the
 * helper list if the model was re-sorted. StartControl wires the handlers: a locked helper shows a
 * dialog, and any other choice moves to BattleSpecialDungeonParty with the dungeon, quest and
 * helper. In auto play it goes there at once. StopControl unhooks the handlers and disables chat.
 */
using Peltevex.Http.Party;
using UnityEngine;


using System;
using TALVORA.uGUI;

namespace Peltevex.Scenes.SpecialDungeonHelper
{
	using Helper = Peltevex.Scenes.Helper;

	public class Control : MonoBehaviour
	{
		private Scene	scene_;
		private Model	model_;
		private Helper.View	view_;
		private Common.UI.ButtonBack	btnBack_;
		private TALVORA.Common.Mode	mode_;

		public Control(){}

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// メインメニュー表示(マップ用)
			Game.MainMenu.Control.Open( Game.MainMenu.Scene.Map );
			Game.Chat.Control.Create( Game.Chat.Scene.Normal );

			if( this.view_ == null ){
				Game.Party.BG.Create();

				this.view_ = Helper.View.Create( model_.Helpers, model_.HelperMax, model_.selectedHelper, model_.SortName, model_.IsAscend );
				Game.PlayerInfo.ResourceView.Create( Game.PlayerInfo.ResourceView.TrsType.DevilBuster, this.view_.transform, TALVORA.uGUI.Layer.Overlay );

				this.btnBack_ = Common.UI.ButtonBack.Create( this.view_.transform );
				// 助っ人がいるかどうか
				bool is_helper = false;
				// is_helper becomes true at the first unlocked helper; a null list, an empty list
				// or an all-locked list selects the "ng" message.
				if( this.model_.Helpers != null ){
					for( var i=0; i<this.model_.Helpers.Length; ++i ){
						if( !this.model_.Helpers[i].is_lock ){
							is_helper = true;
							break;
						}
					}
				}
				string text;
				if (is_helper)
				{
					text = "helper_msg_ok";
				}
				else
				{
					text = "helper_msg_ng";
				}

				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText(text), "helper");
				// The new view is already built in the current sort, so a pending re-sort flag is
				// cleared.
				this.model_.IsSort = false;
			}
			else if(model_.IsSort)
			{
				// IsSort asks an existing view to reload its helpers in the new order instead of
				// rebuilding the screen.
				this.view_.SetupHelper( model_.Helpers, model_.HelperMax, null );
				this.model_.IsSort = false;
			}

			// The sort label is updated on every start, whether or not anything was rebuilt.
			this.view_.ChangeSort( model_.SortName );

		}

		public void StartControl()
		{
			this.btnBack_.onClick = () => {
				// 戻る
				this.scene_.OnBackScene();
			};
			this.view_.onSort = () => {
				// Opens the sort filter as an added scene with the model's sort items, current
				// index and direction; the scene applies the result when it returns.
				var att = Scenes.SortFilter.Argument.Create( this.model_.sortItems, (int)this.model_.SortIndex, this.model_.IsAscend, 0, null );

				this.scene_.OnAddScene("SortFilter", att);
			};
			this.view_.onClickHelper = ( helper ) => {
				// 助っ人の場合
				if( helper != null && helper.is_lock ){
					new Common.UI.Dialog.Control(	null,
						TALVORA.Text.Manager.GetText("helper_lock_msg"),
						null, null,
						Common.UI.Dialog.Size.Auto, new Common.UI.Dialog.Button[]{ Common.UI.Dialog.Button.Close } );
				}
				else{
					var attr = Sys.Scene.Attribute.Backable;
					attr.arg = new Scenes.BattleSpecialDungeonParty.Argument(this.model_.Dungeon, this.model_.Quest, this.model_.Quest.name, helper);
					this.scene_.OnNextScene( "BattleSpecialDungeonParty", attr );
				}
			};
			this.view_.onDevil = ( helper ) => {
				this.scene_.OnAddScene("DevilSimple", new Scenes.DevilSimple.Argument( helper.friend.user_id, helper.friend.helper.uniq , false ));
			};
			this.view_.onFriend = ( friend ) => {
				this.scene_.OnAddScene("PlayerSimple", new Scenes.PlayerSimple.Argument( friend.user_id, 3, friend , null));
			};

			// チャット有効
			Game.Chat.Control.EnableControl();

			//連射マクロ
			if (Game.AutoPlay.Model.isAutoPlay)
			{
				SCHelper helper = null;
				// Auto play takes the first helper only when auto helper is on and that helper is
				// unlocked; otherwise it continues with no helper.
				if (Common.Static.IsAutoHelper && model_.Helpers.Length > 0 && !model_.Helpers[0].is_lock )
				{
					helper = model_.Helpers[0];
				}
				var attr = Sys.Scene.Attribute.Backable;
				attr.arg = new Scenes.BattleSpecialDungeonParty.Argument(this.model_.Dungeon, this.model_.Quest, this.model_.Quest.name, helper);
				this.scene_.OnNextScene( "BattleSpecialDungeonParty", attr );
			}
		}

		public void StopControl()
		{
			this.btnBack_.onClick = null;
			this.view_.onSort = null;
			this.view_.onClickHelper = null;
			this.view_.onDevil = null;

			// チャット無効
			Game.Chat.Control.DisableControl();
		}

		public void OnEnd()
		{
		}
	}
}
