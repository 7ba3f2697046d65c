using UnityEngine;
using System;

namespace Peltevex.Scenes.Map.Open {
	public class Scene : Common.Scene.Base {

		Control control_;
		Model model_;
		Result result_;
		
		/// <summary>
		/// 初期化
		/// </summary>
		public override void OnInitScene() {

			control_.OnInit();
		}
		
		/// <summary>
		/// 開始
		/// </summary>
		public override void OnStartScene() {

			control_.OnStart();
		}
		
		/// <summary>
		/// 外部動作開始
		/// </summary>
		public override void OnStartControl() {
			// The back button works only between StartControl and StopControl.
			enableBack = true;
			control_.StartControl();
		}

		/// <summary>
		/// 外部動作停止
		/// </summary>
		public override void OnStopControl() {
			enableBack = false;
			control_.StopControl();
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void OnEndScene() {
			
			control_.OnEnd();
		}

		/// <summary>
		/// 継承先で必ず行いたい破棄処理.
		/// </summary>
		protected override void OnOverrideDestroyScene() {

			// The dialog view was created in the "open" group, so clearing it here removes the
			// dialog along with the scene.
			TALVORA.uGUI.Manager.ClearGroup( "open" );
		}

		/// <summary>
		/// 戻るボタン処理.
		/// </summary>
		public override void OnBackScene() {
			// 戻らない処理されているのでDestroyいらない.
			base.OnBackScene();
		}
		
		/// <summary>
		/// 次のシーンに遷移.
		/// </summary>
		public void OnNextScene( string sceneId = null, Sys.Scene.Attribute attr = null ) {
			// With no scene id, the scene goes back and hands result_ to the previous scene;
			// otherwise it moves to sceneId.
			if( string.IsNullOrEmpty( sceneId ) ) {
				Sys.Scene.Manager.Back( result_ );
			} else {
				Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		/// <summary>
		/// 引数を受信.
		/// </summary>
		void ReceiveArgument( string prevSceneId, Argument arg ) {
			model_.Initialize( arg );
		}
	}
}
