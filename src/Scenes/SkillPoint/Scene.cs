/*
 * Main skill point scene. It requests learn point data into the model, makes sure the buildup
 * stage scene is present and downloads the voice bundle, tracking each with a progress key. If a
 * scene-tagged object named buildup already exists, the stage is inherited and this scene neither
 * loads nor unloads it. Otherwise the bundle loads, and after the previous scene is destroyed
 * LoadBuildup loads the stage asynchronously. Results from child scenes update the sort settings
 * or the updated devil, or reset the model and control after a fusion.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.SkillPoint {
	public class Scene : Base {

		private readonly uint ProgressID_Connect = calcHash("connect");
		private readonly uint ProgressID_Ab = calcHash("ab");
		/// <summary>
		/// Buildup and voice progress are added only by LoadAB and LoadVoice, and buildup only when
		/// the stage must be loaded here.
		/// </summary>
		private readonly uint ProgressID_Buildup = calcHash("buildup");
		private readonly uint ProgressID_Voice = calcHash("voice");

		Control control_;
		Model model_;
		Result result_;

		Connect connect_;

		bool loadedStage;
		AsyncOperation asyncStage;
		bool inheriteStage;
		bool abError;

		/// <summary>
		/// Remembers the scene opened by OnAddScene so the control's end and start hooks receive
		/// its id; OnStartScene clears it afterwards.
		/// </summary>
		string add_scene = string.Empty;

		public Scene() {
		}

		public override void OnInitScene() {
			addProgress(ProgressID_Connect);
			addProgress(ProgressID_Ab);

			control_.OnInit();

			Connect();
			LoadAB();
			LoadVoice();

			startCoroutine("Loading", Loading());
		}

		public override void OnDestroyedPrevScene() {
			// Starts the stage load only when the stage is not inherited and no load has started
			// yet.
			if(!inheriteStage && asyncStage == null) {
				startCoroutine("buildup", LoadBuildup());
			}
		}

		public override void OnStartScene() {
			if(connect_.error || abError)
				return;

			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
			Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
			control_.OnStart(add_scene);
			add_scene = string.Empty;
		}

		public override void OnStartControl() {
			if(connect_.error || abError)
				return;

			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl() {
			if(connect_.error || abError)
				return;

			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene() {
			if(connect_.error || abError)
				return;

			control_.OnEnd(add_scene);
		}

		protected override void OnOverrideDestroyScene() {
			if(!inheriteStage) {
				// A stage owned by this scene is replaced by the empty scene before its bundle is
				// unloaded, while an inherited stage is left in place.
				SceneManager.LoadScene("empty");
				TALVORA.Ab.Manager.Unload("buildup.unity", false);
			}
			Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
			TALVORA.uGUI.Manager.ClearGroup("skill_point");
		}

		public override void OnBackScene() {
			// Back navigation is skipped in tutorial mode.
			if(!model_.isTutorial) {
				Peltevex.Sys.Scene.Manager.Back(result_, null);
			}
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
			// No scene id means returning with result_, the same as going back.
			if(string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back(result_, null);
			} else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
			}
		}

		public void OnAddScene(string sceneId, System.Object arg = null) {
			add_scene = sceneId;
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
		}

		private void ReceiveArgument(string prevSceneId, Argument arg) {
			model_.initialBaseDevilUniq = arg.uniq;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, SortFilter.Result res) {
			model_.SortIndex = (Peltevex.Game.DevilList.Model.Sort)res.sortIndex;
			model_.FilterType = (Peltevex.Game.DevilList.Model.Filter)res.filterType;
			model_.FilterIndex = res.filterIndex1;
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, SkillPointResult.Result res) {
			result_.AddDevil(res.devil);
			// A fusion result records the updated devil for return, then the model and control
			// reset for the next fusion.
			model_.Reset();
			control_.Reset();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, DevilSimple.Result res) {
			model_.updateDevil = res.devil;
		}

		void Connect() {
			// connect_ is created anew on each call, so its error flag starts fresh.
			setDoneProgress(ProgressID_Connect, false);
			connect_ = new Connect();
			connect_.RequestLearnPointGet((res, res_code) => {
				if(res_code == 0) {
					model_.Initialize(res);
				} else {
					OnBackScene();
				}
				setDoneProgress(ProgressID_Connect, true);
			});
		}

		void LoadAB() {
			GameObject[] _scenes = GameObject.FindGameObjectsWithTag("scene");
			// An existing buildup object marks the stage as loaded and inherited, so no buildup
			// progress is added and destroy keeps the stage.
			if(System.Array.Exists<GameObject>(_scenes, T => T.name == "buildup")) {
				loadedStage = true;
				inheriteStage = true;
				setDoneProgress(ProgressID_Ab, true);
				return;
			}

			addProgress(ProgressID_Buildup);
			TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"), null, false);

			// 共通ABの取得リクエストを作成
			AbInitLoader.Setup( (_success) => {
				loadedStage = true;
				// On failure the buildup progress is removed so isDoneProgressAll can still
				// complete, and loadedStage is set either way so LoadBuildup stops waiting.
				abError = !_success;
				setDoneProgress(ProgressID_Ab, true);
				if(abError) {
					removeProgress(ProgressID_Buildup);
				}
			});
		}

		void LoadVoice() {
			addProgress(ProgressID_Voice);
			TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData(), null);
			// Voice progress is marked done whatever the setup result.
			AbInitLoader.Setup( (_) => {
				setDoneProgress(ProgressID_Voice, true);
			});
		}

		IEnumerator LoadBuildup() {
			while(!loadedStage) {
				yield return null;
			}

			if(abError)
				yield break;

			asyncStage = SceneManager.LoadSceneAsync("buildup");
			if(asyncStage == null)
				yield break;

			while(!asyncStage.isDone) {
				yield return null;
			}
			setDoneProgress(ProgressID_Buildup, true);
		}

		IEnumerator Loading() {

			while(!checkDoneProgress(ProgressID_Connect)) {
				yield return null;
			}

			// Nothing more happens after a failed request or bundle setup, and the indicator
			// appears only if loading lasts longer than one second.
			if(connect_.error || abError)
				yield break;

			// 少なくとも1秒間はロード処理を行う
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1.0f;
			while(Time.realtimeSinceStartup < waitTime) {
				if(isDoneProgressAll())
					yield break;
				yield return null;
			}

			// 一秒後にインジケーターを表示
			bool isIndicator = false;
			if(!isDoneProgressAll()) {
				Peltevex.Common.UI.Indicator.Start();
				isIndicator = true;
			}

			while(!isDoneProgressAll()) {
				yield return null;
			}

			// インジケーターが表示されている場合は非表示に
			if(isIndicator) {
				Peltevex.Common.UI.Indicator.Stop();
			}
		}
	}
}
