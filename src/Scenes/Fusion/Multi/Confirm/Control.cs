/*
 * Runs the multi fusion confirm screen. It builds the view once and restores or refreshes it when
 * an added scene closes. It starts a tutorial drama when the manager holds tutorial data with a
 * nonzero id. Confirming starts FusionProc, which checks the recipe's devils against eight warning
 * conditions, lists every hit in one dialog and, on OK, subtracts the cost and adds the DoFusion
 * scene. OnEnd hides the view and the fusion_ui canvas only when leaving for DoFusion.
 */
namespace Peltevex.Scenes.Fusion.Multi.Confirm
{
	public class Control : UnityEngine.MonoBehaviour
	{
		Scene scene_;
		private Model model_;
		private View view_;
		private Peltevex.Common.UI.ButtonBack btnBack_;
		private UnityEngine.GameObject fusion_ui;

		public void OnInit()
		{
		}

		public void OnStart(string addSceneId)
		{

			if (view_ == null)
			{
				var fmng = model_.FusionManager;
				view_ = View.Create(scene_.argument.recipe, fmng);
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
			}
			else
			{
				// addSceneId is the id of the scene last added from here, as set by the scene's
				// OnNextScene or OnAddScene.
				switch (addSceneId)
				{
				case "DevilSimple":
					// Coming back from the devil detail screen only refreshes the changed devil,
					// because the view stayed visible.
					if (model_.updateDevil != null)
					{
						view_.UpdateDevil(model_.updateDevil);
						model_.updateDevil = null;
					}
					break;
				// Any other return, such as from DoFusion, turns back on the canvases that OnEnd
				// turned off.
				default:
					view_.GetComponent<UnityEngine.Canvas>().enabled = true;
					view_.Restart();
					if (fusion_ui!=null) {
						this.fusion_ui.GetComponent<UnityEngine.Canvas>().enabled = true;
					}
					break;
				}
			}
			var fmng1 = model_.FusionManager;
			// This check runs on every start, returns included, and needs tutorial data with a
			// nonzero id.
			bool tutorial_flg = fmng1.TutorialData != null && fmng1.TutorialData.id != 0;
			if (tutorial_flg)
			{
				TutorialStartNext();
			}
		}

		public void StartControl()
		{			
			btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};
			view_.onClickYes = (int money) =>
			{
				StartCoroutine(FusionProc(money));
			};

			view_.onClickNo = () =>
			{
				scene_.OnBackScene();
			};

			view_.onClickItem = OnClickItem;
			view_.onLongPressItem = OnLongPressItem;
			// fusion_ui is found by tag and cached. If no object is found, the lookup is tried
			// again on the next StartControl.
			if (this.fusion_ui == null) {
			this.fusion_ui = UnityEngine.GameObject.FindWithTag("fusion_ui");
			}
			if (this.fusion_ui != null)
			{
				this.fusion_ui.GetComponent<UnityEngine.Canvas>().enabled = true;
			}

		}

		public void StopControl()
		{
			btnBack_.onClick = null;
			view_.onClickYes = null;
			view_.onClickNo = null;
			view_.onClickItem = null;
			view_.onLongPressItem = null;
		}

		public void OnEnd(string nextScene)
		{
			switch(nextScene)
			{
			case "DevilSimple":
				break;
			case "Fusion.Multi.DoFusion":
				view_.End();
				view_.GetComponent<UnityEngine.Canvas>().enabled = false;
				if (this.fusion_ui!=null) {
					this.fusion_ui.GetComponent<UnityEngine.Canvas>().enabled = false;
				}
				break;
			}
		}

		#region UIEvent
		void OnClickItem(long uniq,Http.Devil.SCDevil[] devils)
		{
			var dv = System.Array.Find(devils, t => t.uniq == uniq);
			if (dv != null)
			{
				scene_.OnAddScene("DevilSimple", new Scenes.DevilSimple.Argument(dv, false, false, 0, false, false, false, true, true));
			}
		}

		void OnLongPressItem(long uniq,Http.Devil.SCDevil[] devils)
		{
			var dv = System.Array.Find(devils, t => t.uniq == uniq);
			if (dv != null)
			{
				scene_.OnAddScene("DevilSimple", new Scenes.DevilSimple.Argument(dv, false, false, 0, false, false, false, true, true));
			}
		}
	#endregion

		void TutorialStartNext()
		{
			var fmng = model_.FusionManager;
			// Drama start and end use index 0, while taps use the manager's tutorial_idx.
			var idx = 0;
			view_.OnDramaStart(idx, View.DramaType.Tutorial);
			var view = Game.Drama.ViewOnDrama.Create(fmng.TutorialData, "004", (bool is_skip) =>
			{
				OnTutorialEnd(idx);
			}, OnTutorialTap);
		}

		void OnTutorialTap(string tag)
		{
			var fmng = model_.FusionManager;
			var idx = fmng.tutorial_idx;
			view_.InvokeDramaTap(idx, tag);
		}

		void OnTutorialEnd(int idx)
		{
			view_.OnDramaEnd(idx, View.DramaType.Tutorial);
		}

		System.Collections.IEnumerator FusionProc(int money)
		{
			// Input is detached while the checks and the dialog run, so the confirm button cannot
			// start a second FusionProc.
			StopControl();
			var model = scene_.argument.fusionMng;
			var devils = scene_.argument.recipe.uniqs;
			bool warn_rare  = model.IsIncludeRare(devils);
			bool warn_lv    = model.IsIncludeLv(devils);
			bool warn_awaken= model.IsIncludeAwaken(devils);
			bool warn_maga  = model.IsIncludeMaga(devils);
			bool warn_sk_pt = model.IsIncludeSkillPoint(devils);
			bool warn_sk_ln = model.IsIncludeSkillLearn(devils);
			bool warn_party = model.IsIncludeParty(devils);
			bool warn_dispatch = model.IsIncludeDispatch(devils);
			// ok is true only when none of the eight checks hit. Any hit needs the player's
			// consent below.
			bool ok = !warn_rare && !warn_lv && !warn_awaken && !warn_maga && !warn_sk_pt && !warn_sk_ln && !warn_party && !warn_dispatch;

			if (!ok)
			{
				// Each hit appends its own text to one message, so every warning that applies
				// appears in a single dialog.
				string warn_msg = TALVORA.Text.Manager.GetText("fusion_multi_devil_warning_msg");
				if (warn_rare)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_rare", Game.Fusion.Manager.DEVIL_RARITY_WARN);
				}
				if (warn_lv)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_lv");
				}
				if (warn_awaken)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_awaken");
				}
				if(warn_maga)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_maga");
				}
				if (warn_sk_pt)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_pt");
				}
				if (warn_sk_ln)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_ln");
				}
				if (warn_party)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_party");
				}
				if (warn_dispatch)
				{
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_dispatch");
				}

				bool close = false;
				new Common.UI.Dialog.Control(TALVORA.Text.Manager.GetText("fusion_multi_devil_warning_title")
					, warn_msg, null, (int _idx) =>
					{
						// The buttons are given as Cancel then Ok, so index 1 is Ok; any other
						// choice leaves ok false.
						if (_idx == 1)
						{
							ok = true;
						}
						close = true;
					}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Cancel, Common.UI.Dialog.Button.Ok);
				// Waits one frame at a time until the dialog callback sets close.
				while (!close)
				{
					yield return null;
				}
				// Input comes back after the dialog whatever the choice; on OK the scene change
				// follows straight away.
				StartControl();
			}
			if (ok)
			{
				// The money value the view reported is subtracted before the DoFusion scene is
				// added.
				Game.PlayerInfo.Model.SubMagnetite(money);
				var arg = new Multi.DoFusion.Argument(scene_.argument.recipe, model_.FusionManager);
				scene_.OnNextScene("Fusion.Multi.DoFusion", arg);
			}
		}
	}
}
