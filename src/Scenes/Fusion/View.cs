/*
 * Builds and drives the fusion top menu. Create instantiates the menu prefab, and Setup loads the
 * two-item and multi sub-menus, wires their buttons to private handlers and applies the locked
 * state. A button press blocks input through the CanvasGroup, starts the menu animation, waits
 * menu_wait seconds and then raises the matching public Action, which the owner assigns. If that
 * Action is null, the handler does nothing. DoubleToTop, MultiToTop and Restart restore the menu
 * after a sub-screen, and End clears the callbacks and stops pending coroutines. In tutorials,
 * target buttons are tagged so that a drama tap can invoke their onClick through the same
 * listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TALVORA.uGUI;
using TALVORA.Text;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Drama;
using Peltevex.Http.Facility;
using Peltevex.Utility;

using Peltevex.Game;
using Peltevex.Game.Facility;

using Peltevex.Sys.UI;
using Peltevex.Sys.Sound;

namespace Peltevex.Scenes.Fusion {
	public class View : Utility.MVC.View {

		/// <summary>
		/// Used by ClickTwoProc and ClickMultiProc as the pause between starting the menu animation
		/// and invoking the callback.
		/// </summary>
		const float menu_wait = 0.25f;	// テキストを見せるための間

		public Action onClickTwo = null;		// ２合成したとき
		public Action onClickMulti = null;		// 複数合成したとき
		public Action onClickIngredient = null;	// 合成対象把握したとき
		public Action onClickResult = null;		// 合成対象把握したとき(ダブル)
		public Action onClickBack = null;		// 戻るボタンを押したとき
		public Action onLockMulti = null;       // マルチ合成が解放されていない時にロックボタンが押された時
		public Action onClickUpgrade = null;	// レベルアップメニュー表示

		[SerializeField]Button btnTwo = null;			// ２合成ボタン
		[SerializeField]Button btnMulti = null;			// 複数合成ボタン
		[SerializeField]Animator animTwo = null;		// ２合成アニメーション
		[SerializeField]Animator animMulti = null;		// 複数合成アニメーション
		[SerializeField]Button btnIngredient = null;	// 合成対象把握ボタン
		[SerializeField]Button btnResult = null;		// 合成対象把握ボタン
		[SerializeField]Text txtIngredient = null;		// 合成対象把握　テキスト
		[SerializeField]Text txtResult = null;			// 合成対象把握　テキスト
		[SerializeField]Transform charaRoot = null;		// キャラクター表示ルート
		[SerializeField]Transform multiLockObj = null;		// マルチロック中に出るオブジェクト
		[SerializeField]Button btnLocked = null;			// マルチがロックされているので開放する
		[SerializeField]UpgradeBtnView btnUpgrade = null;	// レベルアップ施設アイコン

		ButtonBack btnBack = null;
		Game.Fusion.Manager fusionMng = null;
		/// <summary>
		/// Holds at most one info window: InfoCreate destroys the previous one before creating
		/// another, End destroys it, and Restart reactivates it.
		/// </summary>
		GameObject infoObj = null;
		CharaView charaView = null;
		/// <summary>
		/// Set by Setup and MultiLock. DoubleToTop reads it to choose between showing the lock
		/// overlay with the "locked" trigger and showing btnMulti with "entry".
		/// </summary>
		bool multi_locked=false;

		public enum DramaType {
			TutorialTwo = 0,
			TutorialMulti = 1,
		}

		/// <summary>
		/// Each set looks up the CanvasGroup on this object. false stops the whole menu from
		/// receiving clicks while a transition coroutine runs.
		/// </summary>
		bool Interactable { set { GetComponent<CanvasGroup>().blocksRaycasts = value; } }

		// 2合成合成のときはdouble_lockd->true...そんでうごくな
		static public View Create(bool double_locked, bool multi_locked, Game.Fusion.Manager fmng) {
			// Setup resolves every button, animator and text the other members use, so it must
			// finish before anything else is called on the view.
			View v = Sys.UI.Manager.Create<View>("Prefabs/Fusion/separate_fusion_ui", null, "fusion", null, Layer.UI);
			v.Setup(double_locked,multi_locked,fmng);
			return v;
		}

		/// <summary>
		/// After the callbacks are cleared, any later listener call falls through the null checks
		/// in the click handlers without reaching the owner.
		/// </summary>
		public void End() {
			onClickBack = null;
			onClickTwo = null;
			onClickMulti = null;
			onClickIngredient = null;
			onClickResult = null;

			if (infoObj != null) {
				UnityEngine.Object.Destroy(infoObj);
			}
			Hide();

			// Stops any ClickTwoProc, ClickMultiProc or LockObjOff still waiting, so none of them
			// resumes and invokes a cleared callback after End.
			StopAllCoroutines();
		}

		public override void Show() {
			if (charaView != null) { charaView.Show(); }
		}

		public override void Hide() {
			if (charaView != null) { charaView.Hide(); }
		}

		/// <summary>
		/// Undoes the input block and brings back the info window and the character, for returning
		/// to this menu from a sub-screen.
		/// </summary>
		public void Restart() {
			Interactable = true;
			if (infoObj != null) {
				infoObj.SetActive(true);
			}
			Show();
		}

		// ２合成への移行
		void ToDouble() {
			// A trigger stays set until the Animator consumes it. Leftover "material" or "result"
			// triggers from OnClickIngredient or OnClickResult are therefore cleared before
			// "touch" is fired.
			animTwo.ResetTrigger("material");
			animTwo.ResetTrigger("result");
			animTwo.SetTrigger("touch");
			animMulti.SetTrigger("out");
			btnMulti.gameObject.SetActive(false);

			// The lock overlay is hidden 0.1 seconds later rather than in the same frame.
			StartCoroutine(LockObjOff());
		}

		/// <summary>
		/// Skips the transition. Play jumps layer 0 of each Animator to the end (normalized time 1)
		/// of the stay and out states. The multi button and lock overlay are hidden at once, and
		/// onClickTwo runs in the same frame with no input block and no menu_wait pause.
		/// </summary>
		void ToDoubleQuick() {
			animTwo.ResetTrigger("material");
			animTwo.ResetTrigger("result");
			//	力技
			animTwo.Play(Animator.StringToHash("cube_two_division_stay"),0,1f);
			animMulti.Play(Animator.StringToHash("cube_multi_out"), 0, 1f);
			btnMulti.gameObject.SetActive(false);
			multiLockObj.gameObject.SetActive(false);
			onClickTwo();
		}

		IEnumerator LockObjOff(){
			yield return new WaitForSeconds(0.1f);
			multiLockObj.gameObject.SetActive(false);
		}

		// マルチへ移行
		void ToMulti() {
			animTwo.SetTrigger("out");
			animMulti.SetTrigger("out");
		}

		// 二合成の説明からトップに帰ってきたとき
		public void DoubleToTop() {
			// Only the two-item menu is sent back. The multi menu is rebuilt from multi_locked the
			// same way Setup builds it on first display.
			animTwo.SetTrigger("back");
			if (multi_locked) {
				btnMulti.gameObject.SetActive(false);
				multiLockObj.gameObject.SetActive(true);
				animMulti.SetTrigger("locked");
			} else {
				btnMulti.gameObject.SetActive(true);
				multiLockObj.gameObject.SetActive(false);
				animMulti.SetTrigger("entry");
			}

		}

		// 3合成の説明からトップに帰ってきたとき
		void MultiToTop()
		{
			animTwo.SetTrigger("entry");
			animMulti.SetTrigger("entry");
		}

		// 情報ウィンドウ生成
		public void InfoCreate(string msg) {
			if (infoObj != null) {
				UnityEngine.Object.Destroy(infoObj);
			}
			infoObj = Common.UI.InfoView.Create(msg, "fusion").gameObject;

			// The back button is created once, with the first info window, and wired to
			// OnClickBack. Later calls only move it to the last sibling of this view, so uGUI
			// draws it above siblings added since.
			if (btnBack != null) {
				btnBack.transform.SetAsLastSibling();
			} else {
				btnBack = ButtonBack.Create(transform);
				btnBack.onClick = OnClickBack;
			}
		}

		// 施設の状態変化あれば更新
		public void SetUpgradeBadge(SCFacility ugFac) {
			if (btnUpgrade != null) {
				btnUpgrade.SetBadge(ugFac != null ? ugFac.CanUpgrade() : false);
			}
		}

		void Setup(bool double_locked, bool multi_locked,Game.Fusion.Manager fmng) {
			// Each sub-menu prefab is instantiated under its named root first, because the lookups
			// below search inside these new instances.
			UnityEngine.Transform rtf_two = transform.Find("stretch_root/menu_two_root");
			UnityEngine.GameObject menu_two = Sys.UI.Manager.Create("Prefabs/Fusion/separate_fusion_menu_two", rtf_two);

			UnityEngine.Transform rtf_multi = transform.Find("stretch_root/menu_multi_root");
			UnityEngine.GameObject menu_multi = Sys.UI.Manager.Create("Prefabs/Fusion/separate_fusion_menu_multi", rtf_multi);

			UnityEngine.Transform rtf_upg = transform.Find("stretch_root/btn_lv_up_root");
			UnityEngine.GameObject obj_upg = Sys.UI.Manager.Create("Prefabs/Fusion/separate_btn_upgade", rtf_upg);

			// These assignments replace whatever the serialized fields held, using fixed child
			// paths inside the sub-menu prefabs.
			btnTwo = menu_two.transform.Find("anim_root/obj_root/btn_00").GetComponent<Button>();
			btnMulti = menu_multi.transform.Find("anim_root/obj_root/btn_00").GetComponent<Button>();

			animTwo = menu_two.transform.Find("anim_root").GetComponent<Animator>();
			animMulti = menu_multi.transform.Find("anim_root").GetComponent<Animator>();

			btnIngredient = menu_two.transform.Find("anim_root/obj_root/btn_01").GetComponent<Button>();
			btnResult = menu_two.transform.Find("anim_root/obj_root/btn_02").GetComponent<Button>();

			txtIngredient = menu_two.transform.Find("anim_root/obj_root/txt_title_00").GetComponent<Text>();
			txtResult = menu_two.transform.Find("anim_root/obj_root/txt_title_01").GetComponent<Text>();

			charaRoot = transform.Find("stretch_root/chara_root").GetComponent<RectTransform>();
			multiLockObj = menu_multi.transform.Find("anim_root/obj_lock").GetComponent<RectTransform>();
			btnLocked = menu_multi.transform.Find("anim_root/obj_lock/lock_decision").GetComponent<Button>();

			btnUpgrade = obj_upg.GetComponent<UpgradeBtnView>();

			this.fusionMng = fmng;
			this.multi_locked = multi_locked;

			btnTwo.onClick.AddListener(OnClickTwo);
			btnMulti.onClick.AddListener(OnClickMulti);

			// double_locked only disables btnTwo. Its listener is still added above.
			if (double_locked) {
				btnTwo.interactable = false;
			}

			animTwo.SetTrigger("entry");
			if (multi_locked) {

				multiLockObj.gameObject.SetActive(true);
				animMulti.SetTrigger("locked");
				// The lock button gets its listener only on this path, when the view is created
				// with multi locked.
				btnLocked.onClick.AddListener(()=> {OnMultiLocked();});

			} else {
				btnMulti.gameObject.SetActive(true);
				multiLockObj.gameObject.SetActive(false);
				animMulti.SetTrigger("entry");
			}

			btnResult.onClick.AddListener(OnClickResult);
			btnIngredient.onClick.AddListener(OnClickIngredient);

			txtIngredient.text = TALVORA.Text.Manager.GetText("fusion_double_ingredient");
			txtResult.text = TALVORA.Text.Manager.GetText("fusion_double_btn_result");

			// No character is created during a tutorial, which is why Show and Hide check
			// charaView for null.
			if (!fusionMng.isTutorial()) {
				Game.Facility.Serif.Data serif_data = Game.Facility.Serif.GetFusionEntry(-1);
				charaView = CharaView.Create(
												charaRoot,
												TALVORA.Text.Manager.GetText("fusion_top_chara_name"),
												Model.CharacterName,
												"idle",
												serif_data.voice,
												serif_data.text,
												CharaView.Type.Left,
												true,
												"drama"
											 );
			}
			// The lambda reads onClickUpgrade at click time, so the owner can assign it after
			// Create returns.
			btnUpgrade.Setup(()=>{if (onClickUpgrade != null){onClickUpgrade();}},false);
			btnUpgrade.SetBadge(fmng.Facility.CanUpgrade());
		}

		void OnMultiLocked() {
			if (onLockMulti != null) {
				onLockMulti();
			}
		}

		/// <summary>
		/// Toggles the overlay and keeps the lock for DoubleToTop. btnMulti and the animator are
		/// left unchanged.
		/// </summary>
		public void MultiLock( bool flag ) {
			multi_locked = flag;
			multiLockObj.gameObject.SetActive(flag);
		}

		public void ForceClickTwo() {
			// Takes the instant path. ForceClickMulti, by contrast, goes through the animated
			// ClickMultiProc.
			ToDoubleQuick();
		}

		// ２合成ボタンを押したとき
		void OnClickTwo() {
			StartCoroutine(ClickTwoProc());
		}

		IEnumerator ClickTwoProc() {
			// With no onClickTwo assigned, nothing plays and input stays enabled. Otherwise the
			// order is: input off, animation, menu_wait pause, callback, input back on.
			if (onClickTwo != null) {
				Interactable = false;
				ToDouble();
				yield return new WaitForSeconds( menu_wait );
				onClickTwo.Invoke();
				Interactable = true;
			}
		}

		public void ForceClickMulti()
		{
			OnClickMulti();
		}

		// 複数合成ボタンを押したとき
		void OnClickMulti() {
			StartCoroutine(ClickMultiProc());
		}

		IEnumerator ClickMultiProc()
		{
			// Same shape as ClickTwoProc, plus MultiToTop after the callback returns, so both
			// menus re-enter as soon as onClickMulti finishes.
			if (onClickMulti != null) {
				Interactable = false;
				ToMulti();
				yield return new WaitForSeconds(menu_wait);
				onClickMulti.Invoke();
				MultiToTop();
				Interactable = true;
			}
		}

		// ２合成　素材＋結果ボタンを押したとき
		void OnClickResult() {
			if (onClickResult != null) {
				// "result" and "return" are both set within this one call, with the callback
				// between them. The controller's transitions decide how the two pending triggers
				// are consumed.
				animTwo.SetTrigger("result");
				onClickResult.Invoke();
				animTwo.SetTrigger("return");
			}
		}

		void OnClickIngredient() {
			if (onClickIngredient != null) {
				animTwo.SetTrigger("material");
				onClickIngredient.Invoke();
				animTwo.SetTrigger("return");
			}
		}

		void OnClickBack() {
			if (onClickBack != null) {
				onClickBack.Invoke();
			}
		}

		void Awake() {

		}

		// ドラマのアニメーション瞬間
		public void OnTutorialDramaStart( int idx, int tut_id ) {
			// Tutorial 300 tags btnTwo and btnIngredient, and tutorial 316 tags btnMulti. These
			// tags are what InvokeDramaTap matches against. Any other id changes nothing.
			switch (tut_id) {
			case 300:
				btnTwo.tag = "tutorial_tgt_node_0";
				btnIngredient.tag = "tutorial_tgt_node_1";
				break;
			case 316:
				btnMulti.tag = "tutorial_tgt_node_0";
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Each matched tag is reset to "Untagged" before the button's onClick is invoked, so the
		/// tap runs the same listeners as a real press.
		/// </summary>
		public void InvokeDramaTap( int idx, string tag, int tut_id ) {
			switch (tut_id) {
			case 300:
				switch (tag) {
				case "tutorial_tgt_node_0":
					btnTwo.tag = "Untagged";
					btnTwo.onClick.Invoke();
					break;
				case "tutorial_tgt_node_1":
					btnIngredient.tag = "Untagged";

					ViewOnDrama.End();
					btnIngredient.onClick.Invoke();
					break;
				default:
					break;
				}
				break;
			case 316:
				switch (tag) {
				case "tutorial_tgt_node_0":
					btnMulti.tag = "Untagged";
					btnMulti.onClick.Invoke();
					break;
				default:
					break;
				}
				break;
			default:
				break;
			}
		}

		public void OnTutorialDramaEnd( int idx, int tut_id ) {
			switch (idx) {
			case (int)DramaType.TutorialTwo:
				break;
			default:
				break;
			}
		}

	}
}
