/*
 * Runs the confirmation step of a two-devil fusion. The first start builds the view from the two
 * stock devils named by the scene argument. Later starts either re-show it or, when returning from
 * DevilSimple, apply the devil update that the scene stored in the model. StartControl wires the
 * view's callbacks, and the Yes handler checks locks and magnetite before starting FusionProc.
 * FusionProc unwires input, asks through a dialog when any warning applies, then subtracts
 * magnetite and moves to Fusion.Double.DoFusion. In tutorial mode each start also opens a drama
 * that targets the Yes button.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using Peltevex.Common.Scene;
using Peltevex.Common;
using Peltevex.Game.Drama;
using Peltevex.Game.Fusion;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Game.PlayerInfo;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Fusion.Double.Confirm
{
	public class Control : MonoBehaviour
	{
		Scene	scene_			= default(Scene);
		Model	model_			= default(Model);
		View	view_			= default(View);
		Peltevex.Common.UI.ButtonBack btnBack_ = default(Peltevex.Common.UI.ButtonBack);
		GameObject fusion_ui	= default(GameObject);

		public void OnInit() {
		}

		public void OnStart(string nextSceneId) {

			// view_ is assigned only in this branch, so it is null only on the first start and
			// later starts reuse the same view.
			if(view_ == null) {
				// 合体元デビルの取得
				var mng = model_.FusionManager;
				var dvA = mng.GetStockDevilUniq(scene_.argument.uniqA);
				var dvB = mng.GetStockDevilUniq(scene_.argument.uniqB);
				view_ = View.Create(dvA, dvB, model_.FusionManager);
				btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
			} else {
			                // Returning from any scene other than DevilSimple re-enables the
			                // canvases that OnEnd disabled for DoFusion. Returning from
			                // DevilSimple only pushes the stored devil update and then clears it,
			                // so the update is applied once.
			                if(nextSceneId != "DevilSimple") {
				               view_.GetComponent<Canvas>().enabled = true;
				               view_.Restart();
				               if(fusion_ui != null) fusion_ui.GetComponent<Canvas>().enabled = true;
			                } else {
				               if(model_.updateDevil != null) {
					              view_.UpdateDevil(model_.updateDevil);
					              model_.updateDevil = null;
				               }
			                }
			}

		        var fusionMng = model_.FusionManager;
		        // Tutorial mode needs TutorialData present with a nonzero id; the drama then
		        // restarts on every OnStart, including returns from other scenes.
		        var isTutorial = fusionMng.TutorialData != null && fusionMng.TutorialData.id != 0;
		        if(isTutorial) {
			       TutorialStartNext();
		        }
		}

		public void StartControl() {
			btnBack_.onClick = () => { scene_.OnBackScene(); };
			// money is the cost computed by the view at tap time, zero in the tutorial. Locks are
			// checked first, so a locked devil shows the lock message even when magnetite is also
			// short.
			view_.onClickYes = (int money) => {
				var holdMagnetite = model_.FusionManager.getMagnetiteOwn();
				if(view_.Btns[0].Devil.is_lck || view_.Btns[1].Devil.is_lck) {
					Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_lock"));
				} else if(holdMagnetite < money) {
					Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_not_enough_mag"));
				} else {
					StartCoroutine(FusionProc(money));
				}
			};
			view_.onClickNo = () => { scene_.OnBackScene(); };
			view_.onClickItem = OnClickItem;
			view_.onLongPressItem = OnLongPressItem;

			// The tagged fusion_ui object is looked up once and cached; later calls only re-enable
			// its canvas.
			if(fusion_ui == null) fusion_ui = GameObject.FindWithTag("fusion_ui");
			if(fusion_ui != null) fusion_ui.GetComponent<Canvas>().enabled = true;
		}

		/// <summary>
		/// Clearing every callback keeps further taps from reaching this control while FusionProc
		/// waits or the scene changes.
		/// </summary>
		public void StopControl() {
		        btnBack_.onClick = null;
			view_.onClickYes = null;
			view_.onClickNo = null;
			view_.onClickItem = null;
			view_.onLongPressItem = null;
		        btnBack_.onClick = null;
		}

		public void OnEnd(string nextScene) {
			// Only the move to DoFusion hides the view and fusion_ui. Other next scenes, such as
			// DevilSimple, leave them as they are.
			switch(nextScene) {
			case "Fusion.Double.DoFusion":
				view_.End();
				view_.GetComponent<Canvas>().enabled = false;
				if(fusion_ui != null) fusion_ui.GetComponent<Canvas>().enabled = false;
				break;
			}
		}

		/// <summary>
		/// Both a tap and a long press open DevilSimple for the tapped devil, with identical
		/// arguments.
		/// </summary>
		void OnClickItem(Peltevex.Http.Devil.SCDevil devil) {
			var a = new Peltevex.Scenes.DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true);
			scene_.OnAddScene("DevilSimple", a);
		}

		void OnLongPressItem(Peltevex.Http.Devil.SCDevil devil) {
			var a = new Peltevex.Scenes.DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true);
			scene_.OnAddScene("DevilSimple", a);
		}

		void TutorialStartNext() {
			var mng = model_.FusionManager;
			// idx is fixed at 0, the only step the view's tutorial handlers act on, where the Yes
			// button is tagged as the target. The end callback ignores is_skip.
			var idx = 0;
			view_.OnDramaStart(idx, View.DramaType.Tutorial);
			Peltevex.Game.Drama.ViewOnDrama.Create(
			                                mng.TutorialData, "004",
			                                (bool is_skip) => { OnTutorialEnd(idx); },
			                                OnTutorialTap
			);
		}

		void OnTutorialTap(string tag) {
			var mng = model_.FusionManager;
			// Taps are forwarded with the manager's tutorial_idx rather than the fixed 0 used at
			// start.
			var idx = mng.tutorial_idx;
			view_.InvokeDramaTap(idx, tag);
		}

		void OnTutorialEnd(int idx) {
			view_.OnDramaEnd(idx, View.DramaType.Tutorial);
		}

		/// <summary>
		/// The magnetite check and deduction happen only after any warning dialog is resolved. The
		/// scene changes only when ok ends up true.
		/// </summary>
		IEnumerator FusionProc(int money) {

			StopControl();

			// 確認
			var model = scene_.argument.fusionMng;
			var devils = new long[]{ scene_.argument.uniqA, scene_.argument.uniqB };
			var warn_rare			= model.IsIncludeRare(devils);
			var warn_lv				= model.IsIncludeLv(devils);
			var warn_awaken			= model.IsIncludeAwaken(devils);
			var warn_maga			= model.IsIncludeMaga(devils);
			var warn_sk_pt			= model.IsIncludeSkillPoint(devils);
			var warn_sk_ln			= model.IsIncludeSkillLearn(devils);
			var warn_party			= model.IsIncludeParty(devils);
			var warn_dispatch		= model.IsIncludeDispatch(devils);
			// ok is true only when none of the eight checks flags either devil.
			bool ok = (!warn_rare && !warn_lv && !warn_awaken
			           && !warn_maga && !warn_sk_pt && !warn_sk_ln && !warn_party && !warn_dispatch);
			// The tutorial skips every warning and goes straight to fusion.
			if(model.isTutorial()) ok = true;
			if(!ok) {
				string warn_msg = TALVORA.Text.Manager.GetText("fusion_double_devil_warning_msg");
				if(warn_rare) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_rare", Peltevex.Game.Fusion.Manager.DEVIL_RARITY_WARN);
				if(warn_lv)   warn_msg += TALVORA.Text.Manager.GetText("devil_warning_lv");
				if(warn_awaken)   warn_msg += TALVORA.Text.Manager.GetText("devil_warning_awaken");
				if(warn_maga) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_maga");
				if(warn_sk_pt) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_pt");
				if(warn_sk_ln) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_ln");
				if(warn_party) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_party");
				if(warn_dispatch) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_dispatch");
				bool close	= false;
				// The callback sets ok only for index 1, the second button (Ok); any choice sets
				// close. The loop then yields one frame at a time until the dialog is closed.
				new Peltevex.Common.UI.Dialog.Control
					(
					 TALVORA.Text.Manager.GetText("fusion_double_devil_warning_title"),
					 warn_msg,
					 null,
					 (int _idx) => { if(_idx == 1) ok = true; close = true; },
					 Peltevex.Common.UI.Dialog.Size.Auto,
					 Peltevex.Common.UI.Dialog.Button.Cancel,
					 Peltevex.Common.UI.Dialog.Button.Ok
					); 
				while(close == false) yield return null;
				// Callbacks are rewired whatever the choice, so after Cancel the confirm screen
				// accepts input again. After Ok the coroutine goes on to the fusion below.
				StartControl();
			}

			// 結果OKなら合成処理へ
			if(ok) {
				// Magnetite is subtracted here, before the scene switch, using the amount passed
				// in from the view.
				Peltevex.Game.PlayerInfo.Model.SubMagnetite(money);
				// The confirm argument is copied field by field; resultDevil becomes
				// resultDevilId, and the manager comes from the model, which the scene filled from
				// the argument.
				var a = new Peltevex.Scenes.Fusion.Double.DoFusion.Argument(
				                                                          scene_.argument.a,
				                                                          scene_.argument.b,
				                                                          scene_.argument.uniqA,
				                                                          scene_.argument.uniqB,
				                                                          scene_.argument.resultDevil,
				                                                          model_.FusionManager
				);
				scene_.OnNextScene("Fusion.Double.DoFusion", a);
			}
		}

	}
}
