/*
 * Drives the main guild screen for its scene. OnStart builds the screen for the current
 * membership, StartControl wires button and chat callbacks, and StopControl clears them again. A
 * member gets the guild view with badges, report and chat. A player outside any guild gets the
 * guide view with search, create and pending-application buttons, and the view that does not match
 * the model is destroyed. Every action reads the shared model_ and moves on through scene_, either
 * changing scene with a backable attribute or adding one on top. Tutorials and network requests
 * call StopControl first and StartControl when they finish, so input is blocked in between.
 */
using TALVORA;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game;
using Peltevex.Game.Chat;
using Peltevex.Game.Guild;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Guild;
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Chat;
using Peltevex.Sys.Scene;
using Attribute = Peltevex.Sys.Scene.Attribute;
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Guild
{
	public class Control : MonoBehaviour
	{
		private Scene		scene_;
		private Model		model_;
		/// <summary>
		/// OnStart keeps view for members and viewGuide for non-members, destroying the game object
		/// of whichever does not match model_.IsJoined.
		/// </summary>
		private View		view;
		private GuideView	viewGuide;
		private ButtonBack	btnBack;
		private InfoView	viewInfo;
		/// <summary>
		/// Taken from view.Chat, so it stays null until the member view is built, and StartControl
		/// skips the chat wiring while it is null.
		/// </summary>
		private ChatControl	chat;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// Shows the background created in Awake; its effect is switched per branch below, off
			// for the member view and on for the guide view.
			BG.Show( true );

			// メニュー
			global::Peltevex.Game.MainMenu.Control.Open( global::Peltevex.Game.MainMenu.Scene.Guild );

			// チャット
			global::Peltevex.Game.Chat.Control.Create( Peltevex.Game.Chat.Scene.Normal );
			global::Peltevex.Game.Chat.Control.SetMuteGuild( true );

			if( model_.IsJoined )
			{
				if( viewGuide != null )
				{
					Destroy( viewGuide.gameObject );
				}

				// The view is built only once. When OnStart runs again with it alive, only the
				// info text, badges, symbol prompt and tutorial below are refreshed.
				if( view == null )
				{
					view = View.Create( model_.Name, model_.CurReportMsg, model_.Symbol, model_.Activities, model_.IsLeader );
					view.PlayAnim( scene_.isFirst );

					chat	= view.Chat;
					// Initialize receives the whole model right away, but Setup is deferred until
					// the view raises onEntryTrigger.
					chat.Initialize( model_ );

					view.onEntryTrigger	= ()=>{
						chat.Setup();
					};

					btnBack	= ButtonBack.Create( view.transform );

					BG.ShowEffect( false );
				}

				// The info panel is created once and afterwards only given the text for the
				// current membership, so both branches share one InfoView.
				string	infoMsg	= TALVORA.Text.Manager.GetText( "guild_info_msg" );
				if( viewInfo == null )	{	viewInfo	= InfoView.Create( infoMsg, "guild" );	}
				else					{	viewInfo.UpdateText( infoMsg );	}

				view.SetBadgeLog( model_.IsUpdateLog );
				view.SetBadgeReport( model_.IsUpdateReport );
				// The menu badge combines two conditions: for example, 2 new applicants with
				// IsUpdateInfo false still lights it, and only 0 applicants with no info update
				// clears it. The member badge receives the count itself.
				view.SetBadgeMenu( model_.NewApplicantNum>0 || model_.IsUpdateInfo );
				view.SetBadgeMember( model_.NewMemberNum	 );

				// A leader whose guild has Symbol 0 gets a one-button dialog, and closing it
				// changes to Guild.Symbol as a backable scene with the guild id, current symbol,
				// choices and tutorial data. Non-leaders see nothing.
				if( (model_.Symbol==0) && model_.IsLeader )
				{
					var	message	= TALVORA.Text.Manager.GetText( "guild_msg_symbol_unsetting" );
					new Peltevex.Common.UI.Dialog.Control( null, message, null, (_) =>
					{
						var		attr	= Attribute.Backable;
						attr.arg	= new Peltevex.Scenes.Guild.Symbol.Argument( model_.Info.id, model_.Symbol, model_.SymbolList, model_.igt );
						scene_.OnNextScene( "Guild.Symbol", attr );
					}, Peltevex.Common.UI.Dialog.Size.Auto, Peltevex.Common.UI.Dialog.Button.Close );
				}

				// ギルドメニューへようこそ
				if( Peltevex.Game.Tutorial.Utility.IsPlay( model_.igt, 603 ) )
				{
					// Both callbacks stay null for any other step, so only step "001" reacts to
					// taps and only step "005" reacts to the end of the sequence.
					System.Action<bool>		action_tutorial_end	= null;
					System.Action<string>	action_tutorial_tap	= null;

					// 「ギルド設定を確認して」
					if( model_.prg == "001" )
					{
						// Step "001" focuses the menu, and the tap is routed to OnTutorialTap,
						// which opens the guild menu.
						view.MenuFocus		= 0;
						action_tutorial_tap	= OnTutorialTap;
					}
					// 「あとはチャットで」
					else if( model_.prg == "005" )
					{
						// Step "005" sets focus values 0, 1 and 2 on chat, symbol and menu, and
						// finishes through OnTutorialEnd.
						view.ChatFocus		= 0;
						view.SymbolFocus	= 1;
						view.MenuFocus		= 2;
						action_tutorial_end	= OnTutorialEnd;
					}

					Peltevex.Game.Tutorial.Utility.Play( model_.igt, model_.igt.id, model_.prg, action_tutorial_end, action_tutorial_tap, null, false, Layer.Overlay, false );
				}
			}
			else
			{
				// When the model no longer reports membership but the member view exists, that
				// view is destroyed and the guide view is built in its place.
				if( view != null )
				{
					Destroy( view.gameObject );
				}

				if( viewGuide == null )
				{
					viewGuide	= GuideView.Create();
					btnBack		= ButtonBack.Create( viewGuide.transform );

					BG.ShowEffect( true );
				}

				string	infoMsg	= TALVORA.Text.Manager.GetText( "guild_guide_info_msg" );
				if( viewInfo == null )	{	viewInfo	= InfoView.Create( infoMsg, "guild" );	}
				else					{	viewInfo.UpdateText( infoMsg );	}

				// ギルドとはなにか
				// ギルドを探そう
				if( Peltevex.Game.Tutorial.Utility.IsPlay( model_.igto, 600 ) || Peltevex.Game.Tutorial.Utility.IsPlay( model_.igto, 430 ) )
				{
					// Tutorial 600 and tutorial 430 run the same way: on finish or skip, input
					// stops, Tutorial End runs, and control resumes in its completion callback.
					Peltevex.Game.Tutorial.Utility.Play( model_.igto, model_.igto.id, model_.prg, (_skip)=>
					{
						StopControl();

						Peltevex.Game.Tutorial.Utility.End( model_.igto, _skip, ()=>{
							StartControl();
						});
					}, null, null, false, Layer.Overlay, false );
				}
			}
		}

		/// <summary>
		/// Handlers are assigned with = rather than added, so repeated calls after StopControl
		/// leave exactly one handler per event.
		/// </summary>
		public void StartControl()
		{
			if( btnBack != null )
			{
				btnBack.onClick	= ()=>{
					scene_.OnBackScene();
				};
			}

			// The lambdas read model_ at click time, so menu, log, report and member screens get
			// the data as it stands when tapped, not as it was when wired.
			if( view != null )
			{
				view.onClickMenu		= ()=>{
					var		attr		= Attribute.Backable;
					attr.arg	= new Peltevex.Scenes.Guild.Menu.Argument(
						model_.Avator,
						model_.AvatorList,
						model_.Symbol,
						model_.SymbolList,
						model_.Info,
						model_.Members,
						model_.Applicants
					);
					// Menu and Member change scene with a backable attribute, while Log and Report
					// below are added on top with a plain argument.
					scene_.OnNextScene( "Guild.Menu", attr );
				};
				view.onClickLog			= ()=>{
					scene_.OnAddScene( "Guild.Log", new Peltevex.Scenes.Guild.Log.Argument( model_.Logs, model_.Info.id ) );
				};
				view.onClickReport		= ()=>{
					scene_.OnAddScene( "Guild.Report", new Peltevex.Scenes.Guild.Report.Argument( model_.Reports, model_.Info.id ) );
				};
				view.onClickMember		= ()=>{
					var		attr		= Attribute.Backable;
					attr.arg	= new Peltevex.Scenes.Guild.Member.Argument( model_.Members, model_.Info.id, model_.Info.member_max );
					scene_.OnNextScene( "Guild.Member", attr );
				};
				// An empty or null message is ignored. Otherwise input stops during the request,
				// and a non-null response updates the model first and then the view from
				// model_.CurReportMsg. Control restarts whether or not the request succeeded.
				view.onEndEditReport	= (msg)=>{
					if( !string.IsNullOrEmpty( msg ) ) {
						StopControl();

						var	conn_	= new Connect();
						conn_.RequestGuildReport( model_.Info.id, msg, (_res)=>
						{
							if( _res != null )
							{
								model_.UpdateReport( _res.report );
								view.UpdateReport( model_.CurReportMsg );
							}

							StartControl();
						});
					}
				};
				view.onEndEditChat		= (msg)=>{
					Singleton<ChatManager>.Instance.SubmitMessage( msg, ChatManager.CATEGORY_GUILD, -1 );
				};

				// Chat input is enabled only together with the member view, matching
				// DisableControl in StopControl.
				Peltevex.Game.Chat.Control.EnableControl();
			}

			if( viewGuide != null )
			{
				viewGuide.onSearch			= ()=>{
					var		attr			= Attribute.Backable;
					attr.arg	= new Peltevex.Scenes.Guild.Search.Argument( model_.Joins, model_.igts );
					scene_.OnNextScene( "Guild.Search", attr );
				};
				viewGuide.onCreate			= ()=>{
					// Guild creation is added on top of this scene and receives only the igtc
					// tutorial data.
					scene_.OnAddScene( "Guild.Create", new Peltevex.Scenes.Guild.Create.Argument( model_.igtc ) );
				};
				viewGuide.onJoins			= ()=>{
					var		attr			= Attribute.Backable;
					attr.arg	= new Peltevex.Scenes.Guild.JoinList.Argument( model_.Joins );
					scene_.OnNextScene( "Guild.JoinList", attr );
				};
			}

			// エラー処理
			int		my_state	= 0;
			// my_state is used only when a message is chosen. States 4 (join accepted) and 5
			// (leader appointed) map to 1, and states 2 (disbanded) and 3 (removed) map to 0. Any
			// other state shows no dialog and leaves the model's state untouched.
			string	my_msg		= null;
			switch( model_.State )
			{
				// ギルド加入者受諾
				case 4:
					my_msg		= TALVORA.Text.Manager.GetText( "guild_msg_join_offer_accepted" );
					my_state	= 1;
					break;
				// ギルマス任命
				case 5:
					my_msg		= TALVORA.Text.Manager.GetText( "guild_msg_leader_appointed" );
					my_state	= 1;
					break;
				// ギルド解散通知
				case 2:
					my_msg		= TALVORA.Text.Manager.GetText( "guild_msg_disbanded" );
					my_state	= 0;
					break;
				// ギルド追放通知
				case 3:
					my_msg		= TALVORA.Text.Manager.GetText( "guild_msg_removed" );
					my_state	= 0;
					break;
			}
			if( my_msg != null )
			{
				// The dialog's close callback is null, so UpdateState runs right after the dialog
				// is created rather than when the player closes it.
				new Peltevex.Common.UI.Dialog.Control( null, my_msg, null, null, Peltevex.Common.UI.Dialog.Size.Auto, Peltevex.Common.UI.Dialog.Button.Close );
				model_.UpdateState( my_state );
			}

			// Chat
			if( chat != null )
			{
				// Selecting a player in guild chat adds the PlayerSimple scene on top for that
				// user id.
				chat.onSelectPlayer	= (_userId)=>{
					scene_.OnAddScene( "PlayerSimple",
						new PlayerSimple.Argument( _userId,
							8, null, null,
							true, true ) );
				};
			}
		}

		/// <summary>
		/// Mirrors StartControl by nulling each handler it assigns and disabling chat input when
		/// the member view exists. GuideView checks its handlers for null before calling them, so a
		/// nulled handler means a tap does nothing.
		/// </summary>
		public void StopControl()
		{
			if( btnBack != null )
			{
				btnBack.onClick	= null;
			}

			if( view != null )
			{
				view.onClickMenu		= null;
				view.onClickLog			= null;
				view.onClickReport		= null;
				view.onClickMember		= null;
				view.onEndEditReport	= null;
				view.onEndEditChat		= null;

				Peltevex.Game.Chat.Control.DisableControl();
			}

			if( viewGuide != null )
			{
				viewGuide.onSearch			= null;
				viewGuide.onCreate			= null;
				viewGuide.onJoins			= null;
			}

			if( chat != null )
			{
				chat.onSelectPlayer			= null;
			}
		}

		public void OnEnd()
		{
		}

		public void OnOverrideDestroy()
		{
			// Pairs with Chat.Control.Create in OnStart.
			Peltevex.Game.Chat.Control.Close();
		}

		/// <summary>
		/// Only step "001" is handled, and the tag is not inspected. The running drama view is
		/// ended, then the guild menu opens with the tutorial data and "002" as the next step.
		/// </summary>
		private void OnTutorialTap( string _tag )
		{
			// 「ギルド設定を確認して」
			if( model_.prg == "001" )
			{
				Peltevex.Game.Drama.ViewOnDrama.End();

				var		attr			= Attribute.Backable;
				attr.arg	= new Peltevex.Scenes.Guild.Menu.Argument(
					model_.Avator,
					model_.AvatorList,
					model_.Symbol,
					model_.SymbolList,
					model_.Info,
					model_.Members,
					model_.Applicants,
					model_.igt,
					"002" );
				scene_.OnNextScene( "Guild.Menu", attr );
			}
		}

		private void OnTutorialEnd( bool _skip )
		{
			// Same stop, end and restart sequence as the guide-screen tutorial, used here for step
			// "005" of the member tutorial.
			StopControl();

			Peltevex.Game.Tutorial.Utility.End( model_.igt, _skip, ()=>{
				StartControl();
			});
		}

		private void Awake()
		{
			// BG is created here and removed in OnDestroy, so its lifetime follows this component;
			// OnStart only shows it.
			BG.Create();
		}

		private void OnDestroy()
		{
			BG.Remove();
		}
	}
}
