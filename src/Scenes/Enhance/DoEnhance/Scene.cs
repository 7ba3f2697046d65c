/*
 * Runs the step that carries out an enhance. On init it registers two progress entries, sends the
 * enhance request, starts loading the base devil's model bundle and starts a coroutine that waits
 * on both. The request callback either copies the result into the shared model or leaves the
 * scene. The bundle setup callback marks its own progress and folds any failure into
 * connect_.error. The start, control and end hooks return early once that flag is set. Destruction
 * clears the UI group and unloads the same bundle that LoadAB loaded.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using TALVORA.uGUI;
using TALVORA.Touch;
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Utility.MVC;
using Peltevex.Http.Enhance;
using TALVORA.Scene;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Enhance.DoEnhance
{
	public class Scene : Common.Scene.Base
	{
		public Argument argument;
		private Control control_;

		private Model model_;

		/// <summary>
		/// Progress keys are hashes of fixed names. The same two IDs must be used by addProgress
		/// here and by setDoneProgress in the two callbacks.
		/// </summary>
		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
		private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");

		private Connect connect_ = new Connect();


		public override void OnInitScene()
		{
			enableBack = false;
			// Both entries are registered before any request starts, so Loading's checks see both
			// of them from its first frame.
			addProgress(ProgressID_Connect);
			addProgress(ProgressID_Ab);
			control_.OnInit();
			// Connect and LoadAB both read model_, so ReceiveArgument must already have run.
			Connect();
			LoadAB();
			startCoroutine("Loading", Loading());
		}

		public override void OnStartScene()
		{
			// Once a request or bundle setup has failed, the scene never starts control or the
			// view.
			if (connect_.error) { return; }
			control_.OnStart();
			Sys.Sound.BGM.Player.Stop(true, 1);
		}

		public override void OnStartControl()
		{
			if (connect_.error) { return; }
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			if (connect_.error) { return; }
			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			if (connect_.error) { return; }
			control_.OnEnd();
		}

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("enhance_do_enhance");
			// Rebuilds the path exactly as LoadAB does, so the bundle that was loaded is the one
			// unloaded. model_ must still hold the base devil at this point.
			SCBD devil = Context.FindDevil(model_.base_devil.id);
			string path = "dvl_mdl_"+ devil.img +".prefab";
			TALVORA.Ab.Data bundlePath = TALVORA.Ab.Manager.GetData(path);
			TALVORA.Ab.Manager.Unload(bundlePath, false);
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		public void OnNextScene(string sceneId, object arg)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		private void OnConnectError()
		{
			// A failed request leaves by the normal back path instead of going on to the result.
			OnBackScene();
		}

		protected override void ReceiveArgument(string prevSceneId, object arg)
		{
			base.ReceiveArgument(prevSceneId, arg);
			// The cast accepts only this namespace's Argument. Its model goes to both the control
			// and the scene, so both read and write one object.
			argument = (Argument)arg;
			control_.model_ = argument.model;
			model_ = argument.model;
		}

		private void Connect()
		{
			// Splits the ingredient item dictionary into two parallel arrays in its enumeration
			// order: keys go to itemIds and values to itemRemainIds. Index i in both arrays names
			// the same entry. An empty dictionary gives two empty arrays, and the request still
			// goes out.
			int n = model_.ingredient_devil_item.Count;
			int[] itemIds = new int[n];
			int[] itemRemainIds = new int[n];

			int cnt = 0;
			foreach (var hoge in model_.ingredient_devil_item)
			{
				itemIds[cnt] = hoge.Key;
				itemRemainIds[cnt] = hoge.Value;
				cnt++;
			}
			// Select keeps the order, so each converted id stays paired with its remaining count.
			itemIds = itemIds.Select(dvlId => model_.ToItemId(dvlId)).ToArray();


			// On code 0 the response fills the model for the result scene and sets the player's
			// money. Any other code calls OnConnectError. In both cases the connect progress is
			// marked done, which ends Loading's first wait.
			connect_.RequestEnhanceExec(model_.base_devil.uniq, model_.ingredient_devil, itemIds, itemRemainIds, (EnhanceExecResponse _res, int res_code) => {
				if (res_code == 0)
				{
					model_.result_devil = _res.result_devil;
					model_.devil_status = _res.devil_status;
					model_.success = _res.success;
					Game.PlayerInfo.Model.SetMacca(_res.money);
				}
				else
				{
					OnConnectError();
				}
				setDoneProgress(ProgressID_Connect, true);
			});
		}

		private void LoadAB()
		{
			SCBD devil = Context.FindDevil(model_.base_devil.id);
			string path = "dvl_mdl_"+ devil.img +".prefab";
			TALVORA.Ab.Data bundlePath = TALVORA.Ab.Manager.GetData(path);
			TALVORA.Ab.Manager.Load(bundlePath, null, false);



			// A failed setup sets connect_.error, which also stops the later lifecycle hooks; the
			// loader's own error dialog takes the player on. A success never clears a request error.
			AbInitLoader.Setup((bool _success) =>
			{
				setDoneProgress(ProgressID_Ab, true);
				connect_.error |= !_success;
			});
		}

		private IEnumerator Loading()
		{
			// Waits for the request first and stops quietly if it failed.
			while (!checkDoneProgress(ProgressID_Connect)) { yield return null; }
			if (connect_.error) { yield break; }

			// Gives the remaining work up to one second of real time, unaffected by time scale,
			// before showing the indicator. For example, if the bundle finishes 0.4 s after the
			// request, no indicator appears. If it finishes at 1.5 s, the indicator shows for
			// about 0.5 s.
			float currentTime = Time.realtimeSinceStartup;
			float waitTime = currentTime + 1.0f;
			while (Time.realtimeSinceStartup < waitTime)
			{
				if (isDoneProgressAll()) { yield break; }
				yield return null;
			}

			bool isIndicator = false;
			if (!isDoneProgressAll())
			{
				Common.UI.Indicator.Start(false);
				isIndicator = true;
			}
			while (!isDoneProgressAll())
			{
				yield return null;
			}

			// Stops the indicator only if this coroutine started it.
			if (isIndicator) { Common.UI.Indicator.Stop(); }
		}


    }
}
