/*
 * Runs the main enhance list screen. The first start closes chat and the main menu, applies
 * tutorial sort defaults, sorts and filters the devils, and builds the view and an info bar; later
 * starts reuse the view. StartControl and StopControl attach and clear the view's callbacks, and
 * StopControl also closes the info bar and any open same-devil dialog. Confirming a selection
 * stores it in the model and layers Enhance.Confirm on top. OnEnd uses the next scene id to decide
 * whether the view stays up.
 */
using UnityEngine;
using System.Collections;
using Peltevex.Game.Devil;
using Peltevex.Common.UI;
using Peltevex.Scenes.Enhance.Confirm;
using Peltevex.Scenes.DevilSimple;

using Devil = Peltevex.Http.Devil;

namespace Peltevex.Scenes.Enhance {
    public class Control : MonoBehaviour {
		Scene scene_;
		Model model_;
		View view_;
		Game.InfoBarView info_bar;

		/// <summary>
		/// Set from the object tagged scene on first start and cleared on destroy; DoEnhance reads
		/// its View3D component.
		/// </summary>
		public static Transform SceneObject;
        
        private Common.UI.Dialog.View commonDialog;
        
        public void OnInit() {
        }

        public void OnStart(string addSceneName) {
      		Game.Chat.Control.Close();
			Game.MainMenu.Control.Remove();
			if(view_ == null) {
				var obj = GameObject.FindGameObjectWithTag("scene");
				if (obj != null) {
					SceneObject = obj.transform;
				}
				// Tutorial runs reset order, sort and filter before the first SortAndFilter.
				if (model_.isTutorial) {
					model_.SetOrder (false);
					model_.SortIndex = Game.DevilList.Model.Sort.Order;
					model_.FilterIndex = 0;
				}

				model_.SortAndFilter();

				view_ = View.Create(model_, model_.Devils, model_.SortName, model_.EnableFilter);
				info_bar = Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("enhance_info_1"), view_.transform);

				view_.ScreenInfoUpdate();
			} else {
				// The sort may have changed in a SortFilter scene, so the label and filter flag
				// are refreshed on every return.
				view_.ChangeSort(model_.SortName, model_.EnableFilter);
				view_.GetComponent<Canvas>().enabled = true;
				// After a detail scene, only the devil marked as updated is refreshed, and the
				// marker is then cleared so it applies once. Any other return rebuilds the list
				// from model_.Devils.
				if (addSceneName != "DevilSimple" && addSceneName != "DevilSkillSimple" && addSceneName != "ItemSimple") {
                    view_.Restart(model_.Devils);
                } else {
                    if(model_.updateDevil != null) {
                        view_.UpdateDevil(model_.updateDevil);
                        model_.updateDevil = null;
                    }
                }
			}

			if(model_.isTutorial) {
				int idx = 0;

				view_.OnDramaStart(idx, View.DramaType.Tutorial);
				Game.Drama.ViewOnDrama.Create(model_.igt, "002", (bool is_skip) => {
					OnTutorialEnd(idx);
				}, OnTutorialTap);
            }
        }

		public void Reset() {
			view_.Reset();
		}
        
        public void StartControl() {
			view_.onClickFilter = OnClickFilter;
			view_.onEnhanceOk = OnClickOk;
            view_.onClickBack = ()=> {
				scene_.OnBackScene();
			};
			view_.onLongPressDevil = OnLongPressDevil;
			view_.onLongPressItem = OnLongPressItem;
            view_.onSameDevil = SameDevilProc;
		}
        
        public void StopControl() {
			view_.onClickFilter = null;
			view_.onEnhanceOk = null;
			view_.onClickBack = null;
			view_.onLongPressDevil = null;
			view_.onLongPressItem = null;
            view_.onSameDevil = null;
			// The info bar exists only from the first start until the first stop.
			if(info_bar != null) {
				info_bar.Close();
				info_bar = null;
			}
            if(commonDialog != null) {
                commonDialog.Close( -1 );
                commonDialog = null;
            }
		}
        
        public void OnEnd(string nextSceneId) {
            // Confirm keeps the list visible and hides only its info text. Dialogs and detail
            // scenes leave the view as it is. Any other scene ends the view and disables its
            // canvas, and OnStart re-enables it on return.
            switch(nextSceneId) {
			case "Enhance.Confirm":
				view_.InfoHide();
				break;
			case "Dialog":
			case "ItemSimple":
            case "DevilSimple":
				break;
			default:
                view_.End();
				view_.GetComponent<Canvas>().enabled = false;
                break;
            }
        }

        struct DialogButtonParam {
            public ButtonCommon.Size size;
            public ButtonCommon.Color color;
            public string text;

            public DialogButtonParam(ButtonCommon.Size size, ButtonCommon.Color color, string text) {
                this.size = size;
                this.color = color;
                this.text = text;
            }
        }

        /// <summary>
        /// Copies each parameter into a new dialog button, keeping the same order.
        /// </summary>
        static Common.UI.Dialog.Button[] CreateDialogButton(DialogButtonParam[] btn) {
            Common.UI.Dialog.Button[] buttons = new Common.UI.Dialog.Button[btn.Length];
            for(int i = 0; i < btn.Length; ++i) {
                buttons[i] = new Common.UI.Dialog.Button();
                buttons[i].size = btn[i].size;
                buttons[i].color = btn[i].color;
                buttons[i].text = btn[i].text;
            }
            return buttons;
        }
        
        private IEnumerator SameDevilProc( long uniq, int idx, System.Action<int> replyAction ) {
            //dialog
            int rep = -1;
            
            commonDialog = Common.UI.Dialog.View.Create(
                string.Empty,
                TALVORA.Text.Manager.GetText( "enhance_same_devil_warn" ),
				(id) => {
                rep = id;
            },
                Common.UI.Dialog.Size.Auto,
                TALVORA.uGUI.Layer.Overlay,
                CreateDialogButton( new DialogButtonParam[]{
                                             new DialogButtonParam(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("common_cancel")),
                        new DialogButtonParam(ButtonCommon.Size.Medium, ButtonCommon.Color.Yellow, TALVORA.Text.Manager.GetText("common_ok"))
                                         } ) );
                                         
            while( rep == -1 ) {
                yield return null;
            }
            
            // The answer is 0 for Cancel and 1 for OK, following the order in which the buttons
            // were built.
            replyAction( rep );
        }

        void OnClickOk(Http.Devil.SCDevil base_devil, long[] ingr_uniq, System.Collections.Generic.Dictionary<int,int> ingr_item) {
			// The selection lives in the shared model, which Confirm receives through its Argument
			// and passes on to DoEnhance.
			model_.base_devil = base_devil;
			model_.ingredient_devil =  ingr_uniq;
			model_.ingredient_devil_item = ingr_item;
			var arg = new Scenes.Enhance.Confirm.Argument(model_);
			scene_.OnAddScene("Enhance.Confirm", arg);
        }
        
        void OnClickFilter() {
			var arg = SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, (int)model_.FilterType, false,
				model_.FilterIndex, model_.filterItems1, model_.filterTab1, model_.FilterIndex, model_.filterItems2, model_.filterTab2,
				model_.FilterIndex, model_.filterItems3, model_.filterTab3, model_.FilterIndex, model_.filterItems4, model_.filterTab4,
				model_.filterMsg
				);
			scene_.OnAddScene("SortFilter", arg);
        }
		void OnLongPressDevil(Http.Devil.SCDevil devil) {
            // Item entries are ignored here; OnLongPressItem handles items.
            if(!devil.isItem) {
				scene_.OnAddScene("DevilSimple", DevilSimple.Argument.SelfDevil(devil, true, true));
			}
		}

		void OnLongPressItem(Http.Devil.SCDevil devil) {
			scene_.OnAddScene("ItemSimple", new Scenes.ItemSimple.Argument(devil.Prize, false));
		}

		void OnTutorialTap(string tag) {
			int idx = 0;
			view_.InvokeDramaTap(idx, tag);
		}
		
		void OnTutorialEnd(int idx) {
			view_.OnDramaEnd(idx, View.DramaType.Tutorial);
		}

		/// <summary>
		/// Clears the static so later scenes cannot reach a destroyed transform.
		/// </summary>
		void OnDestroy() {
			SceneObject = null;
		}
    }
}
