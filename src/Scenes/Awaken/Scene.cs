/*
 * Runs a Unity scene that gets awaken data from the server, loads the "buildup" stage from an
 * asset bundle (or keeps one already open), and downloads voice data, with each task tracked as a
 * named progress entry. OnInitScene starts all three tasks and a Loading coroutine that shows an
 * indicator if they are still running a second after the connect finishes. Most lifecycle
 * overrides do nothing once the connect or bundle load has failed. Results from child scenes
 * update the model, and add_scene passes the id of an added scene on to the control's start and
 * end calls.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.Awaken.AwakenResult;
using Peltevex.Scenes.DevilSimple;

namespace Peltevex.Scenes.Awaken
{
	public class Scene : Common.Scene.Base
	{
		private Control		control_;
		private Model		model_;
		private Result		result_;

		/// <summary>
		/// Each id is a hash of a fixed name, and that progress entry must be added before it can
		/// be marked done.
		/// </summary>
		private readonly uint	ProgressID_Connect	= calcHash("connect");
		private readonly uint	ProgressID_Ab		= calcHash("ab");
		private readonly uint	ProgressID_Buildup	= calcHash("buildup");
		private readonly uint	ProgressID_Voice	= calcHash("voice");

		private Connect	connect_	= new Connect();
		private bool	loadedStage;
		private AsyncOperation	asyncStage;
		/// <summary>
		/// True when a "buildup" scene object already existed, so this scene neither loads nor
		/// unloads the stage.
		/// </summary>
		private bool	inheriteStage;
		private string	add_scene	= String.Empty;
		private bool	abError;

		public Scene()
		{
		}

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

		public override void OnDestroyedPrevScene()
		{
			// The stage load starts only once: it is skipped when the stage was inherited or when
			// asyncStage shows a load already under way.
			if(inheriteStage) return;
			if(asyncStage != null) return;
			startCoroutine("buildup", LoadBuildup());
		}
		public override void OnStartScene()
		{
			if(connect_.error) return;
			if(abError) return;
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
			Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
			control_.OnStart(add_scene);
			// Cleared so that a later start does not report the same added scene again.
			add_scene = String.Empty;
		}
		public override void OnStartControl()
		{
			if(connect_.error) return;
			if(abError) return;
			enableBack = true;
			control_.StartControl();
		}
		public override void OnStopControl()
		{
			if(connect_.error) return;
			if(abError) return;
			enableBack = false;
			control_.StopControl();
		}
		public override void OnEndScene()
		{
			if(connect_.error) return;
			if(abError) return;
			control_.OnEnd(add_scene);
		}

		protected override void OnOverrideDestroyScene()
		{
			model_.Finish();
			// An inherited stage is left loaded for whatever scene follows.
			if(!inheriteStage)
			{
				// 作りしろシーン破棄
				SceneManager.LoadScene("empty");
				TALVORA.Ab.Manager.Unload("buildup.unity");
			}
			Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
			TALVORA.uGUI.Manager.ClearGroup("awaken");
		}

		public override void OnBackScene()
		{
			// Going back is blocked during the awaken tutorial.
			if(model_.isAwakenTutorial) return;
			Sys.Scene.Manager.Back(result_);
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if(String.IsNullOrEmpty(sceneId))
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
			// Stored before the Add call so that OnEnd and the next OnStart receive this id.
			add_scene = sceneId;
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.initialBaseDevilUniq = arg.uniq;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			model_.SortIndex	= (Game.DevilList.Model.Sort)res.sortIndex;
			model_.FilterType	= (Game.DevilList.Model.Filter)res.filterType;
			model_.FilterIndex	= res.filterIndex1;
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Awaken.AwakenResult.Result res)
		{
			result_.AddDevil(res.result_devil);
			// Marks the return from the awaken result scene so that OnStart passes its id to the
			// control.
			add_scene = "Awaken.AwakenResult";
			model_.ResetAwaken(res.result_devil, res.useScroll);
			control_.Reset();
		}
		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
		{
			model_.updateDevil = res.devil;
		}

		private void Connect()
		{
			setDoneProgress(ProgressID_Connect, false);
			connect_ = new Connect();
			connect_.RequestAwaken(
			(Http.Awaken.AwakenResponse res, int res_code) => {
				// A code of 0 is success. Any other code goes back, but the progress entry is
				// still marked done below so that Loading does not wait forever.
				if(res_code == 0)
				{
					Game.DevilList.Model.SetOwnDevils(res.stock, res.devil_max);
					Game.PlayerInfo.Model.InitializeAwakeItems(res.item);
					model_.Initialize(res);
				}
				else
				{
					OnBackScene();
				}
				setDoneProgress(ProgressID_Connect, true);
			});
		}

		private void LoadAB()
		{
			GameObject[] tags = GameObject.FindGameObjectsWithTag("scene");
			// When a tagged "buildup" object is found, the stage counts as loaded and no bundle is
			// requested.
			if(Array.Exists(tags, T => T.name == "buildup"))
			{
				loadedStage = true;
				inheriteStage = true;
				setDoneProgress(ProgressID_Ab, true);
				return;
			}

			// The buildup entry is added only when this scene loads the stage itself. On a bundle
			// failure it is removed so that isDoneProgressAll does not wait for a scene that will
			// never load.
			addProgress(ProgressID_Buildup);
			TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"));
			AbInitLoader.Setup(
			(bool _success) => {
				loadedStage = true;
				abError = !_success;
				setDoneProgress(ProgressID_Ab, true);

				if(abError) removeProgress(ProgressID_Buildup);
			});
		}
		private void LoadVoice()
		{
			addProgress(ProgressID_Voice);
			TALVORA.Ab.Manager.Download(Game.Facility.Serif.GetData());
			// The success flag is ignored, so voice progress completes whether or not the download
			// worked.
			AbInitLoader.Setup(
			(bool _) => {
				setDoneProgress(ProgressID_Voice, true);
			});
		}
		private IEnumerator LoadBuildup()
		{
			// Waits for the bundle callback before loading the scene from it.
			while(!loadedStage)
			{
				yield return null;
			}
			if(abError) yield break;

			asyncStage = SceneManager.LoadSceneAsync("buildup");
			// If no operation is returned, the buildup progress stays undone.
			if(asyncStage == null) yield break;
			while(!asyncStage.isDone)
			{
				yield return null;
			}
			setDoneProgress(ProgressID_Buildup, true);
		}

		private IEnumerator Loading()
		{
			while(!checkDoneProgress(ProgressID_Connect))
			{
				yield return null;
			}
			if(connect_.error) yield break;
			if(abError) yield break;

			// For example, if connect finishes at 10.0s and every task is done by 10.4s, the
			// coroutine ends with no indicator. If something is still running at 11.0s, the
			// indicator stays on until all tasks finish.
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1.0f;

			while(Time.realtimeSinceStartup < waitTime)
			{
				if(isDoneProgressAll()) yield break;
				yield return null;
			}

			bool isIndicator = false;
			if(!isDoneProgressAll())
			{
				Common.UI.Indicator.Start(false);
				isIndicator = true;
			}

			while(!isDoneProgressAll())
			{
				yield return null;
			}

			if(isIndicator)
			{
				Common.UI.Indicator.Stop();
			}
		}
	}
}
