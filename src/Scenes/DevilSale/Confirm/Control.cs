/*
 * Runs the sale confirmation. OnStart builds the view, resource display and back button, or
 * reshows them. StartControl and StopControl attach and detach the button handlers and toggle the
 * fusion UI canvas. When Yes is pressed, DevilSaleProc collects warnings, asks again if any apply,
 * sends the sale request, credits the currency received and then goes back with the result. The
 * Mode state machine only moves between None and Wait.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.DevilSale.Confirm {
	public class Control : MonoBehaviour {
		private enum State {
			 None
			,Init
			,Wait
			,Term
		}
		
		private Scene scene_ = null;
		private Result result_ = null;
		private View view_ = null;
		
		private Common.UI.ButtonBack btnBack_ = null;

        private TALVORA.Common.Mode mode_ = null;
        private GameObject enhance_ui = null;
		
		public void OnInit() {
		}
		public void OnStart() {
			// The view is built only once. Later starts reactivate it and call Restart instead of
			// creating it again.
			if(view_ == null) {
				var model = scene_.argument.model;
				view_ = View.Create(model, model.selling_devil);
                Peltevex.Game.PlayerInfo.ResourceView.CreateDialogSale(Game.PlayerInfo.ResourceView.SaleType.ALL, view_.trs_res, TALVORA.uGUI.Layer.Overlay);
				view_.onLongPressItem = OnLongPressItem;
                btnBack_ = ButtonBack.Create(view_.transform);
				mode_.set(State.Wait);
			}
			else {
				view_.gameObject.SetActive(true);
				view_.Restart();
			}
		}

		public void StartControl() {
			btnBack_.onClick = () => scene_.OnBackScene();
            view_.onClickYes = () => StartCoroutine(DevilSaleProc());
			view_.onClickNo = () => scene_.OnBackScene();
            // The object tagged fusion_ui is looked up only until it has been found. Its Canvas is
            // shown while this scene has control and hidden when control stops.
            if(this.enhance_ui == null) {
                this.enhance_ui = GameObject.FindWithTag("fusion_ui");
            }
            if(this.enhance_ui != null) {
                enhance_ui.GetComponent<Canvas>().enabled = true;
            }
        }
		public void StopControl() {
			// The handlers are cleared so buttons do nothing while control belongs elsewhere or a
			// sale is in progress.
			btnBack_.onClick = null;
            view_.onClickYes = null;
            view_.onClickNo = null;
            if(this.enhance_ui != null) {
                enhance_ui.GetComponent<Canvas>().enabled = false;
            }
		}
		public void OnEnd() {
			view_.End();
			view_.gameObject.SetActive(false);
		}
		
		private void OnLongPressItem(Http.Devil.SCDevil devil)
		{
            scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true));
		}
		private IEnumerator DevilSaleProc() {
			// Control is released first so Yes, No and Back cannot start a second sale while this
			// coroutine runs.
			StopControl();
			var model = scene_.argument.model;
			var devils = model.selling_devil;
			var warn_rare   = model.IsIncludeRare(devils);
			var warn_lv     = model.IsIncludeLv(devils);
			var warn_awaken = model.IsIncludeAwaken(devils);
			var warn_maga   = model.IsIncludeMaga(devils);
			var warn_sk_pt  = model.IsIncludeSkillPoint(devils);
			var warn_sk_ln  = model.IsIncludeSkillLearn(devils);
			var warn_party  = model.IsIncludeParty(devils);
			var warn_dispatch = model.IsIncludeDispatch(devils);
			// The sale goes ahead without asking only if none of the eight checks hits. Otherwise
			// one message joins the base text with each hit's line, for example the rarity line
			// followed by the party line.
			bool ok = !(warn_rare || warn_lv || warn_awaken || warn_maga || warn_sk_pt || warn_sk_ln || warn_party || warn_dispatch);
            if(!ok) {
                var warn_msg = TALVORA.Text.Manager.GetText("devil_sale_devil_warning_msg");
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
				new Peltevex.Common.UI.Dialog.Control(
					TALVORA.Text.Manager.GetText("devil_sale_devil_warning_title")
					,warn_msg
					,null
					,(_idx) => {
						// The buttons are Cancel and Ok, so index 1 is Ok. Any other choice leaves
						// ok false and skips the request.
						if(_idx == 1) {
							ok = true;
						}
						close = true;
					}
					,Peltevex.Common.UI.Dialog.Size.Auto
					,new Peltevex.Common.UI.Dialog.Button[] {Peltevex.Common.UI.Dialog.Button.Cancel, Peltevex.Common.UI.Dialog.Button.Ok}
				);
				// The coroutine waits frame by frame until the dialog callback sets close.
				while(!close) {
					yield return null;
				}
			}
			if(ok) {
				var conn = new Connect();
				bool conn_done = false;
				conn.RequestDevilSaleExec(scene_.argument.model.selling_devil, (res, res_code) => {
					conn_done = true;
					// On a nonzero res_code, result_ is left as it is. The loop below still ends
					// and the scene still goes back.
					if(res_code != 0) {
						return;
					}
					result_.sold = true;
					result_.price = res.item;
					if(res.item != null) {
						for(int i = 0; i < res.item.Length; ++i) {
							if(res.item[i] == null) {
								continue;
							}
							// Ids 100 and 101 add to the macca balance and 20100 adds tickets.
							// Other ids are not credited, though they remain in result_.price.
							// Null entries are skipped.
							switch(res.item[i].id) {
							case 100:
							case 101:
								Peltevex.Game.PlayerInfo.Model.AddMacca(res.item[i].num);
								break;
							case 20100://チケット
								Peltevex.Game.PlayerInfo.Model.AddTicket(res.item[i].num);
								break;
							}
						}
					}
				});
				while(!conn_done) {
					yield return null;
				}
				// Back hands result_ to the previous scene through Scene.Back.
				scene_.Back();
			}

			// Runs on every path, including a cancelled warning, so the buttons are wired again.
			StartControl();
		}

		#region State
		private void Init_Init() {}
		private void Wait_Init() {}
		private void Wait_Proc() {}

		private void Term_Init() {
			mode_.set(State.None);
		}
		#endregion

        #region Play

        private void Awake() {
            // The Mode is created over State, and Update steps it every frame through proc.
            mode_ = TALVORA.Common.Mode.create<State>(this);
            mode_.set(State.None);
        }

        private void Start() {
        }

        private void Update() {
            mode_.proc();
        }
        #endregion
		private void OnDestroy() {
		}
	}
}
