/***********************************************************
 * ギルド作成
 ***********************************************************/

using TALVORA.Common;
using TALVORA.uGUI;

using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Guild;
using Peltevex.Game.Guild.Setting;
using Peltevex.Game.Tutorial;
using Peltevex.Game.MainMenu;

using UnityEngine;



namespace Peltevex.Scenes.Guild.Create
{
	/// <summary>
	/// Guild-creation controller. OK asks for confirmation, sends the request, and on success shows
	/// a finished dialog and sets mode to Anim. The mode helper is created over State in Awake and
	/// advanced in Update, and the methods named after the states hold the work for Anim and End.
	/// </summary>
	public class Control : MonoBehaviour
	{
		private	enum	State
		{
			None,		// 初期化
			Anim,		// 演出
			End,		// 終了
		}
		private Scene				scene_;
		private Model				model_;
		private Peltevex.Game.Guild.Setting.View	view;
		private Mode				mode;
		private Connect				connect	= new Connect();

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// メニュー
			global::Peltevex.Game.MainMenu.Control.Remove();

			// Built only once, and the tutorial 911 check sits inside, so that tutorial is only
			// tried on the first start.
			if( view == null ) {
				view = Peltevex.Game.Guild.Setting.View.Create( "guild_create", null, true, true );
				InfoView.Create( TALVORA.Text.Manager.GetText( "guild_create_info_msg" ), "guild_create" );

				// ギルド作成で作成する
				if( Peltevex.Game.Tutorial.Utility.IsPlay( model_.igt, 911 ) )
				{
					// Tutorial 911 sets style focus 0 and entry focus 1 and plays from step "001".
					// On finish or skip, input stays stopped until Tutorial End completes.
					view.StyleFocus	= 0;
					view.EntryFocus	= 1;

					Peltevex.Game.Tutorial.Utility.Play( model_.igt, 911, "001", (_skip)=>
					{
						StopControl();

						Peltevex.Game.Tutorial.Utility.End( model_.igt, _skip, ()=>{
							StartControl();
						});
					}, null, null, false, Layer.Overlay, false );
				}
			}
		}

		public void StartControl()
		{
			// タップ
			view.onClickOk		= ()=>{

				// Input stops first, so no second OK is handled while the dialog or request is
				// open. Every path that does not succeed calls StartControl again.
				StopControl();

				new Peltevex.Common.UI.Dialog.Control( null, TALVORA.Text.Manager.GetText( "guild_create_confirm_msg" ), null, (_value)=>
				{
					// Yes
					if( _value == 1 )
					{
						connect.RequestGuildCreate( view.Name, view.Desc, view.Style, view.Entry, (_res)=>
						{
							if( _res != null )
							{
								Peltevex.Sys.Chat.ChatManager.RestartChat( true );

								new Peltevex.Common.UI.Dialog.Control( null, TALVORA.Text.Manager.GetText( "guild_create_finished_msg" ), null, (_)=>
								{
									// Control is not restarted on success. Closing this dialog
									// moves to Anim, which ends in the change to the Guild scene.
									mode.set( State.Anim );
								},
									Size.Auto, Button.Close
								);
							}
							// NG res
							else
							{
								StartControl();
							}
						});
					}
					// No
					else
					{
						StartControl();
					}
				}, Size.Auto, Peltevex.Common.UI.Dialog.Button.OkCancel );
			};

			// キャンセル
			view.onClickCancel	= ()=>{
				scene_.OnBackScene();
			};
		}

		public void StopControl()
		{
			view.onClickOk		= null;
			view.onClickCancel	= null;
		}

		public void OnEnd()
		{
		}

		private void Anim_Init()
		{
			view.PlayCreateAnim();
		}
		private void Anim_Proc()
		{
			// Polls the view every frame until the create animation reports finished.
			if( view.finished ) {
				mode.set( State.End );
			}
		}
		private void End_Init()
		{
			// Changes to the main Guild scene using the NoReturnFade attribute.
			scene_.OnNextScene( "Guild", Sys.Scene.Attribute.NoReturnFade );
		}

		private void Awake()
		{
			// Starts in None, which has no handlers here, so nothing happens per frame until the
			// success dialog sets Anim.
			mode	= Mode.create<State>( this );

			mode.set( State.None );
		}

		private void Update()
		{
			mode.proc();
		}
	}
}
