/*
 * Runs the evolution scene's lifecycle around Control and Model. OnInitScene registers progress
 * entries, requests the evolve data, loads the buildup stage bundle and voice data, and starts
 * Loading, which waits for everything and shows an indicator only when loading takes over a
 * second. The buildup stage is reused when already present in the hierarchy, and then it is
 * neither loaded nor unloaded here. The start, control and end callbacks do nothing once the
 * request or the bundle failed. Results from child scenes update the model and control, and
 * finished evolutions gather in a Result handed back when leaving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using TALVORA.Ab;
using Peltevex.Game;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using uGUI = TALVORA.uGUI;

namespace Peltevex.Scenes.Evolve
{
	public class Scene : Peltevex.Common.Scene.Base
	{
		private readonly uint ProgressID_Connect = calcHash("connect");
		private readonly uint ProgressID_Ab = calcHash("ab");
		private readonly uint ProgressID_Buildup = calcHash("buildup");
		private readonly uint ProgressID_Voice = calcHash("voice");
		private Connect connect_ = new Connect();
		private Control control_;
		private Model model_;
		private Result result_;
		/// <summary>
		/// Id of the last scene added over this one, passed to Control on start and end.
		/// </summary>
		private string add_scene = string.Empty;
		private bool loadedStage = false;
		private AsyncOperation asyncStage;
		/// <summary>
		/// True when the buildup stage already existed before this scene, so this scene must not
		/// unload it.
		/// </summary>
		private bool inheriteStage = false;
		private bool abError = false;

		public override void OnInitScene()
		{
			this.addProgress(ProgressID_Connect);
			this.addProgress(ProgressID_Ab);
			this.control_.OnInit();
			this.Connect();
			this.LoadAB();
			this.LoadVoice();
			this.startCoroutine("Loading", this.Loading());
		}

		public override void OnDestroyedPrevScene()
		{
			// Starts loading the stage only once the previous scene is gone, and only if it is
			// neither inherited nor already loading.
			if (!inheriteStage && asyncStage == null)
			{
				this.startCoroutine("buildup", this.LoadBuildup());
			}
		}

		public override void OnStartScene()
		{
			if (connect_.error || abError)
			{
				return;
			}

			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
			Sys.Sound.Voice.Player.AddCueSheet(Game.Facility.Serif.CueSheetName);
			control_.OnStart(add_scene);
		}

		public override void OnStartControl()
		{
			if (connect_.error || abError)
			{
				return;
			}

			this.enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			if (connect_.error || abError)
			{
				return;
			}

			this.enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			if (connect_.error || abError)
			{
				return;
			}

			control_.OnEnd(add_scene);
		}

		protected override void OnOverrideDestroyScene()
		{
			if (!inheriteStage)
			{
				// Switching to the empty scene drops the buildup stage before its bundle is
				// unloaded; an inherited stage is left in place.
				SceneManager.LoadScene("empty");
				TALVORA.Ab.Manager.Unload("buildup.unity", false);
			}
			Sys.Sound.Voice.Player.RemoveCueSheet(Game.Facility.Serif.CueSheetName);
			uGUI.Manager.ClearGroup("evolve");
		}

		public override void OnBackScene()
		{
			// Back is blocked during the tutorial.
			if (!model_.isTutorial)
			{
				Sys.Scene.Manager.Back(result_);
			}
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// No target scene means returning to the caller with the collected results.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			add_scene = sceneId;
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.initialBaseDevilUniq = arg.uniq;
		}

		void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SortFilter.Result res)
		{
			model_.SortIndex = (Model.Sort)res.sortIndex;
			model_.FilterType = (Model.Filter)res.filterType;
			model_.FilterIndex = res.filterIndex1;
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}

		void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Evolve.EvolveResult.Result res)
		{
			// The new devil is recorded first, then the model applies the consumed materials
			// before the control refreshes.
			result_.AddDevil(res.devil);
			model_.Reset();
			control_.Reset();
		}

		void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Evolve.EvolveLimitedBonus.Result res)
		{
			result_.AddDevil(res.devil);
			model_.Reset();
			control_.Reset();
		}

		void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.DevilSimple.Result res)
		{
			model_.updateDevil = res.devil;
		}

		private void Connect()
		{
			this.setDoneProgress(ProgressID_Connect, false);
			this.connect_ = new Connect();
			this.connect_.RequestEvolve(delegate (Http.Evolve.EvolveResponse res, int res_code)
			{
				if (res_code == 0)
				{
					this.model_.Initialize(res);
				}
				else
				{
					// On a failed request the scene backs out; the progress is still marked done
					// so Loading stops waiting.
					this.OnBackScene();
				}
				this.setDoneProgress(ProgressID_Connect, true);
			});
		}

		private void LoadAB()
		{
			// 既に存在してたら
			if (Array.Exists(GameObject.FindGameObjectsWithTag("scene"), T => T.name == "buildup"))
			{
				this.loadedStage = true;
				this.inheriteStage = true;
				this.setDoneProgress(ProgressID_Ab, true);
				return;
			}
			// The buildup progress entry exists only when this scene loads the stage itself.
			this.addProgress(ProgressID_Buildup);
			TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"));
			Common.AbInitLoader.Setup(delegate (bool _success)
			{
				this.loadedStage = true;
				this.abError = !_success;
				this.setDoneProgress(ProgressID_Ab, true);
				// On a bundle failure LoadBuildup exits without finishing the stage, so its
				// progress entry is removed to keep isDoneProgressAll from waiting on it.
				if (this.abError) this.removeProgress(ProgressID_Buildup);
			});
		}

		private void LoadVoice()
		{
			this.addProgress(ProgressID_Voice);
			TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData());
			// Voice progress completes whatever the setup result.
			Common.AbInitLoader.Setup(delegate (bool _)
			{
				this.setDoneProgress(ProgressID_Voice, true);
			});
		}

		private System.Collections.IEnumerator LoadBuildup()
		{
			// Waits for LoadAB's setup callback and gives up on a bundle failure.
			while (!this.loadedStage)
			{
				yield return null;
			}
			if (abError)
			{
				yield break;
			}
			this.asyncStage = SceneManager.LoadSceneAsync("buildup");
			if (this.asyncStage == null)
			{
				yield break;
			}
			while (!asyncStage.isDone)
			{
				yield return null;
			}
			this.setDoneProgress(ProgressID_Buildup, true);
		}

		private System.Collections.IEnumerator Loading()
		{
			while (!this.checkDoneProgress(ProgressID_Connect))
			{
				yield return null;
			}

			if (connect_.error || abError)
			{
				yield break;
			}

			// Allows one second of real time before showing the indicator: if all progress
			// finishes within it, say after 0.4 s, no indicator appears; otherwise the indicator
			// runs until everything is done.
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1.0f;
			while (Time.realtimeSinceStartup < waitTime)
			{
				if (this.isDoneProgressAll())
				{
					yield break;
				}
				yield return null;
			}

			bool isIndicator = false;
			if (!this.isDoneProgressAll())
			{
				Common.UI.Indicator.Start();
				isIndicator = true;
			}
			while (!this.isDoneProgressAll())
			{
				yield return null;
			}
			if (isIndicator)
			{
				Common.UI.Indicator.Stop();
			}
		}
	}
}
