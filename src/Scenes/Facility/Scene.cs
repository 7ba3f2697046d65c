/*
 * Runs the facility scene's loading and lifecycle. Init starts two progress items. Connect
 * requests facility data, using the tutorial or normal request according to the model's tutorial
 * flag, and fills the model. LoadAB waits for that request to finish, then downloads the lead
 * character's voice cue sheet and the background, or finishes at once when there is no cue sheet.
 * While the request object reports an error, the lifecycle hooks skip the control. Going back
 * always changes to Home with a cleared stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Ab;
using TALVORA.Scene;
using Peltevex.Common;
using Peltevex.Http.Facility;
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Facility {

	public class Scene : Common.Scene.Base {

		/// <summary>
		/// Progress items are identified by hashes of fixed names. LoadAB polls the connect item
		/// until it is done.
		/// </summary>
		private readonly uint ProgressID_Connect = calcHash("connect");
		private readonly uint ProgressID_Ab = calcHash("ab");

		private Control control_;
		private Model model_;
		private Connect connect_ = new Connect();

		public override void OnInitScene() {
			control_.OnInit();
			// Registered before Connect, which marks the item undone and later done from its
			// callback.
			addProgress(ProgressID_Connect);
			Connect();
			startCoroutine("LoadAB", LoadAB());
		}

		public override void OnDestroyedPrevScene() {
		}

		public override void OnStartScene() {
			// When the request object flags an error, the control is never started, so later hooks
			// skip it too.
			if (connect_.error) {
				return;
			}
			control_.OnStart();
		}

		public override void OnStartControl() {
			if (connect_.error) {
				return;
			}
			enableBack = true;
			control_.StartControl ();
		}

		public override void OnStopControl() {
			if (connect_.error) {
				return;
			}
			enableBack = false;
			control_.StopControl ();
		}

		public override void OnEndScene() {
			if (connect_.error) {
				return;
			}
			control_.OnEnd ();
		}

		protected override void OnOverrideDestroyScene() {
			Game.MainMenu.Control.Remove();
			Game.Chat.Control.Close();
			Game.Facility.BG.Remove();
			TALVORA.uGUI.Manager.ClearGroup("facility");
		}

		public override void OnBackScene() {
            // The Home change uses NoReturn with clearStack set, so it cannot return to this
            // scene.
            Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
            attr.clearStack = true;
            Peltevex.Sys.Scene.Manager.Change("Home", attr, null);
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
			if (string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back(null, null);
			} else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
			}
		}

		public void OnAddScene(string sceneId, object arg = null) {
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
		}

        public void ConnectTutorialEnd()
        {
            // The response is not used, and nothing runs after the request.
            Peltevex.Game.Connect.Request(TutorialFinishRequest.Create(), (_res, _res_code, _err_msg) => {
                if (_res != null)
                {
                }
            }, true, false, false);
        }

        public void ReConnect(Action onFinish)
        {
            // Reuses the same request path. onFinish runs only on a successful normal,
            // non-tutorial response.
            Connect(onFinish);
        }
		private void ReceiveArgument(string prevSceneId, Argument arg) {
			// These flags decide which request Connect sends and whether upgrades are locked.
			model_.Initialize(arg.is_lock_upgrade, arg.is_tutorial, arg.is_tutorial_next);
			// Kept only if no tutorial payload is held yet.
			model_.Initialize(arg.igt);
            model_.arg = arg;
		}

		/// <summary>
		/// Returning from any of these scenes drops the held tutorial payload, so later facility
		/// responses can set a new one.
		/// </summary>
		private void ReceiveResult(string prevSceneId, string resultSceneId, Society.Result res) {
			model_.ClearTutorialData();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Shop.Result res) {
			model_.ClearTutorialData();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Fusion.Result res) {
			model_.ClearTutorialData();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Gacha.Result res) {
			model_.ClearTutorialData();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Buildup.Result res) {
			model_.ClearTutorialData();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Menu.Result res) {
			model_.ClearTutorialData();
		}

		private void Connect(Action onFinish = null) {
			// Marking the item undone first makes a reconnect hold LoadAB's wait again.
			setDoneProgress(ProgressID_Connect, false);
            if (model_.Is_tutorial) {
                connect_.RequestTutorialFacility((Http.Tutorial.TutorialFacilityResponse _res, int res_code) =>
                {
                    // The tutorial response fills only the facilities and the player's resources.
                    if (_res != null)
                    {
                        model_.Facilities = _res.facs;
                        Game.PlayerInfo.Model.SetResource(_res.resource);
                    }
                    else
                    {
                        // On failure the scene changes to Home and then returns to the title.
                        OnBackScene();
                        Static.ReturnTitle();
                    }
                    // Marked done even on failure, so LoadAB's wait always ends.
                    setDoneProgress(ProgressID_Connect, true);
                });
            } else {
				connect_.RequestFacility ((FacilityResponse _res, int res_code) => {
					if (_res != null) {
						model_.Facilities = _res.facs;
						model_.Charas = _res.charas;
						model_.Words = _res.words;
						model_.Is_lock_upgrade = _res.is_lock_upgrade;
						model_.shortCut = _res.short_cut;
						model_.report = _res.report;
						model_.IsSecretQuest = _res.is_scr;
						// Passes through the keep-first rule, so a payload already held is not
						// replaced.
						model_.Initialize(_res.igt);
						Game.PlayerInfo.Model.SetResource(_res.resource);
                        if (onFinish != null) { onFinish(); }
					} else {
						// A failed normal request goes to the title without calling onFinish.
						Static.ReturnTitle ();
					}
					setDoneProgress(ProgressID_Connect, true);
				});
			}
		}

		private IEnumerator LoadAB() {
			addProgress(ProgressID_Ab);
			// Checks once per frame until the connect callback marks the item done.
			while (!checkDoneProgress(ProgressID_Connect)) { yield return null; }
			// With no character at position 1 there is no cue sheet, so nothing is downloaded and
			// the item finishes at once.
			if (model_.CueSheetName == null) {
				setDoneProgress(ProgressID_Ab, true);
				yield break;
			}
			// The item is marked done when the loader reports back, whatever the success flag
			// says.
			AbInitLoader.Setup((bool _success) => {
				setDoneProgress(ProgressID_Ab, true);
			});

			List<Data> dataList = new List<Data> ();
			string file = model_.CueSheetName;
			// For example, the cue sheet "vo_chr_abc" requests "vo_chr_abc.acb" and
			// "vo_chr_abc.awb", and the background image follows.
			dataList.Add(TALVORA.Ab.Manager.GetData(file + ".acb"));
			dataList.Add(TALVORA.Ab.Manager.GetData(file + ".awb"));
			dataList.Add (TALVORA.Ab.Manager.GetData ("fac_bg.png"));
			TALVORA.Ab.Manager.Download (dataList, null);
		}
	}
}
