/*
 * Plays a two-devil fusion. The first start builds the view for the result devil and hides the
 * fusion_ui canvas. StartControl wires Skip and runs FusionProc: it waits for the 3D fusion, shows
 * the greeting and waits for any tap. It then plays the end animation and moves to
 * Fusion.FusionResult with resultDevil, offer and the manager. Skip tells the 3D view to skip and
 * clears the Skip callback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Game.Drama;
using Peltevex.Game.Fusion;
using Peltevex.Http.Devil;
using Peltevex.Http.Offer;
using Peltevex.Scenes.DevilSimple;

namespace Peltevex.Scenes.Fusion.Double.DoFusion
{
	public class Control : MonoBehaviour
	{
		public SCDevil resultDevil = default(SCDevil);
		public string greeting = default(string);
		public SCOffer offer = default(SCOffer);
		
		public bool isReview = false;					//レビュー中かどうか

		Scene	scene_			= default(Scene);
		Model	model_			= default(Model);
		View	view_			= default(View);
		View3D view3D_;

		public void OnInit() {
		}
	
		public void OnStart() {
			if(view_ == null) {
				var scene = Peltevex.Scenes.Fusion.Control.SceneObject;
				view3D_	= scene.GetComponent<View3D>();
				view_ = View.Create(scene_.argument.resultDevilId);
				var fusion_ui = GameObject.FindWithTag("fusion_ui");
                if(fusion_ui != null) fusion_ui.GetComponent<Canvas>().enabled = false;
			} else {
				view_.gameObject.SetActive(true);
				view_.Restart();
			}
		}

		void OnClickSkip() {
			view3D_.SkipFusion();
			StopControl();
		}

		public void StartControl() {
			view_.onClickSkip = OnClickSkip;
			StartCoroutine(FusionProc());
		}

		IEnumerator FusionProc() {
				yield return view3D_.Fusion(scene_.argument.a, scene_.argument.b, scene_.argument.resultDevilId);
				view_.SetText(greeting);
				var touch = false;
				// The tap handler only sets a flag that the loop polls each frame, and it is
				// unregistered before the end animation so it does not outlive this step.
				var action = new TALVORA.Touch.Manager.SingleAction((info) => { touch = true; });
				TALVORA.Touch.Manager.RegisterTap(action);
				while(true) {
						if(touch) break;
						yield return null;
				}
				TALVORA.Touch.Manager.UnRegisterTap(action);
				StopControl();
				yield return view3D_.EndFusion(0.5f);
				scene_.OnNextScene("Fusion.FusionResult", new Peltevex.Scenes.Fusion.FusionResult.Argument(
					resultDevil,
					offer,
					model_.FusionManager,
					false,
					isReview
				));
		}

		public void StopControl() {
			if(view_ != null) {
				view_.onClickSkip = null;
			}
		}

		public void OnEnd() {
				if(view_ != null) {
						view_.End();

						view_.gameObject.SetActive(false);
				}
				
				if(view3D_ != null) {
					// Stopping the 3D view's coroutines ends any fusion animation still running
					// when the scene is left.
					view3D_.StopAllCoroutines();
				}
		}
		
	}
}
