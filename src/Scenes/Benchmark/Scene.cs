/*
 * Benchmark scene controller that forwards lifecycle calls to its Control and loads the battle
 * stage scene in the background. After the previous scene is destroyed, it registers a "stage"
 * progress entry and starts LoadStage, which marks that entry done once the scene finishes
 * loading. It plays battle BGM and adds a skill sound cue sheet on start, and removes the cue
 * sheet on end. On destroy it switches to the "empty" scene and clears the "benchmark" UI group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Scene;

namespace Peltevex.Scenes.Benchmark{
	public class Scene : Peltevex.Common.Scene.Base {

		private Control control_;

		AsyncOperation asyncStage = null;
		/// <summary>
		/// Hash key under which stage loading is reported to the base scene's progress tracking.
		/// </summary>
		private readonly uint ProgressID_Stage			 = TALVORA.Scene.Base.calcHash("stage");

		public Scene(){
		}

		public override void OnInitScene () {
			Peltevex.Common.Static.isReturnInit = false;
			control_.OnInit();
		}

		public override void OnDestroyedPrevScene() {
			// asyncStage is set on the first call, so the load starts only once.
			if(asyncStage == null) {
				addProgress(ProgressID_Stage);
				startCoroutine("LoadStage", LoadStage());
			}
		}

		public override void OnStartScene () {
			Peltevex.Sys.Sound.BGM.Player.Play("bgm_btl_normal", false);
			Peltevex.Sys.Sound.SE.Player.AddCueSheet("se_btl_skl_cmn", false, true);
			control_.OnStart();
		}
		
		public override void OnStartControl () {
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl () {
			enableBack = false;
			control_.StopControl();
		}
		
		public override void OnEndScene () {
			Peltevex.Sys.Sound.SE.Player.RemoveCueSheet("se_btl_skl_cmn");
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("empty");
			// Clears UI created in the "benchmark" group, such as the benchmark view and the
			// wipes.
			TALVORA.uGUI.Manager.ClearGroup("benchmark");
		}

		public override void OnBackScene() {
			base.OnBackScene();
		}	

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null){
			// An empty scene id goes back; any other id changes to that scene.
			if (string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back();
			}else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}
		
		public void OnAddScene(string sceneId, System.Object arg){
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		IEnumerator LoadStage()
		{
			asyncStage = SceneManager.LoadSceneAsync("btl_stg_akiba_00");
			if(asyncStage == null) {
				yield break;
			}
			while(!asyncStage.isDone) {
				yield return null;
			}
			// Waits one more frame after isDone before reporting the progress done.
			yield return null;
			setDoneProgress(ProgressID_Stage, true);
		}
	}
}
