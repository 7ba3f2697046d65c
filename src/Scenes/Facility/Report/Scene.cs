/*
 * Connects the report scene to the scene manager's lifecycle, passing each stage to the control
 * and enabling the back key only while control is active. ReceiveArgument copies the incoming
 * report into the model. Leaving with no scene id goes back and hands result_ to the previous
 * scene, and leaving with an id changes scene instead. Destroying the scene clears the "report" UI
 * group, which is where View.Create places its prefab.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Facility.Report {
	public class Scene : Common.Scene.Base {

		/// <summary>
		/// The order matters because View casts these values to indexes into its pages array: MAG
		/// is 0, GOLD is 1 and AP is 2.
		/// </summary>
		public enum Page {
			MAG,
			GOLD,
			AP,
		}

		private Control control_;
		private Model model_;
		private Result result_;

		public override void OnInitScene() {
			control_.OnInit();
		}

		public override void OnInitSceneWait() {
		}

		public override void OnStartScene() {
			control_.OnStart();
		}

		public override void OnStartSceneWait() {
		}

		public override void OnStartControl() {
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl() {
			enableBack = false;
			control_.StopControl();
		}

		public override void OnPrepareEndScene(bool isNextAddScene) {
		}

		public override void OnPrepareEndSceneWait() {
		}

		public override void OnEndScene() {
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene() {
			TALVORA.uGUI.Manager.ClearGroup("report");
		}

		public override void OnBackScene() {
			if (control_ != null) {
				control_.OnBackKey();
			}
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
			if (string.IsNullOrEmpty(sceneId)) {
				Peltevex.Sys.Scene.Manager.Back(result_, null);
			} else {
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
			}
		}

		public void OnAddScene(string sceneId, object arg) {
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
		}

		private void ReceiveArgument(string prevSceneId, Argument arg) {
			model_.report = arg.report;
		}

	}
}
