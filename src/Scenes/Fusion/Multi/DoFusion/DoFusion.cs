/*
 * Runs the multi-fusion itself. The scene sends the recipe's owned devil ids to the server while
 * loading the 3D models of the ingredients and the result. The control then plays the fusion,
 * waits for a tap and moves on to Fusion.FusionResult. On success the response updates the local
 * devil list and the fusion manager, and the result devil, greeting and offer are handed to the
 * control. On failure con_error is set and the game returns to title, and OnStartScene and
 * OnStartControl then do nothing. Models loaded in LoadAB are unloaded by the same names in
 * OnOverrideDestroyScene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using TALVORA.Scene;
using TALVORA.uGUI;
using TALVORA.Http;
using TALVORA.Touch;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Fusion;
using Peltevex.Game.Devil;
using Peltevex.Game.Drama;
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Http;
using Peltevex.Http.Offer;
using Peltevex.Http.Fusion;
using Manager = Peltevex.Game.Fusion.Manager;
using Recipe = Peltevex.Game.Fusion.Manager.Recipe;


namespace Peltevex.Scenes.Fusion.Multi.DoFusion {
	public class Argument
	{
		public Recipe recipe;
		public Manager fusionMng;
		public Argument(Recipe _recipe,Manager fmng)
		{
			recipe = _recipe;
			fusionMng = fmng;
		}
	}
	public class Connect
	{
		/// <summary>
		/// Set from the response code of the last request; Loading reads it to stop waiting.
		/// </summary>
		public bool error = false;
		public void RequestMultiFusionExec(
			int recipeId,
			long[] uniqs,
			Action<MultiFusionExecResponse,int> callback
		) {
			Peltevex.Game.Connect.Request (
				MultiFusionExecRequest.Create (recipeId, uniqs),
				(TALVORA.Http.Response _res, int _res_code, string _error_msg) => {
					// Any nonzero code counts as an error; the response is cast and passed on
					// whatever the code.
					error = _res_code!=0;
					callback((MultiFusionExecResponse)_res,_res_code);
				},
				true,
				false,
				false
			);
		}
	}

	public class Control : MonoBehaviour
	{
		// -------------------------------------------------
		//  Member Variable.
		// -------------------------------------------------
		private Scene				scene_;
		private Model				model_;
		private View				view_;
		private View3D			view3D_;

		public SCDevil resultDevil;
		public string greeting;
		public SCOffer offer;

		public void OnInit() {
		}
		public void OnStart() {
			if (view_ == null) {
				Transform scene_obj = Peltevex.Scenes.Fusion.Control.SceneObject;
				view3D_ = scene_obj.GetComponent<View3D>();
				// The first start builds the view for the result devil, hides the canvas tagged
				// fusion_ui and starts the fusion sequence; later starts only show and restart the
				// existing view.
				view_ = View.Create (scene_.argument.recipe.result_id);
				var fusionUi_ = GameObject.FindWithTag ("fusion_ui");
				if (fusionUi_ != null) {
					fusionUi_.GetComponent<Canvas> ().enabled = false;
				}
				StartCoroutine (FusionMultiProc ());
			} else {
				view_.gameObject.SetActive (true);
				view_.Restart ();
			}
		}
		void OnClickSkip()
		{
			// The skip goes to the 3D view, and clearing the callback keeps it from firing a
			// second time.
			view3D_.SkipFusion ();
			StopControl ();
		}
		public void StartControl()
		{
			view_.onClickSkip = OnClickSkip;
		}

		System.Collections.IEnumerator FusionMultiProc(){
			var ingrs = new List<int> ();
			// Null ingredient slots are left out, so the 3D view receives only real ingredient
			// ids.
			foreach (var ingr in scene_.argument.recipe.ingr) {
				if (ingr != null) {
					ingrs.Add (ingr.id);
				}
			}
			yield return view3D_.MultiFusion (scene_.argument.recipe.result_id, ingrs.ToArray ());
			// greeting holds the server response text stored by the scene's Connect callback.
			view_.SetText (greeting);

			//Touch登録
			bool touch = false;
			// The tap handler only sets a flag. The loop polls it once per frame and the handler
			// is unregistered right after, so only the first tap moves on.
			var action = new TALVORA.Touch.Manager.SingleAction ((TALVORA.Touch.Info info) => {
				touch = true;
			});
			TALVORA.Touch.Manager.RegisterTap (action);
			while (true) {
				if (touch) {
					break;
				}
				yield return null;
			}
			TALVORA.Touch.Manager.UnRegisterTap (action);

			StopControl ();
			// Control is stopped before the 3D view ends. The result scene receives the devil and
			// offer stored from the response.
			yield return view3D_.EndFusion (0.5f);
			scene_.OnNextScene("Fusion.FusionResult", new Peltevex.Scenes.Fusion.FusionResult.Argument(resultDevil, offer, model_.FusionManager, true, false));
		}

		public void StopControl()
		{
			if (view_ != null) {
				view_.onClickSkip = null;
			}
		}

		public void OnEnd() {
			if (view_ != null) {
				view_.End ();
				view_.gameObject.SetActive (false);
			}
		}
	}
	public class Model
	{
		public Manager FusionManager{
			get;
			set;
		}
	}
	public class Scene : Peltevex.Common.Scene.Base {
		public Argument argument;

		Control	 control_ = null;
		Model	model_ = null;
		private bool con_error = false;
		// Progress番号.
		private readonly uint ProgressID_Connect = calcHash("connect");
		private readonly uint ProgressID_Ab		 = calcHash("ab");
		Connect connect_ = new Connect();
		public override void OnInitScene() {
			//前のシーンに戻れないようにする.
			enableBack = false;
			// Progressの登録.
			addProgress(ProgressID_Connect);
			// Loading waits for both progress entries; Connect and LoadAB each mark their own.
			addProgress(ProgressID_Ab);

			control_.OnInit();
			Connect();
			LoadAB ();
			startCoroutine("Loading", Loading());
		}
		public override void OnStartScene() {
			if (!con_error) {
				control_.OnStart ();
				Peltevex.Sys.Sound.BGM.Player.Stop (true, 1.0f);
			}
		}
		public override void OnStartControl() {
			//前のシーンに戻れないようにする.
			if (!con_error) {
				enableBack = false;
				control_.StartControl();
			}
		}
		public override void OnStopControl() {
			//前のシーンに戻れないようにする.
			enableBack = false;
			control_.StopControl();
		}
		public override void OnEndScene() {
			control_.OnEnd ();
		}

		protected override void OnOverrideDestroyScene() {
			TALVORA.uGUI.Manager.ClearGroup ("fusion_multi_do_fusion");
			// Names are built the same way as in LoadAB, one per ingredient plus the result, so
			// each bundle loaded there is released here.
			foreach (var ingr in argument.recipe.ingr) {
				var bd = ingr.BD;
				string name_n = "dvl_mdl_" + bd.img + ".prefab";
				TALVORA.Ab.Manager.Unload (TALVORA.Ab.Manager.GetData (name_n), false);
			}

			var result = Peltevex.Common.Context.FindDevil (argument.recipe.result_id);
			string name_r = "dvl_mdl_" + result.img + ".prefab";
			TALVORA.Ab.Manager.Unload (TALVORA.Ab.Manager.GetData (name_r), false);
		}
		public override void OnBackScene() {
			base.OnBackScene ();
		}

		public void OnNextScene(string sceneId, object arg) {
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
		public void OnAddScene(string sceneId, object arg = null) {
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		protected override void ReceiveArgument(string prevSceneId, object arg) {
			base.ReceiveArgument (prevSceneId, arg);
			argument = (Argument)arg;
			model_.FusionManager = argument.fusionMng;
		}
		void Connect() {
			Manager fmng = model_.FusionManager;
			connect_.RequestMultiFusionExec (
				argument.recipe.recipe_id,
				argument.recipe.uniqs,
				(MultiFusionExecResponse res, int res_code) => {
					if(res_code==0){
						// The consumed ingredients are removed and the result added to the owned
						// list before the manager is told, along with the recipe's magnetite cost.
						Peltevex.Game.DevilList.Model.RemoveOwnDevils(argument.recipe.uniqs);
						Peltevex.Game.DevilList.Model.AddOwnDevils(new SCDevil[] { res.result });
						control_.resultDevil = res.result;
						control_.greeting = res.greeting;
						control_.offer = res.offer;
						fmng.OnFusionExec(argument.recipe.uniqs, res.result, argument.recipe.mag);
					}else
					{
						// On error the method returns before marking the connect progress done.
						con_error = true;
						Peltevex.Common.Static.ReturnTitle();
						return;
					}
					setDoneProgress(ProgressID_Connect,true);
				}
			);
		}
		void LoadAB()
		{
			foreach (var ingr in argument.recipe.ingr) {
				string n = "dvl_mdl_" + ingr.BD.img + ".prefab";
				TALVORA.Ab.Manager.Load (TALVORA.Ab.Manager.GetData (n));
			}

			var mat = Peltevex.Common.Context.FindDevil (argument.recipe.result_id);
			string name = "dvl_mdl_" + mat.img + ".prefab";
			TALVORA.Ab.Manager.Load (TALVORA.Ab.Manager.GetData (name));
			Peltevex.Common.AbInitLoader.Setup (
				(bool _success) =>
				{
					// A failed bundle setup also sets con_error, but the progress is still marked
					// done.
					con_error = con_error || (_success==false);
					setDoneProgress(ProgressID_Ab,true);
				}
			);
		}

		// Loading.
		System.Collections.IEnumerator Loading() {
			// Waits first for the server answer alone; on error it stops without showing the
			// indicator.
			while(!checkDoneProgress(ProgressID_Connect) ) {
				yield return null;
			}
			if (connect_.error) {
				yield break;
			}

			// 全読み込みを待つ.
			float waitTime = UnityEngine.Time.realtimeSinceStartup + 1.0f;
			while (UnityEngine.Time.realtimeSinceStartup < waitTime) {
				if (isDoneProgressAll()) {
					yield break;
				}
				yield return null;
			}
			bool isIndicator = false;
			if (!isDoneProgressAll()) {
				Peltevex.Common.UI.Indicator.Start (false);
				isIndicator = true;
			}
			while (!isDoneProgressAll()) {
				yield return null;
			}
			if (isIndicator) {
				Peltevex.Common.UI.Indicator.Stop ();
			}
		}
	}
}
