/*
 * Runs the society scene's lifecycle on top of the common scene base. OnInitScene registers a
 * connect progress, initializes the control, sends either the tutorial or the normal society
 * request, and starts asset loading under a second progress. Each callback marks its own progress
 * done. The start, control and end hooks forward to the control, but each stops early when
 * connect_ reports an error. Results from the mission, rank-up and exchange scenes set model flags
 * that mark the visit as a return. Backing out hands result_ to the scene manager.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TALVORA.Ab;
using TALVORA.uGUI;

using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Society.Mission;
using Peltevex.Scenes.Society.Rankup;
using Peltevex.Scenes.Exchange;
using Peltevex.Sound;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Sys.UI;
using Peltevex.Utility;

using ModelArg = Peltevex.Scenes.Society.Argument;

namespace Peltevex.Scenes.Society
{
	/// <summary>
	/// Value handed to the previous scene by Back.
	/// </summary>
	public class Result
	{
		public bool is_tutorial_next;
	}

	public class Scene : Peltevex.Common.Scene.Base
	{
		public const string SceneID = "Society";

		// コントロール
		private Control control_;

		// モデル
		private Model model_;

		// 返り値
		private Result result_;
		
		// プログレスキー
		private readonly uint ProgressID_Connect = calcHash( "connect" );
		/// <summary>
		/// Connect and LoadAB each add one of these keys and mark the same key done in their
		/// callbacks.
		/// </summary>
		private readonly uint ProgressID_Ab      = calcHash( "ab" );

		// サーバコネクト
		private Connect connect_ = new Connect ();

		//----------------------------------------------------
		// エントリポイント
		//----------------------------------------------------
		public override void OnInitScene()
		{
			// プログレスをセットする
			addProgress( ProgressID_Connect );
			
			// コントロール初期化
			control_.OnInit();
			
			// 通信開始
			this.Connect();
			
			// AB開始
			LoadAB();
		}

		//----------------------------------------------------
		// シーン開始演出
		//----------------------------------------------------
		public override void OnStartScene()
		{
			// エラーが起きている場合は処理をしない
			if( this.connect_ .error )
			{
				// With a connection error, the scene starts no BGM, no voice cue sheet and no
				// control.
				return;
			}

			// BGM再生
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay( "bgm_home", false );
			
			// ボイスのキューシートを追加する
			Peltevex.Sys.Sound.Voice.Player.AddCueSheet( Peltevex.Game.Facility.Serif.CueSheetName );
				
			// コントロール開始
			control_.OnStart();
		}

		//----------------------------------------------------
		// ユーザ操作有効化
		//----------------------------------------------------
		public override void OnStartControl()
		{
			// エラーが起きている場合は処理をしない
			if( this.connect_ .error )
			{
				// On error, enableBack and user input both stay off.
				return;
			}

			// 戻るボタン有効化
			enableBack = true;
			
			// ユーザ操作受付開始
			control_.StartControl();

		}

		//----------------------------------------------------
		// ユーザ操作無効化
		//----------------------------------------------------
		public override void OnStopControl()
		{
			// エラーが起きている場合は処理をしない
			if( this.connect_ .error )
			{
				return;
			}

			// 戻るボタン無効化
			enableBack = false;
			
			// ユーザ操作受付停止
			control_.StopControl();
		}
		
		//----------------------------------------------------
		// シーン終了演出
		//----------------------------------------------------
		public override void OnEndScene()
		{
			// エラーが起きている場合は処理をしない
			if( this.connect_ .error )
			{
				return;
			}

			// コントロール終了
			control_.OnEnd();
		}

		//----------------------------------------------------
		// シーン破棄時オーバーライド処理
		//----------------------------------------------------
		protected override void OnOverrideDestroyScene()
		{
			// 背景削除
			Peltevex.Game.Society.BG.Remove();
			
			// ※追加されているのでリモートの素材を削除する
			TALVORA.uGUI.Manager.ClearGroup( "society" );
			
			// ボイスのキューシートを削除する
			Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet( Peltevex.Game.Facility.Serif.CueSheetName );
			
			// チャット閉じる処理を入れる
			Peltevex.Game.Chat.Control.Close();
		}

		//----------------------------------------------------
		// 戻るオーバーライド処理
		//----------------------------------------------------
		public override void OnBackScene()
		{
			// パトロール経由ならBackさせない
			if( model_.Igt != null ) { return; }
			
			// This is reached only when model_.Igt is null.
			Peltevex.Sys.Scene.Manager.Back( result_ );
		}

		//----------------------------------------------------
		// アクションを受ける
		//----------------------------------------------------
		public void OnNextScene( string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null )
		{
			// A null or empty id returns to the previous scene with result_; any other id replaces
			// this scene with sceneId using attr.
			if( string.IsNullOrEmpty( sceneId ) == true )
			{
				Peltevex.Sys.Scene.Manager.Back( result_ );
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change( sceneId, attr );
			}
		}
		
		public void OnAddScene( string sceneId, object arg = null ) 
		{
			// Opens sceneId as an added scene and passes arg to it.
			Peltevex.Sys.Scene.Manager.Add( sceneId, arg );
		}

		//----------------------------------------------------
		// シーンが返ってくる時に呼ばれるオーバーライド処理
		//----------------------------------------------------
		// 遷移してきた時
		private void ReceiveArgument( string prevSceneId, Argument arg )
		{
			// データ更新
			model_.Initialize( arg.is_tutorial, arg.igt );
		}
		
		//----------------------------------------------------
		// シーンが返ってくる時に呼ばれるオーバーライド処理
		//----------------------------------------------------
		// 召喚遷移から呼ばれる(ミッション用/szn00-05向け)
		private void ReceiveResult( string prevSceneId, string resultSceneId, Peltevex.Scenes.Society.Mission.Result res )
		{
			// データ更新
			model_.Initialize( false, null );
			model_.is_back = true;			// szn06は特に遷移演出しなくていいので
			// The mission-clear flag is copied into whichever response the model holds, tutorial
			// or normal. Either response may be null.
			model_.Is_tutorial_next = res.is_tutorial_next;
			if( model_.Society_res != null ) { model_.Society_res.is_clear_mission = res.is_clear_mission; }
			if( model_.Tutorial_society_res != null ) { model_.Tutorial_society_res.is_clear_mission = res.is_clear_mission; }
		}
		
		//----------------------------------------------------
		// シーンが返ってくる時に呼ばれるオーバーライド処理
		//----------------------------------------------------
		// 召喚遷移から呼ばれる(ランクアップ用/szn07用)
		private void ReceiveResult( string prevSceneId, string resultSceneId, Peltevex.Scenes.Society.Rankup.Result res )
		{
			// ランクアップ遷移から戻ってきた
			model_.is_return_rankup = true;
			// Unlike the exchange return, this path leaves is_return_exchange unchanged.
			model_.is_back = true;			// 証アイコンダメにする
		}
		
		//----------------------------------------------------
		// 交換メニュー召喚遷移から呼ばれる
		//----------------------------------------------------
		private void ReceiveResult( string prevSceneId, string resultSceneId, Peltevex.Scenes.Exchange.Result res )
		{
			// 交換遷移から戻ってきた
			model_.is_return_rankup = false;
			// is_return_rankup is cleared so that only the exchange return flag is set.
			model_.is_return_exchange = true;
			model_.is_back = true;			// 証アイコンダメにする
		}

		//----------------------------------------------------
		// 通信処理
		//----------------------------------------------------
		private void Connect()
		{
			// チュートリアル通信
			if( model_.Is_tutorial == true )
			{
				// Both request callbacks treat a null response as failure and return to the title.
				// They still mark the connect progress done.
				connect_ .RequestTutorialSociety( (Peltevex.Http.Tutorial.TutorialSocietyResponse _res ) =>
				{
					if( _res != null ) { model_.Initialize( _res ); }
					else 			   { Static.ReturnTitle(); }
					
					setDoneProgress( ProgressID_Connect, true );
				} );
			}

			// チュートリアル以外
			else
			{
				connect_ .RequestSociety( (Peltevex.Http.Society.SocietyResponse _res) =>
				{
					if( _res != null ) { model_.Initialize( _res ); }
					else 			   { Static.ReturnTitle(); }
					
					setDoneProgress( ProgressID_Connect, true );
				} );
			}
		}
		
		//----------------------------------------------------
		// アセットバンドル-初期化
		//----------------------------------------------------
		private void LoadAB()
		{
			addProgress( ProgressID_Ab );

			// The serif data download is queued, and the ab progress is marked done whatever
			// _success reports.
			TALVORA.Ab.Manager.Download( Peltevex.Game.Facility.Serif.GetData() );

			AbInitLoader.Setup( ( bool _success ) =>
			{
				setDoneProgress( ProgressID_Ab, true );
			} );
		}
	}
}
