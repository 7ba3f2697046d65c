/***********************************************************
 * Guild.JoinList
 ***********************************************************/

using System;

using TALVORA.uGUI;

using Peltevex.Game.Guild;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.MainMenu;


using UnityEngine;

namespace Peltevex.Scenes.Guild.JoinList
{
	/// <summary>
	/// Lists the player's pending join applications. Selecting one, or pressing cancel-all, runs
	/// the shared Confirm flow.
	/// </summary>
	public class Control : MonoBehaviour
	{
		private Scene				scene_;
		private Model				model_;
		private Peltevex.Game.Guild.List.View			view;
		private ButtonBack			btnBack;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			BG.Show( true );

			// メニュー
			global::Peltevex.Game.MainMenu.Control.Open( global::Peltevex.Game.MainMenu.Scene.Guild );

			if( view == null ) {
				// Built once; the view and the info panel use the "guild_join" group that the
				// scene clears on destroy.
				view = Peltevex.Game.Guild.List.View.Create( model_.guilds, Peltevex.Game.Guild.List.Model.Type.Join, "guild_join" );

				btnBack = ButtonBack.Create( view.transform );
				InfoView.Create( TALVORA.Text.Manager.GetText( "guild_join_info_msg" ), "guild_join" );
			}
		}

		public void StartControl()
		{
			// 戻る
			btnBack.onClick		= ()=>{
				scene_.OnBackScene();
			};

			// ギルド選択
			view.onClick		= (guild)=>{
				// The request runs first. model_ and the list are updated only after the player
				// closes the finished dialog, through the complete callback.
				Confirm(
					TALVORA.Text.Manager.GetText( "guild_join_cancel_confirm_msg" ),
					TALVORA.Text.Manager.GetText( "guild_join_cancel_finished_msg" ),
					(_action)=>
					{
						var		conn	= new Connect();
						conn.RequestGuildJoinCancel( guild.id, _action );
					},
					()=>{
						model_.Remove( guild.id );
						view.UpdateList( model_.guilds );
					}
				);
			};

			// 一括中止
			view.onCancelAll	= ()=>{
				Confirm(
					TALVORA.Text.Manager.GetText( "guild_join_cancel_all_confirm_msg" ),
					TALVORA.Text.Manager.GetText( "guild_join_cancel_all_finished_msg" ),
					(_action)=>
					{
						var		conn	= new Connect();
						conn.RequestGuildJoinCancelAll( _action );
					},
					()=>{
						model_.RemoveAll();
						view.UpdateList( model_.guilds );
					}
				);
			};
		}

		public void StopControl()
		{
			btnBack.onClick		= null;
			view.onClick		= null;
			view.onCancelAll	= null;
		}

		public void OnEnd()
		{
		}

		#region Local

		/// <summary>
		/// Stops input, then asks. On OK, action runs and must call its bool callback: true shows
		/// completeMsg, and closing that runs complete and restarts input. False or cancel restarts
		/// input at once.
		/// </summary>
		private void Confirm( string confirmMsg, string completeMsg, Action<Action<bool>> action, Action complete )
		{
			// ボタンイベントの制御を停止
			StopControl();

			Action	_complete	= ()=>
			{
				// 完了
				new Peltevex.Common.UI.Dialog.Control( null, completeMsg, null, (_)=>
				{
					complete();
					StartControl();
				},
					Size.Auto,
					Button.Close );
			};

			// 確認
			new Peltevex.Common.UI.Dialog.Control( null, confirmMsg, null, (_value)=>
			{
				// Yes
				if( _value == 1 )
				{
					// action receives the result handler; for example, RequestGuildJoinCancel
					// passes response != null into it.
					action( (_success)=>
					{
						if( _success ) {
							_complete();
						}
						else {
							StartControl();
						}
					} );
				}
				// No
				else
				{
					StartControl();
				}
			}, Size.Auto, Peltevex.Common.UI.Dialog.Button.OkCancel );
		}

		#endregion

		private void Awake()
		{
			BG.Create();
		}

		private void OnDestroy()
		{
			BG.Remove();
		}
	}
}
