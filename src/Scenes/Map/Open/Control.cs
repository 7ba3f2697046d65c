/*
 * Drives the dungeon-opened dialog. OnStart opens the main menu on its map screen and creates the
 * view only once. StartControl wires the view's close callback, and StopControl removes it so
 * closes are ignored while control is stopped.
 */
using UnityEngine;

namespace Peltevex.Scenes.Map.Open {
	public class Control : MonoBehaviour {

		Scene scene_;
		Model model_;
		Result result_;
		View view_;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void OnInit() {
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public void OnStart() {

			// メインメニュー画面へ遷移
			Peltevex.Game.MainMenu.Control.Open( Peltevex.Game.MainMenu.Scene.Map );

			if( view_ == null ) {
				view_ = View.Create( model_.dungeon, model_.msg, model_.buttons );
			}
		}

		/// <summary>
		/// 外部動作開始.
		/// </summary>
		public void StartControl() {
			// On close, records the pressed index and the dungeon in the result, calls the
			// caller's closed callback, then has the scene go back carrying that result.
			view_.onClosed = (int idx) => {
				result_.buttonClickedIndex = idx;
				result_.dungeon = model_.dungeon;
				if( model_.closed != null ) model_.closed( idx );
				scene_.OnNextScene();
			};
		}

		/// <summary>
		/// 外部動作停止.
		/// </summary>
		public void StopControl () {
			view_.onClosed = null;
		}

		/// <summary>
		/// 終了.
		/// </summary>
		public void OnEnd() {
		}
	}
}
