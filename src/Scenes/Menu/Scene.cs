using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Menu {
    /// <summary>
    /// メニューシーン
    /// </summary>
    public class Scene : Common.Scene.Base {
        /// <summary>
        /// コントロール
        /// </summary>
		private Control control_ = null;

        /// <summary>
        /// 結果データ
        /// </summary>
		private Result result_ = null;

        /// <summary>
        /// シーン初期化
        /// </summary>
		public override void OnInitScene() {
			control_.OnInit();
		}

        /// <summary>
        /// シーン開始
        /// </summary>
		public override void OnStartScene() {
			Sys.Sound.BGM.Player.DownloadAndPlay( "bgm_home",false );
			control_.OnStart();
		}

        /// <summary>
        /// コントロール開始
        /// </summary>
		public override void OnStartControl() {
			// Back navigation is allowed only while control is active.
			enableBack = true;
			control_.StartControl();
		}

        /// <summary>
        /// コントロール停止
        /// </summary>
		public override void OnStopControl() {
			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene() {
			control_.OnEnd();
		}

        /// <summary>
        /// シーン破棄
        /// </summary>
		protected override void OnOverrideDestroyScene() {
			// Removes the background and every UI element created in the "menu" group.
			Game.Menu.BG.Remove();
			TALVORA.uGUI.Manager.ClearGroup( "menu" );
		}

        /// <summary>
        /// 前のシーンへ
        /// </summary>
        public override void OnBackScene() {
            Sys.Scene.Manager.Back(result_);
        }

        /// <summary>
        /// 次のシーンへ
        /// </summary>
        /// <param name="sceneId">シーンID</param>
        /// <param name="attr">シーン属性</param>
        public void OnNextScene( string sceneId = null,Sys.Scene.Attribute attr = null ) {
			// Null or empty id means return to the previous scene; otherwise change scene with the
			// given attributes.
			if( string.IsNullOrEmpty( sceneId ) ) {
				Sys.Scene.Manager.Back();
			} else {
				Sys.Scene.Manager.Change( sceneId,attr );
			}
		}

        /// <summary>
        /// シーンを追加する
        /// </summary>
        /// <param name="sceneId">シーンID</param>
        /// <param name="arg">引数</param>
        public void OnAddScene( string sceneId,object arg = null ) {
			// Adds a scene on top of the menu, which stays underneath.
			Sys.Scene.Manager.Add( sceneId,arg );
		}
	}
}
