/*
 * Confirmation scene object that forwards lifecycle events to Control. It records the id of the
 * scene it last moved to, so Control can branch on it in OnStart and OnEnd. It passes the received
 * argument's manager to the model and stores any devil returned by DevilSimple.
 */
using System;
using UnityEngine;
using Peltevex.Http.Devil;
using Peltevex.Sys.Scene;
using Peltevex.Game.Fusion;

namespace Peltevex.Scenes.Fusion.Double.Confirm
{
		public class Scene : Peltevex.Common.Scene.Base
		{
				public Argument argument			= default(Argument);
				Control	control_			= default(Control);
				Model	model_				= default(Model);
				/// <summary>
				/// Set by OnNextScene and OnAddScene; it is still null on the first OnStartScene.
				/// </summary>
				string nextSceneId;

				public override void OnInitScene() {
						control_.OnInit();
				}

				public override void OnStartScene() {
						control_.OnStart(nextSceneId);
				}

				public override void OnStartControl() {
						// enableBack is toggled together with the control callbacks.
						enableBack = true;
						control_.StartControl();
				}

				public override void OnStopControl() {
						enableBack = false;
						control_.StopControl();
				}

				public override void OnEndScene() {
						control_.OnEnd(nextSceneId);
				}

				protected override void OnOverrideDestroyScene() {
			                // Clears the UI group that the view, the info panel and the icon
			                // buttons are created in.
			                TALVORA.uGUI.Manager.ClearGroup("fusion_double_confirm");
				}

				public override void OnBackScene() {
						base.OnBackScene();
				}

				public void OnNextScene(string sceneId, object arg) {
					nextSceneId = sceneId;
						Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
				}

				public void OnAddScene(string sceneId, object arg = null) {
					nextSceneId = sceneId;
			                Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
				}

				protected override void ReceiveArgument(string prevSceneId, object _arg) {
						base.ReceiveArgument(prevSceneId, _arg);
						// The argument must be a Confirm.Argument; the next line also needs it to
						// be non-null.
						argument = (Argument)_arg;
						model_.FusionManager = argument.fusionMng;
				}

				void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res) {
					// Control applies this devil on the next OnStart when the last moved-to scene
					// was DevilSimple.
					model_.updateDevil = res.devil;
				}
		}
}
