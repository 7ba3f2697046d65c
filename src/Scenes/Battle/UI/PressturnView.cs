/*
 * Shows the press-turn icon row for the side whose turn it is and animates changes to it. Awake
 * creates one PressturnItemView per icon root. ChangeTurn recolours the row for player or enemy
 * and redraws it. Refresh compares the new count with lastPtCount and runs decPressturn only on a
 * change or a skill action. decPressturn, ChangeTurn and clearPressturn each wait while
 * decTurnAnim is set, and IsAnimating lets callers wait on both phases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Peltevex.Game.Battle;
using Peltevex.Sound;

namespace Peltevex.Scenes.Battle.UI {
	public class PressturnView : MonoBehaviour {
		private const string PrefabName = "battle_pressturn";

		[SerializeField]
		private Animator animator_;
		[SerializeField]
		private Transform[] trsIconItemRootArray;
		[SerializeField]
		private GameObject tutorialObj_;
		[SerializeField]
		private Color clrPlayer = Color.black;
		[SerializeField]
		private Color clrEnemy = Color.black;
		[SerializeField]
		private GameObject gobBase_;
		[SerializeField]
		private LightMode lightMode_;

		// 前回のピンチターン値を覚えておく
		private int lastPtCount = 0;

		// 回復演出中フラグ
		private bool changeTurnAnim;
		// 減少演出中フラグ
		private bool decTurnAnim;
		// 表示ピンチターン
		private ModelGroup.GroupType groupType_;
		// 保存座標
		private Vector3 bkTransform;

		// ピンチターンのviewリスト
		private List<PressturnItemView> itemList = new List<PressturnItemView>();

		[SerializeField]
		private TutorialDevilAnalyzeOther tutorialDevilAnalyzeOtherTarget_;

		/// <summary>
		/// Objects listed here are deactivated by SetupSafeArea; null entries are skipped.
		/// </summary>
		[System.Serializable]
		public class LightMode {
			[SerializeField]
			private List<GameObject> gobSafeAreaList_;

			public void Setup() {
				if( ! GameManager.IsLightMode ) {
					return;
				}
			}

			public void SetupSafeArea() {
				foreach( var gob in gobSafeAreaList_ ) {
					if( gob == null ) {
						continue;
					}
					gob.SetActive( false );
				}
			}
		}

		[System.Serializable]
		class TutorialDevilAnalyzeOther {
			// ピンチターンController
			public GameObject pressturn;
		}

		#region Initialize
		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake() {
			// アイテムを生成しておく　初期状態非表示
			for (int i = 0; i < trsIconItemRootArray.Length; i++) {
				itemList.Add(PressturnItemView.Create(trsIconItemRootArray[i]));
			}
		}
		#endregion

		/// <summary>
		/// 回復・減少演出中であるか
		/// </summary>
		public bool IsAnimating { get { return changeTurnAnim || decTurnAnim; } }

		public static PressturnView Create( Transform root ) {
			var panel = Sys.UI.Manager.Create<PressturnView>( ResourcePath.createUI( PrefabName ), root, "battle", null, TALVORA.uGUI.Layer.UI, false );

			panel.SetActive( true );

			panel.lightMode_.Setup();

			return panel;
		}

		/// <summary>
		/// ピンチターンの初期化
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="pt">Pt.</param>
		public void ChangeTurn(ModelGroup.GroupType type, ModelPressTurn pt) {
			// 色を変更するため、現在のkeyを記憶しておく
			Color color = clrPlayer;

			// Any group type other than Enemy keeps the player colour, and a type that is neither
			// leaves groupType_ unchanged.
			switch (type) {
			case ModelGroup.GroupType.Player:
				groupType_ = ModelGroup.GroupType.Player;
				break;
			case ModelGroup.GroupType.Enemy:
				groupType_ = ModelGroup.GroupType.Enemy;
				color = clrEnemy;
				break;
			}

			// 前回の値を保存しておく
			lastPtCount = pt.Count;

			// lastPtCount already holds this side's count, so the next Refresh measures change
			// from here.
			StartCoroutine(ChangeTurn(pt, color));
		}
		/// <summary>
		///　ピンチターンを演出する
		/// </summary>
		public void Refresh(ModelPressTurn pt, PressturnConsumeResult result,
		                    bool dispMessage, bool isTurnChange) {
			// 表示陣営が違う場合は弾く
			if (pt.Type != groupType_) {
				return;
			}

			int ptCount = pt.Count;

			// Positive means icons were used up: lastPtCount 4 and pt.Count 2 give 2, while a gain
			// gives a negative value; it reaches SetEmpty as decCount.
			int refreshAmounut = lastPtCount - ptCount;

			// 増減している場合のみ通す
			if (refreshAmounut != 0 || result.isSkillAction) { //スキルが動いた時も通す
				StartCoroutine(decPressturn(refreshAmounut, pt, result, dispMessage, isTurnChange));
			}

			// 前回の値を保存しておく
			lastPtCount = ptCount;
		}

		/// <summary>
		/// ターンが始まり、アクティブ条件により、演出を出すかを判別させる
		/// </summary>
		/// <param name="pt">ピンチターン</param>
		public void RefreshActive(ModelPressTurn pt) {
			bool isFirst = true;
			// Only the first icon with a non-zero count gets the active animation; later icons are
			// left untouched, and icons beyond the shorter length are ignored.
			for (int index = 0, step = Mathf.Min(itemList.Count, pt.Length); index < step; ++index) {
				if (isFirst) {
					// アクティブはどちらか片方だけ
					if (pt[index].Count != 0) {
						RefreshActive(pt[index], itemList[index], true);
						isFirst = false;
					}
				}
			}
		}

		public void Clear() {
			StartCoroutine(clearPressturn());
		}

		/// <summary>
		/// 表示非表示
		/// </summary>
		public void Hide() {
			// 最初だけ離す
			bkTransform = transform.localPosition;
			// Moves the view 10000 units along local x instead of deactivating it; Show restores
			// the position saved here.
			transform.localPosition = new Vector3(10000,0,0);
		}

		public void Show() {
			transform.localPosition = bkTransform;
		}

		public void SetActive(bool isActive) {
			gameObject.SetActive( isActive );
		}

		#region Effect

		/// <summary>
		/// エフェクト終点を求める
		/// </summary>
		/// <returns>The effect end position.</returns>
		public Vector3 GetEffectEndPos() {
			Vector3 endPosition = Vector3.zero;
			// Returns the world position of the first non-empty icon, or Vector3.zero when all are
			// empty.
			for (int i = 0; i < itemList.Count; i++) {
				if (itemList[i].Count == 0) {
					continue;
				}
				return itemList[i].transform.position;
			}
			return endPosition;
		}
		#endregion

		/// <summary>
		/// チュートリアルよう
		/// </summary>
		public void TutorialSet() {
			tutorialObj_.tag = "tutorial_tgt_node_0";
		}

		// 個別演出陣営が表示されないように表示する
		public void OnAnimAnyStay() {
			animator_.SetTrigger("any_stay");
		}

		// 全体演出
		// バーンの後
		public void OnAnimAnyEntry() {
			animator_.SetTrigger("entry");
		}

		/// <summary>
		/// アニメーション終了
		/// </summary>
		public IEnumerator IsAnimEnd() {
			bool isEnd = false;
			// Replaces the receiver's onEvent, dropping any earlier handler; the first event of
			// any index ends the wait.
			animator_.gameObject.GetComponent<Peltevex.Common.Animation.EventReceiver>().onEvent = (index) => {
				isEnd = true;
			};
			while (!isEnd) {
				yield return null;
			}
		}

		/// <summary>
		/// 悪魔語録チュートリアル中か判定するTagを追加(ピンチターンコントローラー)
		/// </summary>
		/// <param name="suffix">suffix.</param>
		public void SetDevilAnalyzeTutorialOtherTag(bool isClear = false, string suffix = "") {
			// The tag is reset first, so a cleared call or unmatched suffix leaves the controller
			// untagged; only suffix 001 sets the tutorial tag.
			tutorialDevilAnalyzeOtherTarget_.pressturn.tag = "Untagged";
			// クリアの場合処理しない
			if (isClear) {
				return;
			}

			// 要求元の形態の場合
			switch (suffix) {
			case "001":
				tutorialDevilAnalyzeOtherTarget_.pressturn.tag = "tutorial_tgt_node_0";
				break;
			}
		}

		/// <summary>
		/// 背景の上の座標を取得する
		/// </summary>
		/// <returns>The top width.</returns>
		/// <param name="root">Root.</param>
		/// <param name="diff">Diff.</param>
		public float GetUITopHeight(GameObject root, float diff = 0.0f) {
			float height = 0.0f;
			RectTransform rt = gobBase_.GetComponent<RectTransform>();
			if( rt != null) {
				var canvas = GetComponentInParent<Canvas>();
				var vector = rt.localPosition;
				// Temporarily shifts the base down by its own height plus diff to sample that
				// point, then restores the saved local position.
				rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - rt.sizeDelta.y + diff, rt.localPosition.z);
				height = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, rt.position).y;
				rt.localPosition = vector;
			}

			return height;
		}

		/// <summary>
		/// セーフエリア以下は非表示
		/// </summary>
		public void SetupSafeArea() {
			// Only runs when GameManager reports no safe area and a LightMode is assigned.
			if( BattleCommon.Singleton<GameManager>.Instance.IsSafeAreaExiest == false && lightMode_ != null) {
				lightMode_.SetupSafeArea();
			}
		}

		/// <summary>
		/// 回復/減少演出開始
		/// </summary>
		private IEnumerator decPressturn( int decNum, ModelPressTurn pt, PressturnConsumeResult result,
			bool dispMessage, bool isTurnChange ) {
			var gameMgr = BattleCommon.Singleton<GameManager>.Instance;

			bool isHeal = false;
			bool isDamage = false;

			// A refresh that arrives during a running animation waits for it to finish; Refresh
			// has already updated lastPtCount by then.
			while (decTurnAnim) {
				yield return null;
			}
			// 適用と違うなら再生しない
			if (pt.Type != groupType_) {
				// The shown side can change while waiting, so the group is checked again before
				// drawing.
				yield break;
			}
			// Set before drawing, so a later Refresh, ChangeTurn or Clear waits until the hold
			// below ends.
			decTurnAnim = true;

			#region アイコンの表示

			// 演出終了時のメッセージを制御する
			var num = Mathf.Min(itemList.Count, pt.Length);
			var finishCount = 0;

			for (var index = 0; index < num; ++index) {
				var ic = pt[index];
				var item = itemList[index];

				// The finish callback only counts completions; every icon gets the same decNum and
				// damage flag.
				var result_type = Refresh(index, ic, item, decNum, () => {
					if (++finishCount < num) {
						return;
					}
				}, result.isDamage);
				switch (result_type) {
				case ResultType.Damage:
					isDamage = true;
					break;
				case ResultType.Heal:
					isHeal = true;
					break;
				}
			}
			// Heal and damage sounds each play at most once per refresh, and both play when some
			// icons fill while others empty.
			if(isHeal) {
				gameMgr.Sound.PlaySE(SE_SYS_CMN.BTL_PTB_UP02);
			}
			if (isDamage) {
				gameMgr.Sound.PlaySE(SE_SYS_CMN.BTL_PTB_DOWN02);
			}
			#endregion
			
			// Steps the wait enumerator by hand, yielding one frame per step, so decTurnAnim stays
			// set until it finishes.
			var wait = BattleCommon.WaitActionWithParam(0.8f, () => {});
			while (wait.MoveNext()) {
				yield return null;
			}

			decTurnAnim = false;
		}

		/// <summary>
		/// ピンチターンを初期時に戻す
		/// </summary>
		private IEnumerator clearPressturn() {
			// Zeroed at once, before the wait, so a Refresh arriving meanwhile measures from 0.
			lastPtCount = 0;

			//アニメーション終了待ち
			while (decTurnAnim) { yield return null; }
			//リセット
			for (int i = 0; i < itemList.Count; i++) {
				itemList[i].Reset();
			}
			decTurnAnim = false;
		}

		/// <summary>
		/// ターン変更
		/// </summary>
		private IEnumerator ChangeTurn(ModelPressTurn pt, Color color) {
			// Set before waiting so IsAnimating is true from the moment ChangeTurn is called.
			changeTurnAnim = true;

			// アニメーション終了待ち
			while ( decTurnAnim ) yield return null;

			int num = Mathf.Min(itemList.Count, pt.Length);
			for (int index = 0; index < num; index++) {
				itemList[index].SetColor(color);
				// decCount 0 and an empty callback redraw each icon for the new side; SetEmpty
				// then never picks a double-out animation.
				Refresh(index, pt[index], itemList[index], 0, () => { });
			}
			var wait = BattleCommon.WaitActionWithParam(0.5f, () => {});
			while (wait.MoveNext()) {
				yield return null;
			}

			changeTurnAnim = false;
		}

		private enum ResultType {
			None,
			Damage,
			Heal,
		}

		/// <summary>
		/// 更新
		/// </summary>
		private ResultType Refresh(int index, ModelPressTurn.Icon ic, PressturnItemView item, int decCount, System.Action animationFinish, bool isDamage = false)
		{
			item.AnimationReset();

			var result_type = ResultType.None;

			if (ic.IsEmpty) {
				// The callback is assigned before each Set call because those calls may invoke it
				// synchronously when nothing animates.
				item.AnimationFinish = animationFinish;

				if (item.SetEmpty(decCount, isDamage)) {
					result_type = ResultType.Damage;
				}
				return result_type;
			}
			if (ic.IsHalf) {
				item.AnimationFinish = animationFinish;

				if (item.SetHalf(decCount)) {
					result_type = ResultType.Heal;
				}
				return result_type;
			}
			if (ic.IsFull) {
				item.AnimationFinish = animationFinish;

				// プラス操作の場合、アニメーションを変更する
				if (item.SetFull(decCount, index >= 5)) {
					result_type = ResultType.Heal;
				}
				return result_type;
			}

			// An icon that is neither empty, half nor full reports its finish directly.
			if( animationFinish != null ) {
				animationFinish();
			}

			return result_type;
		}

		private void RefreshActive(ModelPressTurn.Icon ic, PressturnItemView item, bool flag) {
			// Passes the model icon's count rather than the item's stored count.
			item.SetActive(ic.Count, flag);
		}
	}
}
