/*
 * Runs the sale scene's loading and lifecycle. It requests the sale data, loads or reuses the
 * buildup stage bundle and the voice data, and tracks each as a progress key; Loading waits for
 * these, showing an indicator if the wait runs long. Once loading is done, the lifecycle hooks
 * forward to Control unless the request or the bundle load failed. OnAddScene opens sub-scenes and
 * records the name that Control uses on return, and the ReceiveResult overloads take their results
 * into the model. On destroy, a stage this scene loaded is replaced by an empty scene and its
 * bundle unloaded, and the voice cue sheet and UI group are cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Facility;
using Peltevex.Http.DevilSale;
using Peltevex.Scenes.SortFilter;

namespace Peltevex.Scenes.DevilSale
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		Control control_ = null;
		Model model_ = null;

		/// <summary>
		/// Progress keys hashed from names; loading counts as done when every added key is done.
		/// </summary>
		readonly uint ProgressID_Connect	= TALVORA.Scene.Base.calcHash("connect");
		readonly uint ProgressID_Ab			= TALVORA.Scene.Base.calcHash("ab");
		readonly uint ProgressID_Buildup	= TALVORA.Scene.Base.calcHash("buildup");
		readonly uint ProgressID_Voice		= TALVORA.Scene.Base.calcHash("voice");
		
		Connect			connect_ = new Connect();
		
		/// <summary>
		/// Set once the bundle setup callback fires or the stage is found to exist; LoadBuildup
		/// polls it.
		/// </summary>
		bool			loadedStage	= false;

		AsyncOperation	asyncStage = null;
		/// <summary>
		/// True when the buildup stage was already present, in which case this scene neither loads
		/// nor unloads it.
		/// </summary>
		bool			inheriteStage = false;

		bool			abError = false;
		
		/// <summary>
		/// Last scene added from here, passed to Control on start and end; cleared after a sale so
		/// the list restarts.
		/// </summary>
		string			add_scene = string.Empty;
		
		/// <summary>
		/// Connect and Ab progress are registered before their work starts, so the loading wait
		/// covers them from the beginning.
		/// </summary>
		public override void OnInitScene()
		{
			addProgress(ProgressID_Connect);
			addProgress(ProgressID_Ab);
			
			control_.OnInit();
			
			Connect();

			LoadAB();
			LoadVoice();
			
			startCoroutine("Loading", Loading());
		}

		/// <summary>
		/// Starts the stage load only after the previous scene is gone, and only if the stage is
		/// neither inherited nor already loading.
		/// </summary>
		public override void OnDestroyedPrevScene()
		{
			if (!inheriteStage && asyncStage == null) {
				startCoroutine("buildup", LoadBuildup());
			}
		}

		/// <summary>
		/// This and the following hooks return early after a failed request or bundle load, leaving
		/// Control untouched.
		/// </summary>
		public override void OnStartScene()
		{
			if (connect_.error || abError) return;

			Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Serif.CueSheetName);
			control_.OnStart(add_scene);
		}

		public override void OnStartControl()
		{
			if (connect_.error || abError) return;
			
			enableBack = true;
			control_.StartControl();
		}
		
		public override void OnStopControl()
		{
			if (connect_.error || abError) return;
			
			enableBack = false;
			control_.StopControl();
		}
		
		public override void OnEndScene()
		{
			if (connect_.error || abError) return;
			
			control_.OnEnd(add_scene);
		}

		protected override void OnOverrideDestroyScene()
		{	
			if (!inheriteStage) {
				SceneManager.LoadScene("empty");
				TALVORA.Ab.Manager.Unload ("buildup.unity");
			}


			// このシーンで使用したサウンドを破棄
			Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(Serif.CueSheetName);
			
			// uGUIを破棄
			TALVORA.uGUI.Manager.ClearGroup ("devil_sale");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// A null or empty id goes back instead of changing scene.
			if (string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back();
			} else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/// <summary>
		/// Recording sceneId lets Control tell, on return, which sub-scene was open.
		/// </summary>
		public void OnAddScene(string sceneId, object arg = null) {
			add_scene = sceneId;
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
		
		protected override void ReceiveArgument(string prevSceneId, object arg)
		{
			base.ReceiveArgument(prevSceneId, arg);
		}
		
		/// <summary>
		/// Only filterIndex1 is read back; the model is re-sorted at once so the list shows it on
		/// return.
		/// </summary>
		void ReceiveResult(string prevSceneId, string resultSceneId, SortFilter.Result res)
		{
			model_.SortIndex = (Model.Sort)res.sortIndex;
			model_.FilterType = (Model.Filter)res.filterType;
			model_.FilterIndex = res.filterIndex1;
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}

		/// <summary>
		/// An unsold result changes nothing, so add_scene stays and Control only refreshes on
		/// return.
		/// </summary>
		void ReceiveResult(string prevSceneId, string resultSceneId, Confirm.Result res)
		{
			if (res.sold) {
				add_scene = string.Empty;
				model_.Reset();
				control_.OnSold(res.price);
			}
		}
		
		void ReceiveResult(string prevSceneId, string resultSceneId, DevilSimple.Result res)
		{
			model_.updateDevil = res.devil;
		}

		/// <summary>
		/// On a nonzero code the scene backs out, but Connect progress is still marked done, so
		/// Loading sees the error and stops.
		/// </summary>
		void Connect()
		{
			// 開始
			setDoneProgress(ProgressID_Connect, false);

			// 通信
			connect_ = new Connect();
			connect_.RequestDevilSale((DevilSaleResponse res, int res_code) => {
				if (res_code == 0) {
					model_.Initialize(res);
				} else {
					OnBackScene();
				}
				setDoneProgress(ProgressID_Connect);
				return;
			});
		}


		/// <summary>
		/// A scene-tagged object named buildup means the stage is already loaded, so it is reused
		/// and no Buildup progress is added. Otherwise the bundle loads, and on setup failure the
		/// Buildup key is removed, because LoadBuildup exits on abError without marking it done.
		/// </summary>
		void LoadAB()
		{
			GameObject[] objs = GameObject.FindGameObjectsWithTag("scene");
			bool isFindBuildup = System.Array.Exists(objs, (GameObject T) => { return T.name == "buildup"; });
			if (isFindBuildup) {
				loadedStage = true;
				inheriteStage = true;
				setDoneProgress(ProgressID_Ab);
			} else {
				addProgress(ProgressID_Buildup);
				
				//強化/限界突破のbuildup
				TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"));
	
				AbInitLoader.Setup ((bool _success) => {
					loadedStage = true;
					abError = !_success;
					setDoneProgress (ProgressID_Ab);
					if( abError ) {
						removeProgress(ProgressID_Buildup);
					}
				});
			}
		}
		
		/// <summary>
		/// Voice progress is marked done whatever the setup result.
		/// </summary>
		void LoadVoice()
		{
			addProgress(ProgressID_Voice);
			
			TALVORA.Ab.Manager.Download (Peltevex.Game.Facility.Serif.GetData());
			
			AbInitLoader.Setup ((bool _) => {
				setDoneProgress(ProgressID_Voice);
			});
		}
		
		//buildupのアセットバンドルのロードが終わるまで待つ
		IEnumerator LoadBuildup()
		{
			// Polls every frame until LoadAB's callback or its reuse path sets loadedStage.
			while(!loadedStage) {
				yield return null;
			}
			
			if (abError) yield break;
			
			// 読み込み
			asyncStage = SceneManager.LoadSceneAsync("buildup");
			if (asyncStage == null) yield break;
			while (asyncStage.isDone == false) {
				yield return null;
			}
			
			setDoneProgress(ProgressID_Buildup);
		}

		IEnumerator Loading()
		{
			while (checkDoneProgress(ProgressID_Connect) == false) {
				yield return null;
			}
			// After a failed request or bundle load, the coroutine stops and shows no indicator.
			if (connect_.error || abError) {
				yield break;
			}
			// Waits up to one second for the remaining progress before showing the indicator; e.g.
			// if everything finishes within 0.4 s no indicator appears, and if it takes 3 s the
			// indicator shows from 1 s until done.
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1f;
			while( (Time.realtimeSinceStartup < waitTime) && (isDoneProgressAll() == false) ) {
				yield return null;
			}
			bool isIndicator = false;
			if( isDoneProgressAll() == false ) {
				Indicator.Start(false); // WEB API 以外を待っている可能性があるので
				isIndicator = true;
			}
			while (isDoneProgressAll() == false) {
				yield return null;
			}
			if( isIndicator == true ) {
				Indicator.Stop();
			}
		}
	}
}
