/*
 * Drives the profile scene. On init it starts the control and sends one user-info request through
 * the shared Connect object, registering a progress entry that is marked done when the reply
 * arrives. A good reply fills the model and updates the player info, while a null reply sends the
 * game back to the title. The start and control hooks do nothing once connect.error is set;
 * otherwise they play the home BGM, pass connect to the control and toggle the back button.
 * Destroying the scene clears the "profile" UI group that the view was created in, and removes the
 * menu background.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Peltevex.Scenes.Profile {
	public class Scene : Peltevex.Common.Scene.Base {
		/// <summary>
		/// Key for this scene's connection entry in the base progress list; it is added in Connect
		/// and marked done in the request callback.
		/// </summary>
		private readonly uint ProgressID_Connect = calcHash( "connect" );

		private Control	control_ = null;
		private Model	model_ = null;

		// シーン終了時に格納しておくもの
		private Result		result_ = null;

		/// <summary>
		/// Shared with the control through OnStart; its error flag makes the start and control
		/// hooks return early.
		/// </summary>
		private Connect		connect = new Connect();

		/// -------------------------------------------------------------

		/**
		 *	@brief	コンストラクタ
		 */
		public Scene() : base() {
		}

		/**
		 *	@brief	初期化
		 */
		public override void OnInitScene() {
			control_.OnInit();

			this.Connect();
		}

		/**
		 *	@brief	開始
		 */
		public override void OnStartScene() {

			if( true == connect.error ){
				return;
			}

			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay( "bgm_home", false );

			control_.OnStart( connect );
		}

		public override void OnStartControl() {

			if( true == connect.error ){
				return;
			}

			// Back input is only enabled while control is active and is turned off again in
			// OnStopControl.
			enableBack = true;

			control_.StartControl();
		}
		public override void OnStopControl() {

			if( true == connect.error ){
				return;
			}

			enableBack = false;

			control_.StopControl();
		}

		/**
		 *	@brief	終了
		 */
		public override void OnEndScene() {
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene() {
			TALVORA.uGUI.Manager.ClearGroup("profile");
			Peltevex.Game.Menu.BG.Remove();
		}

		public override void OnBackScene() {
			base.OnBackScene();
		}

		/// <summary>
		/// A null or empty sceneId goes back to the previous scene with result_; any other id
		/// changes to that scene with attr.
		/// </summary>
		public void OnNextScene(string sceneId=null, Peltevex.Sys.Scene.Attribute attr=null) {
			if (string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back( result_ );
			} else {
				Peltevex.Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		public void OnAddScene(string sceneId, object arg) {
			Peltevex.Sys.Scene.Manager.Add( sceneId, arg );
		}


		/**
		 *	@brief	通信
		 */
		private void Connect() {
			// Registered before the request so the base scene treats loading as unfinished until
			// the callback calls setDoneProgress.
			addProgress( ProgressID_Connect );

			// ゲームユーザー設定
			connect.RequestUserInfo( _res => {
				if (_res != null) {
					model_.userSummonerId 	= _res.usr_smn_id;
					model_.record			= _res.record;
					model_.msgs				= _res.msgs;
					model_.helper			= _res.helper;
					model_.leader			= _res.leader;
					model_.comment			= _res.comment;
					model_.igt				= _res.igt;

					Peltevex.Game.PlayerInfo.Model.UpdateUser( _res.usr );

				} else {
					// A null reply means the request failed, so the game returns to the title
					// instead of filling the model.
					Common.Static.ReturnTitle();
				}
				// Reached on both branches, so the progress entry is always released once the
				// reply arrives.
				setDoneProgress( ProgressID_Connect );
			});
		}
	}
}
