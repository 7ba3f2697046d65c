/*
 * Shows the remaining PvP turn count and moves it between a normal root and an auto-mode root.
 * Setup stores both roots and starts hidden; OnEntry and OnOut fire the animator triggers and
 * track whether out is showing. After the first OnEntry(true), switching auto mode runs
 * ChangeRoot, which plays out, waits for the Out event, reparents, then plays entry. OnOut(true)
 * marks a hidden state that makes later auto switches return early.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Scenes.Battle.UI.PVP.AnimEvent;

namespace Peltevex.Scenes.Battle.UI.PVP {
	// 残りターン
	public class RemTurnView : Base<RemTurnView, int, Transform, Transform> {
		[SerializeField]
		private Animator animator_;
		[SerializeField]
		private Text txt_;
		[SerializeField]
		private LightMode.Data lightMode_;
		[SerializeField]
		private GameObject gobTutorialTarget_;
		[SerializeField]
		private RemTurn animEv_;

		// 隠す状態か
		private bool isOutState_;
		// Outが再生中か
		private bool isOut_;
		// 初回実行済みか
		private bool isInit_;

		private Transform trsRoot_;
		private Transform trsAutoRoot_;
		private Transform trsNowRoot_;

		private Coroutine crtChangeRoot_;

		public static string PrefabName() {
			return "battle_remaining_turn";
		}

		public void SetTurn( int turn ){
			txt_.text = TALVORA.Text.Manager.GetText( "battle_pvp_rem_turn", turn );
		}

		public void OnEntry(bool isInit = false) {
			// 初回のedEntryか判定
			if( isInit ) {
				isInit_ = true;
			}

			SetActive(true);

			// アニメーション再生
			animator_.ResetTrigger("out");
			// The out trigger is cleared first so an unconsumed out request cannot fire right
			// after entry.
			animator_.SetTrigger("entry");

			isOut_ = false;
		}

		public void OnOut(bool isState = false) {
			if( isState ) {
				// 表示しないように
				isOutState_ = true;
				// OutStateの際は即時表示しないように
				StopCoroutine();
			}
			// When out has already played, calling animEv_.Out directly lets a ChangeRoot waiting
			// on it continue without replaying the animation.
			if( isOut_) {
				animEv_.Out();
				return;
			}

			SetActive(true);

			// アニメーション再生
			animator_.ResetTrigger("entry");
			animator_.SetTrigger("out");

			isOut_ = true;
		}

		public void SetTutorialTag(string tag = "Untagged") {
			if (gobTutorialTarget_ != null) {
				gobTutorialTarget_.tag = tag;
			}
		}

		// 自動状態切り替え
		public void OnChangeAuto(bool isAuto) {
			// 非表当状態にするときはスルー
			if( isOutState_) {
				return;
			}

			// AUTO ON/OFF状態が変わるときOutしてからEntryする
			// RefreshCommand()で一時非表示になるが、
			// ターンを再取得するタイミングで表示するように
			if( isAuto ) {
				trsNowRoot_ = trsAutoRoot_;
			} else {
				trsNowRoot_ = trsRoot_;
			}
			// RefreshCommand()が呼ばれたタイミングで表示しないように
			if( isInit_ == false ) {
				// Outアニメはすでに終了済み
				this.transform.SetParent(trsNowRoot_, false );
			} else {
				// Outアニメ再生後にEntryする
				StopCoroutine();
				// Runs after stopping any earlier ChangeRoot, so only the latest trsNowRoot_
				// choice is animated to.
				crtChangeRoot_ = StartCoroutine( ChangeRoot() );
			}
		}

		public void StopCoroutine() {
			if( crtChangeRoot_ != null ) {
				StopCoroutine(crtChangeRoot_);
			}
		}

		protected override void Setup(int initTurn, Transform trsRoot, Transform trsAutoRoot ) {
			trsRoot_ = trsRoot;
			trsAutoRoot_ = trsAutoRoot;

			trsNowRoot_ = trsRoot;

			SetActive(false);

			lightMode_.Process();


			SetTurn(initTurn);
		}

		// Out終了後に親を移動させ、再度Entryを行う
		private System.Collections.IEnumerator ChangeRoot() {
			// Out待ち
			bool isOutEnd = false;
			// Both Out here and Entry below stay set to these lambdas after the coroutine ends.
			animEv_.Out = () => {
				isOutEnd = true;
			};
			OnOut();
			while (!isOutEnd) {
				yield return null;
			}
			
			// false keeps the local position, rotation and scale as they are under the new parent.
			this.transform.SetParent(trsNowRoot_, false );

			// Entry待ち
			bool isEntryEnd = false;
			animEv_.Entry = () => {
				isEntryEnd = true;
			};
			OnEntry();
			while (!isEntryEnd) {
				yield return null;
			}
		}
	}
}
