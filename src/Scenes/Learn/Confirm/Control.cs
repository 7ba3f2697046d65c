/*
 * Runs the learn confirmation screen. It builds the view from the model in the scene argument,
 * plays a tutorial drama when the model has one, and wires the yes, no, back, skill and long-press
 * handlers. Yes clears the scroll on the object tagged "fusion_ui" and starts LearnProc. LearnProc
 * checks the ingredient against eight warning conditions and asks for confirmation in a dialog if
 * any of them apply. It then either adds "Learn.DoLearn" or reattaches the handlers. The id of the
 * last added scene, kept by Scene, decides whether OnStart re-shows the view and whether OnEnd
 * hides both canvases.
 */
using System.Collections;
using UnityEngine;
using Peltevex.Game.Drama;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.DevilSkillSimple;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using TALVORA.uGUI;
using TextManager = TALVORA.Text.Manager;

namespace Peltevex.Scenes.Learn.Confirm {
	public class Control : MonoBehaviour {
		
		private Scene scene_ = null;
		
		private View view_ = null;
		private ButtonBack btnBack_ = null;
		
		private GameObject learn_ui = null;
		
		public void OnInit()
		{
		}
		
		public void OnStart(string addSceneId)
		{
			// 継承したシーン
			var model = scene_.argument.model;
			// UI
			if (view_ == null) {
				// The first start creates the view and the back button.
				view_ = View.Create (model, model.ingredient_devil, model.ingredient_devil_item, model.isItem, model.isSkillCard);
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
			}
			else if(addSceneId != "DevilSimple" && addSceneId != "DevilSkillSimple") {
				view_.GetComponent<Canvas>().enabled = true;
				view_.Restart();
			}

			// 学習確認チュートリアル
			if (model.igt != null) {
				// The Learn drama slot is used both to start the drama and in OnTutorialTap and
				// OnTutorialEnd, so all three refer to the same entry.
				int idx = (int)View.DramaType.Learn;

				this.view_.OnDramaStart (idx, View.DramaType.Learn);
				ViewOnDrama.Create (
					model.igt, "012",
					(is_skip) => {
						OnTutorialEnd (idx, View.DramaType.Learn);
					},
					(string tag) => {
						this.OnTutorialTap(tag);
					},
					null, false, TALVORA.uGUI.Layer.Overlay, false
				);
			}
		}
		
		public void StartControl()
		{
			// ボタン
			btnBack_.onClick = () => {
				scene_.OnBackScene();
			};
			
			// グループ
			if (learn_ui == null) {
				// The lookup runs only while learn_ui is null. Once found, the object is cached;
				// if it is not found, the lookup is tried again on the next StartControl.
				learn_ui = GameObject.FindWithTag ("fusion_ui");
			}
			
			// キャンバスオン
			if (learn_ui != null) {
				learn_ui.GetComponent<Canvas>().enabled = true;
			}


			// UIコールバック
			view_.onClickYes = () => {
				// 吸い込みを解除する
				learn_ui.GetComponent<Peltevex.Scenes.Learn.View>().Rscr.Clear();
				// 学習処理の確認をはさむ
				StartCoroutine(LearnProc());
			};
			
			view_.onClickNo = () => {
				// 戻る
				scene_.OnBackScene();
			};
			
			// スキルタップ
			view_.onSkill = (SCSkill skill, bool is_awk) => {
				// A null skill or a skill id of 0 opens nothing.
				if (skill != null && skill.id != 0) {
					var arg = new DevilSkillSimple.Argument(skill, is_awk);
					this.scene_.OnAddScene("DevilSkillSimple", arg);
				}
			};
			view_.onLongPressItem = OnLongPressItem;

		}
		
		public void StopControl()
		{
			// ボタンコールバック削除
			btnBack_.onClick = null;
			
			// UIコールバック削除
			view_.onClickYes = null;
			view_.onClickNo = null;
			view_.onSkill = null;
			view_.onLongPressItem = null;
		}
		
		public void OnEnd(string nextSceneName)
		{
			switch(nextSceneName) {
			case "Learn.DoLearn":
				view_.End();
				view_.GetComponent<Canvas>().enabled = false;
				// 学習UI戻す
				if (learn_ui != null) {
					learn_ui.GetComponent<Canvas>().enabled = false;
				}
				break;
			}
		}
		
		private void OnLongPressItem(Peltevex.Http.Devil.SCDevil devil)
		{
			// Non-item entries open DevilSimple. Item entries open ItemSimple with PrizeSkillCard
			// when IsItemTypeByDevilId matches 22, and with Prize otherwise.
			if (devil.isItem == false) {
				scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true));
			}
			else {
				if (scene_.argument.model.IsItemTypeByDevilId(devil.id, 22)) {
					scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(devil.PrizeSkillCard));
				}
				else {
					scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(devil.Prize));
				}
			}
		}

		private IEnumerator LearnProc()
		{
			
			// Handlers are detached first so nothing can start LearnProc again while the warning
			// dialog is open.
			StopControl();
			Model model = this.scene_.argument.model;
			
			// Only the single ingredient is checked, wrapped in a one-element array for the
			// IsInclude checks.
			long[] devils = new long[]{model.ingredient_devil};

			bool warn_rare = model.IsIncludeRare(devils);
			bool warn_lv = model.IsIncludeLv(devils);
			bool warn_awaken = model.IsIncludeAwaken(devils);
			bool warn_maga = model.IsIncludeMaga(devils);
			bool warn_sk_pt = model.IsIncludeSkillPoint(devils);
			bool warn_sk_ln = model.IsIncludeSkillLearn(devils);
			bool warn_party = model.IsIncludeParty(devils);
			bool warn_dispatch = model.IsIncludeDispatch(devils);			
			
			// ok is true only when none of the eight checks apply; in the tutorial it is forced to
			// true and the dialog is skipped.
			bool ok = !warn_rare && !warn_lv && !warn_awaken && !warn_maga && !warn_sk_pt && !warn_sk_ln && !warn_party && !warn_dispatch;
			if (model.isTutorial) {
				ok = true;
			}
			if (!ok) {
				// The message is the base text followed by one text per warning that applies. The
				// rarity text receives Model.DEVIL_RARITY_WARN.
				string warn_msg = TextManager.GetText("learn_devil_warning_msg");
				if (warn_rare) warn_msg += TextManager.GetText("devil_warning_rare", Model.DEVIL_RARITY_WARN);
				if (warn_lv) warn_msg += TextManager.GetText("devil_warning_lv");
				if (warn_awaken) warn_msg += TextManager.GetText("devil_warning_awaken");
				if (warn_maga) warn_msg += TextManager.GetText("devil_warning_maga");
				if (warn_sk_pt) warn_msg += TextManager.GetText("devil_warning_sk_pt");
				if (warn_sk_ln) warn_msg += TextManager.GetText("devil_warning_sk_ln");
				if (warn_party) warn_msg += TextManager.GetText("devil_warning_party");
				if (warn_dispatch)	warn_msg += TextManager.GetText("devil_warning_dispatch");
			 	
				bool close = false;
				new Common.UI.Dialog.Control( 
					TextManager.GetText("learn_devil_warning_title"), warn_msg, null,
				    (int _idx) => {
						// Only a callback index of 1 sets ok, and every callback sets close.
						if (_idx == 1) ok = true;
						close = true;
					},
					Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Cancel, Common.UI.Dialog.Button.Ok
				);
				// The coroutine waits one frame at a time until the dialog callback sets close.
				while (!close) {
					yield return null;
				}
			}
			
			if (ok) {
				var arg = new Peltevex.Scenes.Learn.DoLearn.Argument(this.scene_.argument.model);
				this.scene_.OnNextScene("Learn.DoLearn", arg);
			}
			else {
				// A declined warning leaves the screen in place and only reattaches the handlers.
				StartControl();
			}
		}

		// チュートリアル
		private void OnTutorialTap(string tag) {
			// Tutorial taps are always routed to the Learn drama slot.
			int idx = (int)View.DramaType.Learn;

			this.view_.InvokeDramaTap (idx, tag);
		}

		private void OnTutorialEnd(int idx, View.DramaType type) {
			this.view_.OnDramaEnd (idx, type);
		}
	}
}
