/*
 * Runs the enhance confirmation screen. On first start it builds the view, a back button and a
 * gold resource display from the scene argument's model. On later starts it reshows the view,
 * unless the scene is returning from a DevilSimple or ItemSimple detail scene. StartControl and
 * StopControl attach and clear the button handlers. Pressing yes runs EnhanceProc, which checks
 * the ingredients for warning conditions and waits on a dialog if any apply. It then moves to
 * Enhance.DoEnhance or gives control back.
 */
using UnityEngine;
using System.Collections;

namespace Peltevex.Scenes.Enhance.Confirm {
    public class Control : MonoBehaviour {
        Scene scene_;
		View view_ = null;
		Peltevex.Common.UI.ButtonBack btnBack_;
		/// <summary>
		/// Looked up lazily by tag in StartControl; if no object is found, the canvas toggling is
		/// skipped.
		/// </summary>
		GameObject enhance_ui;
        
        public void OnInit() {
        }
        
        public void OnStart(string addSceneId) {
            // view_ is null only on the first start, so the view, back button and resource display
            // are created once and reused after that.
            if(view_ == null) {
                Model model = scene_.argument.model;
                view_ = View.Create(model, model.ingredient_devil, model.ingredient_devil_item);
                view_.onLongPressItem = OnLongPressItem;
                btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform, null);
			    Peltevex.Game.PlayerInfo.ResourceView.CreateDialog(Peltevex.Game.PlayerInfo.ResourceType.Gold, view_.ResourceRoot, TALVORA.uGUI.Layer.Overlay);
            }
            else {
                // A detail scene pushed by a long press leaves this view active, because OnEnd
                // skips hiding for the same ids. Any other return has to reactivate the view and
                // refresh its animation and lock state.
                if(addSceneId != "DevilSimple" && addSceneId != "ItemSimple") {
                    view_.gameObject.SetActive(true);
                    view_.Restart();
                }
            }

            // The tutorial tags the yes button as the drama target. The drama's tap and end
            // callbacks come back through OnTutorialTap and OnTutorialEnd, both with index 0.
            if(scene_.argument.model.isTutorial) {
                int idx = 0;
                view_.OnDramaStart(idx, Confirm.View.DramaType.Tutorial);
                Peltevex.Game.Drama.ViewOnDrama.Create(scene_.argument.model.igt, "003", (bool is_skip) => {
                    OnTutorialEnd(idx);
                }, OnTutorialTap);
            }
        }
        
        public void StartControl() {
            // The handlers are assigned again on every start because StopControl clears them.
            btnBack_.onClick = () => {
				scene_.OnBackScene();
			};

			if(enhance_ui == null) {
				enhance_ui = GameObject.FindWithTag("fusion_ui");
			}
			if(enhance_ui != null) {
				enhance_ui.GetComponent<Canvas>().enabled = true;
			}

            // StartCoroutine runs EnhanceProc synchronously up to its first yield, so StopControl
            // has already cleared the handlers before Rscr is cleared.
            view_.onClickYes = () => {
				StartCoroutine(EnhanceProc());
				enhance_ui.GetComponent<Scenes.Enhance.View>().Rscr.Clear();
            };
            view_.onClickNo = () => {
                scene_.OnBackScene();
            };
        }
        
        public void StopControl() {
            btnBack_.onClick = null;
            view_.onClickYes = null;
            view_.onClickNo = null;
        }
        
        public void OnEnd(string addSceneId) {
            // Skipping teardown for the detail scene ids keeps the view up under the pushed scene.
            if(addSceneId != "DevilSimple" && addSceneId != "ItemSimple") {
                view_.End();
                view_.gameObject.SetActive(false);

				if(enhance_ui != null) {
					enhance_ui.GetComponent<Canvas>().enabled = false;
				}
            }
        }

        /// <summary>
        /// Items arrive as SCDevil with isItem set, so that flag picks the detail scene. OnAddScene
        /// records the id that OnEnd and OnStart compare against.
        /// </summary>
        void OnLongPressItem(Http.Devil.SCDevil devil) {
			if(!devil.isItem) {
				scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true));
			} else {
				scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(devil.Prize, false));
			}
        }
        
        private void OnTutorialTap(string tag) {
            int idx = 0;
            view_.InvokeDramaTap(idx, tag);
        }
        
        private void OnTutorialEnd(int idx) {
            view_.OnDramaEnd(idx, Confirm.View.DramaType.Tutorial);
        }

        /// <summary>
        /// Each check runs over the same ingredient uniq array, and any true flag appends its own
        /// line to the base message. For example, if rare and party are both true, the message is
        /// the base text, then the rare line formatted with Model.DEVIL_RARITY_WARN, then the party
        /// line.
        /// </summary>
        IEnumerator EnhanceProc() {
            StopControl();

            Model model = scene_.argument.model;
            long[] devils = model.ingredient_devil;
            bool warn_rare = model.IsIncludeRareOrg(devils);
            bool warn_lv = model.IsIncludeLvOrg(devils);
            bool warn_awaken = model.IsIncludeAwakenOrg(devils);
            bool warn_maga = model.IsIncludeMagaOrg(devils);
            bool warn_sk_pt = model.IsIncludeSkillPointOrg(devils);
            bool warn_sk_ln = model.IsIncludeSkillLearnOrg(devils);
			bool warn_party = model.IsIncludeParty(devils);
			bool warn_dispatch = model.IsIncludeDispatch(devils);
			bool ok = (!warn_rare && !warn_lv && !warn_awaken && !warn_maga && !warn_sk_pt && !warn_sk_ln && !warn_party && !warn_dispatch);
            
            // The dialog appears only when at least one check is true; otherwise ok is already
            // true and the scene advances at once.
            if(!ok) {
                //warning dialog
                string warn_msg = TALVORA.Text.Manager.GetText("enhance_devil_warning_msg");
                if(warn_rare) {
                    warn_msg += TALVORA.Text.Manager.GetText("devil_warning_rare", Model.DEVIL_RARITY_WARN);
                }
                if(warn_lv) {
                    warn_msg += TALVORA.Text.Manager.GetText("devil_warning_lv");
                }
                if(warn_awaken) {
                    warn_msg += TALVORA.Text.Manager.GetText("devil_warning_awaken");
                }
                if(warn_maga) {
                    warn_msg += TALVORA.Text.Manager.GetText("devil_warning_maga");
                }
                if(warn_sk_pt) {
                    warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_pt");
                }
                if(warn_sk_ln) {
                    warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_ln");
                }
				if(warn_party) {
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_party");
				}
				if(warn_dispatch) {
					warn_msg += TALVORA.Text.Manager.GetText("devil_warning_dispatch");
				}
				bool close = false;
                new Peltevex.Common.UI.Dialog.Control(TALVORA.Text.Manager.GetText("enhance_devil_warning_title"),
                                                  warn_msg,
                                                  null, (int _idx) => {
                                                      // The buttons are passed as Cancel then Ok, and only
                                                      // index 1 sets ok, so cancelling leaves ok false;
                                                      // close is set either way.
                                                      if(_idx == 1) {
                                                          ok = true;//"Yes"
                                                      }
                                                      close = true;
                                                  }, Common.UI.Dialog.Size.Auto,
                                                  Common.UI.Dialog.Button.Cancel,
                                                  Common.UI.Dialog.Button.Ok);
                while(!close) {
                    yield return null;
                }
            }
            
            // On refusal the handlers are restored so the user can change the selection or go
            // back.
            if(ok) {
                Peltevex.Scenes.Enhance.DoEnhance.Argument a = new Peltevex.Scenes.Enhance.DoEnhance.Argument(model);
                scene_.OnNextScene("Enhance.DoEnhance", a);
            }
            else {
                StartControl();
            }
        }
    }
}
