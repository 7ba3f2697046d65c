/*
 * Runs the devil status scene lifecycle. On init it gives itself and the model to the control and
 * starts loading the status bundle and sound cue sheets under one progress entry. It also starts a
 * coroutine that shows an indicator only if loading takes longer than a second. Start registers
 * the cue sheet, starts the control with the shared connect and marks the first devil as watched.
 * The later hooks do nothing if bundle setup failed. Arguments fill the model, sub-scene results
 * reselect the returned devil, and destroy unloads the scene, bundle, UI group and cue sheet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TALVORA.uGUI;

using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;

using Peltevex.Game.Chara;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Magatama;

namespace Peltevex.Scenes.Devil {
	public class Scene : Base {
		private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");

		private Control control_ = null;
		private Model model_ = null;
		private Result result_ = null;

		/// <summary>
		/// Set from the AbInitLoader callback; when true, the start, control and end hooks return
		/// at once.
		/// </summary>
		private bool abError = false;

		private Peltevex.Game.Devil.Connect connect = new Peltevex.Game.Devil.Connect();

		public Scene() : base() {}

		public override void OnInitScene() {
			control_.OnCreate(this, model_);
			control_.OnInit();

			LoadAB();

			startCoroutine("Loading", Loading());
		}

		public override void OnStartScene() {
            if (abError) return;

            Sys.Sound.SE.Player.AddCueSheet("se_devil_cmn", true);

			control_.OnStart(connect);
			Connect();
		}

		public override void OnStartControl() {
            if (abError) return;

            enableBack = true;

            control_.StartControl();
		}

		public override void OnStopControl() {
            if (abError) return;

			enableBack = false;

			control_.StopControl();
		}

		public override void OnEndScene() {
            if (abError) return;

            control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene() {
            // Replacing the loaded status scene with "empty" comes before its bundle is unloaded.
            UnityEngine.SceneManagement.SceneManager.LoadScene("empty");

            TALVORA.Ab.Manager.Unload("bak_status.unity", false);

            TALVORA.uGUI.Manager.ClearGroup("devil");

            Sys.Sound.SE.Player.RemoveCueSheet("se_devil_cmn");
        }

		public override void OnBackScene() {
			// The result carries the current party index and the passed-through argument back to
			// the previous scene.
			result_.partyIndex = model_.PartyIndex;
            result_.arg = model_.arg;
            Sys.Scene.Manager.Back(result_);
		}

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null) {
            if (string.IsNullOrEmpty(sceneId)) {
                Sys.Scene.Manager.Back(result_);
            } else {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, System.Object arg) {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

		private void ReceiveArgument(string prevSceneId, Argument arg) {
			// uniqIds take precedence over devil; if both are null the model is not initialized,
			// but the flags below are still copied.
			if(null != arg.uniqIds) {
				model_.Initialize(arg.uniqIds, arg.selected, arg.partyIndex, arg.mainMenu);
			} else if(null != arg.devil) {
				model_.Initialize(arg.devil, arg.mainMenu);
			}

			model_.igt = arg.igt;
			model_.isUnoperated = arg.isUnoperated;
			model_.isHowTo = arg.isHowTo;
            model_.arg = arg.arg;
        }

		private void ReceiveResult(string prevSceneId, string resultSceneId, Magatama.Equip.Result res) {
			model_.Selected(res.uniq);
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, DevilReview.Result res) {
			model_.Selected(res.uniq);
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Evolve.Result res) {
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Awaken.Result res) {
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, SkillPoint.Result res) {
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Learn.Result res) {
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, AR.Result res) {
			model_.Selected(res.uniq);
		}

        private void ReceiveResult(string prevSceneId, string resultSceneId, Map.Result res) {
            // A devilUniqId of 0 means no devil came back, so the current selection is kept.
            if (res.devilUniqId != 0) {
                model_.Selected(res.devilUniqId);
            }
        }

		private void Connect() {
			var devil = model_.Devil;

			// The same watch request Control.WatchDevil sends on paging, here for the devil shown
			// first.
			if(devil.is_new) {
				connect.RequestDevilWatch(devil.uniq, (_res) => {
					if(_res != null) {
						devil.is_new = false;
					}
				});
			}
		}

		private void LoadAB() {
			addProgress(ProgressID_Ab);

			var list = new List<TALVORA.Ab.Data>();
			list.Add(TALVORA.Ab.Manager.GetData("bak_status.unity"));
			TALVORA.Ab.Manager.Load(list, null, false);

			// バックステ、装備、覚醒で使用刷る可能性のあるキューシートをsync、asyncで取得
			list.Clear();
			list.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.acb"));
			list.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.awb"));
			TALVORA.Ab.Manager.Download(list, null);

			// The progress entry is released only when AbInitLoader reports; a failure sets
			// abError, which blocks the later hooks.
			AbInitLoader.Setup((_success) => {
				abError = !_success;
				setDoneProgress(ProgressID_Ab);
			});
		}

		private IEnumerator Loading() {
            float currentTime = Time.realtimeSinceStartup;
			// Allows one second before any indicator. If loading finishes at 0.4 s the coroutine
			// ends with no indicator; if it finishes at 2 s the indicator shows from 1 s to 2 s.
			float waitTime = currentTime + 1.0f;

			while(Time.realtimeSinceStartup < waitTime) {
				if(isDoneProgressAll()) yield break;
				yield return null;
			}

			bool isIndicator = false;
			if(!isDoneProgressAll()) {
				Indicator.Start(false);
				isIndicator = true;
			}

			while(!isDoneProgressAll()) yield return null;

			if(isIndicator) {
				Indicator.Stop();
			}
		}
	}
}
