/*
 * Drives the multi-fusion recipe list scene. OnStart builds or revives the list view. StartControl
 * and StopControl attach and detach its callbacks, and OnEnd decides how much of the view to hide
 * from the next scene's id. Choosing a recipe pushes Fusion.Multi.Confirm, a change button pushes
 * Fusion.Multi.ChangeDevil and long presses push DevilSimple. ChangeDevil is called with the swap
 * and rebuilds that recipe. The model's fusion manager is passed to every pushed scene, so they
 * share its state.
 */
using UnityEngine;
using System.Collections.Generic;
using TALVORA.Scene;
using TALVORA.uGUI;
using TALVORA.Http;
using TALVORA.Touch;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Offer;
using Peltevex.Http.Tutorial;
using Peltevex.Http;
using Peltevex.Http.Fusion;
using Peltevex.Game.Fusion;
using Peltevex.Game.Chat;
using Peltevex.Game.Devil;
using Peltevex.Game.Drama;
using Peltevex.Game.DevilList;
using Manager = Peltevex.Game.Fusion.Manager;
using Recipe = Peltevex.Game.Fusion.Manager.Recipe;
using SCBD = Peltevex.Http.Devil.SCBD;

namespace Peltevex.Scenes.Fusion.Multi  {
	public class Control : MonoBehaviour
	{
		// -------------------------------------------------
		//  Member Variable.
		// -------------------------------------------------
		private Scene				scene_;
		private Model				model_;
		private View				view_;
		private ButtonBack btnBack_ = null;
		private Peltevex.Game.InfoBarView info_bar = null;

		public void OnInit() {
		}
		public void OnStart(string addSceneId) {
			// Chat and main menu are closed on every start, including returns from overlay scenes.
			Peltevex.Game.Chat.Control.Close ();
			Peltevex.Game.MainMenu.Control.Remove ();

			Manager fmng = model_.FusionManager;

			if (view_ == null) {
				view_ = View.Create (fmng.GetRecipes (), model_.FusionManager);
				info_bar = Peltevex.Game.InfoBarView.Create (TALVORA.Text.Manager.GetText ("fusion_multi_info"), view_.transform);
				btnBack_ = ButtonBack.Create (view_.transform, null);
			} else {
				// StopControl closes and nulls the info bar, so a return has to recreate it.
				if (info_bar == null) {
					info_bar = Peltevex.Game.InfoBarView.Create (TALVORA.Text.Manager.GetText ("fusion_multi_info"), view_.transform);
				}
				// These scenes leave the canvas on (see OnEnd), so only the info view is
				// restarted. Any devil edited there is applied once and then cleared.
				if (addSceneId == "DevilSimple" || addSceneId == "DevilSkillSimple" || addSceneId == "Fusion.Multi.Confirm") {
					if (model_.updateDevil != null) {
						view_.UpdateDevil(model_.updateDevil);
						model_.updateDevil = null;
					}
					view_.RestartInfo();
				} else {
					// Any other previous scene ended with the canvas disabled, so it is re-enabled
					// before a full Restart.
					view_.GetComponent<Canvas> ().enabled = true;
					view_.Restart();
				}
			}

			bool is_tutorial = fmng.isTutorial ();
			if (is_tutorial) {
				// Each start in tutorial mode resets the tutorial to step 0 and plays it from
				// there.
				fmng.tutorial_idx = 0;
				TutorialStartNext ();
			}
		}

		public void StartControl()
		{
			view_.onRecipeSelect = OnClickFusion;
			view_.onChange = OnChange;
			view_.onLongPressDevil = OnLongPressDevil;
			view_.onLongPressEmpty = OnLongPressEmpty;
			view_.onClickSkill = (SCSkill skill, bool is_awk) =>
			{
				scene_.OnAddScene("DevilSkillSimple", new DevilSkillSimple.Argument(skill, is_awk, null));
			};
			view_.onFusionLimit = OnFusionLimit;

			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};
		}

		public void StopControl()
		{
			view_.onRecipeSelect = null;
			view_.onChange = null;
			view_.onLongPressDevil = null;
			view_.onLongPressEmpty = null;
			view_.onClickSkill = null;
			view_.onFusionLimit = null;
			btnBack_.onClick = null;
			if (info_bar != null) {
				info_bar.Close ();
				info_bar = null;
			}
		}

		public void OnEnd(string nextSceneId) {
			// Must mirror OnStart: detail overlays keep the list fully visible, the confirm scene
			// hides the view's info through End but keeps the canvas, and any other scene also
			// turns the canvas off.
			switch (nextSceneId) {
			case "DevilSimple":
			case "DevilSkillSimple":
				break;
			case "Fusion.Multi.Confirm":
				view_.End ();
				break;
			default:
				view_.End ();
				view_.GetComponent<Canvas> ().enabled = false;
				break;
			}
		}

		public void Reset() {
			view_.Reset (model_.FusionManager.GetRecipes ());
		}

		void OnClickFusion(Recipe recipe) {
			scene_.OnAddScene("Fusion.Multi.Confirm", new Confirm.Argument(recipe, model_.FusionManager));
		}

		void OnFusionLimit(string msg) {
			new Peltevex.Common.UI.Dialog.Control (
				string.Empty,
				msg,
				null,
				null,
				Peltevex.Common.UI.Dialog.Size.M,
				TALVORA.uGUI.Layer.System,
				Peltevex.Common.UI.Dialog.Button.Close
			);
		}
		void OnChange(int recipeId,long uniq)
		{
			Peltevex.Scenes.Fusion.Multi.ChangeDevil.Argument arg;
			arg = new Peltevex.Scenes.Fusion.Multi.ChangeDevil.Argument (recipeId, uniq,model_.FusionManager);
			scene_.OnAddScene ("Fusion.Multi.ChangeDevil", arg);

		}

		public void ChangeDevil(int recipeId,long from,long to)
		{
			Manager fmng = model_.FusionManager;
			// The manager swaps ingredient from for to in recipe recipeId and returns the updated
			// recipe, and only that recipe is redrawn.
			view_.RefreshRecipe (fmng.ResetRecipe (recipeId, from, to));
		}

		void OnLongPressDevil(SCDevil devil)
		{
			scene_.OnAddScene("DevilSimple", DevilSimple.Argument.SelfDevil(devil,true,true));
		}
		void OnLongPressEmpty(SCBD bd)
		{
			// Empty slots carry only base data, so a temporary SCDevil is built from it for the
			// detail scene.
			SCDevil devil = new SCDevil ();
			devil.createFrom (bd);
			scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(devil,false,false,0,false,false,false,true,true));
		}
		void TutorialStartNext()
		{
			Manager fmng = model_.FusionManager;
			int idx = 0;
			view_.OnDramaStart (idx);
			ViewOnDrama.Create (
				fmng.TutorialData,
				"002",
				(bool is_skip) =>
			{
				// Finishing and skipping the drama both end in OnTutorialEnd with the same step
				// index 0.
				OnTutorialEnd(idx,is_skip);
			},
				null,
				null,
				false,
			Layer.Overlay,
			false
			);
		}

		void OnTutorialEnd(int idx,bool _is_skip) {
			Manager fmng = model_.FusionManager;
			view_.OnDramaEnd (idx);
			// The server is told the tutorial ended, and whether it was skipped, before the
			// manager clears its local tutorial state.
			Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd (fmng.TutorialData.id, _is_skip, null, null, 0L);
			fmng.TutorialClear ();
		}
	}
}
