/*
 * Controls the devil status screen. OnCreate binds the scene and model, OnStart builds the view
 * once, and StartControl and StopControl attach and detach every view callback. Paging with onBack
 * and onNext wraps the model index around the devil list, refreshes the view, loads the
 * description when the Desc tab is open, and marks new devils as watched. Before the lock request,
 * the description request and the tutorial end, the code calls StopControl, and the callback calls
 * StartControl, so the view's handlers are cleared while a request is pending.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

using TALVORA.Ab;
using TALVORA.uGUI;
using TALVORA.Text;

using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;

using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Prize;
using Peltevex.Sys.Sound.SE;
using ySound = Peltevex.Sound;

namespace Peltevex.Scenes.Devil {
    public class Control : MonoBehaviour {
        /// <summary>
        /// After this many overflow notifications, unused assets are unloaded and the counter
        /// resets.
        /// </summary>
        const int UNLOAD_COUNT = 10;

		protected Scene devilScene;
		protected Model devilModel;

		protected Result result_;

		protected Game.Devil.View view_;

		protected ButtonBack btnBack_ = null;

		protected Game.Devil.Connect connect;

        protected int overflowCounter = 0;

		public Control() : base() {}

		public void OnCreate(Scene scene, Model model) {
			devilScene = scene;
			devilModel = model;
		}

		public void OnInit() {
		}

		/// <summary>
		/// connect must be set here before StartControl, because the lock, description and watch
		/// requests use it. The view is built only when view_ is null, so a later OnStart keeps the
		/// existing view.
		/// </summary>
		public virtual void OnStart(Game.Devil.Connect connect) {
			if(devilModel.mainMenu) {
				Game.MainMenu.Control.Open(Game.MainMenu.Scene.None);
			}

			this.connect = connect;

			if(null == view_) {
				// Loads the status scene whose bundle the devil Scene loads in LoadAB; Scene
				// replaces it with "empty" when destroyed.
				SceneManager.LoadScene("bak_status");

				GameObject sceneRoot = GameObject.FindGameObjectWithTag("scene");

				var vstyle_ = Game.Devil.View.ViewStyle.Normal;
				if(devilModel.isUnoperated) vstyle_ = Game.Devil.View.ViewStyle.Unoperated;
				// NoHowTo is added unless isHowTo is set, and removed otherwise. For example,
				// isUnoperated true and isHowTo false gives Unoperated | NoHowTo.
				if(!devilModel.isHowTo) vstyle_ = vstyle_ | Game.Devil.View.ViewStyle.NoHowTo;
                else vstyle_ = vstyle_ & (~Game.Devil.View.ViewStyle.NoHowTo);
				view_ = Game.Devil.View.Create(devilModel.Devils, devilModel.Index, vstyle_);
				view_.SetupDevil(devilModel.Devils, devilModel.Index);

				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("devil_msg", new object[] {}), "devil");

				btnBack_ = ButtonBack.Create(view_.transform);

				Game.Tutorial.Utility.Play(devilModel.igt, 201, "003", OnTutorialEnd);
			}
		}

		public virtual void StartControl() {
			if(null != btnBack_) {
				btnBack_.onClick = () => {
					devilScene.OnBackScene();
				};
			}

			view_.onBack = () => {
				// Ignores paging while the view is not ready.
				if(!view_.IsReady) return;

				// Wraps backward: at index 0 with 5 devils, the new index is 4.
				int index = devilModel.Index - 1;
				if(index < 0) index = devilModel.Devils.Length - 1;
				devilModel.Index = index;
				view_.SetupDevil(devilModel.Devils, devilModel.Index);
				view_.SetupModel(devilModel.Devils[index]);
				view_.ChangeDevil(devilModel.Devils[index]);
				SetDesc();
				WatchDevil();
			};

			view_.onNext = () => {
				if(!view_.IsReady) return;

				int index = devilModel.Index + 1;
				// Wraps forward: at index 4 of 5 devils, the new index is 0.
				if(index >= devilModel.Devils.Length) index = 0;
				devilModel.Index = index;
				view_.SetupDevil(devilModel.Devils, index);
				view_.SetupModel(devilModel.Devils[index]);
				view_.ChangeDevil(devilModel.Devils[index]);
				SetDesc();
				WatchDevil();
			};

			view_.onChangeTab = (tab) => {
				devilModel.Tab = tab;
				view_.SetupDevil(devilModel.Devils, devilModel.Index);
				SetDesc();
			};

			view_.onSkill = (skill, is_awk) => {
				if(null != skill && 0 != skill.id) {
					var a = new DevilSkillSimple.Argument(skill, is_awk, null);
					devilScene.OnAddScene("DevilSkillSimple", a);
				}
			};

			view_.onItem = (prize) => {
				devilScene.OnAddScene("ItemSimple", new ItemSimple.Argument(prize));
			};

			view_.onMagatama = (magatama) => {
				devilScene.OnAddScene("MagatamaSimple", new MagatamaSimple.Argument(magatama));
			};

			view_.onEquip = (devil) => {
				// While either tutorial is in the list, the same equip argument goes to "Buildup"
				// instead of "Magatama.Equip".
				if(Context.IsInGameTutorialList(306) || Context.IsInGameTutorialList(319)) {
					var attr = Sys.Scene.Attribute.Backable;
					attr.arg = new Scenes.Magatama.Equip.Argument(devil.uniq, null);
					devilScene.OnNextScene("Buildup", attr);
				} else {
					var attr = Sys.Scene.Attribute.Backable;
					attr.arg = new Scenes.Magatama.Equip.Argument(devil.uniq, null);
					devilScene.OnNextScene("Magatama.Equip", attr);
				}
			};

			view_.onReview = (devil) => {
				var attr = Sys.Scene.Attribute.Backable;
				attr.arg = new Scenes.DevilReview.Argument(devil, true, Game.MainMenu.Scene.Party, true, false);
				devilScene.OnNextScene("DevilReview", attr);
			};

			view_.onLock = (devil, value) => {
				if(value) {
					Sys.Sound.SE.Player.Play(ySound.SE_SYS_CMN.SYS_LOCK_DEVIL);
				} else {
					Sys.Sound.SE.Player.Play(ySound.SE_SYS_CMN.SYS_CANCEL_NRM);
				}

				// Input is detached until the lock request answers. On success is_lck takes the
				// new value; on failure is_lck keeps its old value and view_.SetLock is called
				// with the devil.
				StopControl();

				connect.RequestDevilLock(devil.uniq, value, (_res) => {
					if(_res != null) {
						devil.is_lck = value;
					} else {
						view_.SetLock(devil);
					}

					StartControl();
				});
			};

			view_.onAdvice = (devil) => {
				devilScene.OnAddScene("Devil.Advice", new Advice.Argument(devil));
			};

			view_.onAR = (devil) => {
				var attr = Sys.Scene.Attribute.Backable;
				attr.arg = new Scenes.AR.Argument(devil);
				devilScene.OnNextScene("AR", attr);
			};

			view_.onOverflow = () => {
				overflowCounter++;
				// Counts overflow events; the 10th one unloads unused assets and starts the count
				// again from 0.
				if(overflowCounter >= UNLOAD_COUNT) {
					overflowCounter = 0;
					Resources.UnloadUnusedAssets();
				}
			};

			view_.onHowTo = (devil) => {
				devilScene.OnAddScene("DevilHowTo", new Scenes.DevilHowTo.Argument(devil));
			};
		}

		public virtual void StopControl() {
			if(null != btnBack_) {
				btnBack_.onClick = null;
			}

			// Must clear every callback StartControl assigns, so that the two lists stay matched
			// when a new callback is added.
			view_.onBack = view_.onNext = null;
			view_.onChangeTab = null;
			view_.onSkill = null;
			view_.onItem = null;
			view_.onMagatama = null;
			view_.onEquip = null;
			view_.onReview = null;
			view_.onLock = null;
			view_.onAdvice = null;
			view_.onAR = null;
			view_.onOverflow = null;
			view_.onHowTo = null;
		}

		public virtual void OnEnd() {
		}

		/// <summary>
		/// Only acts on the Desc tab. A cached description is shown at once; otherwise it is
		/// requested and cached through AddDesc. On failure the view stays cleared, but control
		/// still resumes.
		/// </summary>
		private void SetDesc() {
			if(devilModel.Tab == Game.Devil.View.Tab.Desc) {
				view_.ClearDesc();

				int devilID = devilModel.Devil.id;
				var desc = devilModel.GetDesc(devilID);

				if(null == desc) {
					StopControl();

					connect.RequestDevilDescription(devilID, (_res) => {
						if(_res != null) {
							desc = devilModel.AddDesc(devilID, _res.desc);
							view_.SetDesc(desc);
						}
						StartControl();
					});
				} else {
					view_.SetDesc(desc);
				}
			}
		}

		private void WatchDevil() {
			if(devilModel.Devil.is_new) {
				// The devil is captured here, so the callback updates the devil that was requested
				// even if paging has changed the index since.
				var devil = devilModel.Devil;

				connect.RequestDevilWatch(devil.uniq, (_res) => {
					if(_res != null) {
						devil.is_new = false;
					}
				});
			}
		}

		private void OnTutorialEnd(bool is_skip) {
			StopControl();

			// Needs devilModel.igt to be non-null; a failed tutorial end returns to the title
			// screen instead of resuming control.
			Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(devilModel.igt.id, false, () => {
				StartControl();
			}, (_) => {
				Static.ReturnTitle();
			});
		}
	}
}
