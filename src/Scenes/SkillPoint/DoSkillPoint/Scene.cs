/*
 * Runs the step that performs a skill point fusion. On init it registers two load progress keys,
 * sends the learn point request built from the model, and loads the base devil's model bundle and
 * the shared bundles. A Loading coroutine then waits for them. Connect and LoadAB read model_,
 * which only ReceiveArgument assigns, so the argument has to be received before OnInitScene.
 * Lifecycle hooks forward to the Control unless connect_.error is set. On destroy, the bundle name
 * used in LoadAB is rebuilt so that prefab can be released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALVORA;
using TALVORA.uGUI;
using TALVORA.Ab;
using Peltevex.Sys;
using Peltevex.Sys.UI;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.SkillPoint.DoSkillPoint {
	public class Scene : Base {
		public Argument argument;
		Control control_;
		Model model_;

		/// <summary>
		/// Progress keys are hashes of short names, and the scene counts as loaded only once both
		/// keys are marked done.
		/// </summary>
		private readonly uint ProgressID_Connect = calcHash("connect");
		private readonly uint ProgressID_Ab = calcHash("ab");

		Connect connect_ = new Connect();

		public Scene() {
		}

		public override void OnInitScene() {
			enableBack = false;

			// ロード待ちプログレスの登録
			addProgress(ProgressID_Connect);
			addProgress(ProgressID_Ab);

			control_.OnInit();

			Connect();
			LoadAB();

			startCoroutine("Loading", Loading());
		}

		public override void OnStartScene() {
			// A failed request or shared bundle setup leaves the control unstarted, and every
			// later hook returns early the same way.
			if(connect_.error)
				return;

			control_.OnStart();

			Sys.Sound.BGM.Player.Stop(true, 1);
		}

		public override void OnStartControl() {
			if(connect_.error)
				return;

			control_.StartControl();
		}
		public override void OnStopControl() {
			if(connect_.error)
				return;

			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene() {
			if(connect_.error)
				return;

			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene() {
			TALVORA.uGUI.Manager.ClearGroup("skill_point_do_skill_point");

			// Builds the same file name from the base devil's image as LoadAB did, so the prefab
			// loaded there is the one unloaded.
			SCBD _devil = Context.FindDevil(this.model_.base_devil.id);
			string _file_name = "dvl_mdl_" + _devil.img + ".prefab";
			TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(_file_name), false);
		}

		public override void OnBackScene() {
			base.OnBackScene();
		}

		public void OnNextScene(string sceneId, System.Object arg) {
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
		}

		public void OnAddScene(string sceneId, System.Object arg = null) {
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
		}

		protected override void ReceiveArgument(string prevSceneId, System.Object arg) {
			base.ReceiveArgument(prevSceneId, arg);

			argument = (Argument)arg;
			// The control and the scene share the single model instance carried by the argument.
			control_.model_ = argument.model;

			this.model_ = argument.model;
		}

		void Connect() {

			// Splits the devil-id-to-count dictionary into two parallel arrays in enumeration
			// order, so index i of both arrays describes the same ingredient.
			int _ing_dvl_count = this.model_.ingredient_devil_item.Count;
			int[] _dvl_id_array = new int[_ing_dvl_count];
			int[] _num_array = new int[_ing_dvl_count];

			int _count = 0;
			foreach(KeyValuePair<int, int> _devil_item in this.model_.ingredient_devil_item) {
				_dvl_id_array[_count] = _devil_item.Key;
				_num_array[_count] = _devil_item.Value;
				_count++;
			}

			// Devil ids are then replaced by item ids through the model's table; an id with no
			// entry becomes -1.
			_dvl_id_array = System.Linq.Enumerable.ToArray(
				System.Linq.Enumerable.Select(_dvl_id_array, dvlId => {
					return model_.ToItemId(dvlId);
				})
			);

			connect_.LearnPointGetExec(this.model_.base_devil.uniq, this.model_.ingr_devils, _dvl_id_array, _num_array, (res, res_code) => {

				// Code 0 stores the returned result devil on the model, and any other code goes
				// back. Either way the progress is marked done, so Loading stops waiting.
				if(res_code == 0) {
					this.model_.result_devil = res.result_devil;
				} else {
					OnBackScene();
				}
				setDoneProgress(ProgressID_Connect, true);
			});
		}
		void LoadAB() {
			SCBD _devil = Context.FindDevil(this.model_.base_devil.id);

			string _file_name = "dvl_mdl_" + _devil.img + ".prefab";
			TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData(_file_name), null, false);

			// 共通ABの取得リクエストを作成
			AbInitLoader.Setup( (_success) => {
				// A failed shared asset setup also sets connect_.error. That flag makes the
				// lifecycle hooks and Loading bail out.
				connect_.error = connect_.error || !_success;
				setDoneProgress(ProgressID_Ab, true);
			});
		}

		IEnumerator Loading() {

			// Waits for the request first; if it failed, the coroutine ends without ever showing
			// the indicator.
			while(!checkDoneProgress(ProgressID_Connect)) {
				yield return null;
			}

			if(connect_.error)
				yield break;

			// 少なくとも1秒間はロード処理を行う
			float currentTime = Time.realtimeSinceStartup;
			// Loading that finishes inside one second never shows the indicator; if everything is
			// done at 0.4 s, the coroutine ends there.
			float waitTime = currentTime + 1.0f;
			while(Time.realtimeSinceStartup < waitTime) {
				if(isDoneProgressAll())
					yield break;
				yield return null;
			}

			// 一秒後にインジケーターを表示
			bool isIndicator = false;
			// The indicator starts only if work remains after the second, and the flag pairs Stop
			// with that Start.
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
