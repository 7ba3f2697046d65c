/*
 * Plays the enhance animation. OnStart takes the View3D from the list scene's static SceneObject
 * and builds a skip view. StartControl hides the fusion_ui canvas and runs a coroutine that waits
 * for the 3D sequence, then moves to Enhance.EnhanceResult with the model's result data.
 */
using UnityEngine;
using System.Collections;
using Peltevex.Game;
using Peltevex.Common.UI;
using Peltevex.Scenes.Buildup;

using Http = Peltevex.Http;
using Devil = Peltevex.Http.Devil;

namespace Peltevex.Scenes.Enhance.DoEnhance {
    public class Control : MonoBehaviour {
        Scene scene_;
		public Http.Devil.SCDevil resultDevil;
        public Model model_;
        View view_;
        View3D view3D_;
		public string greeting;

        public void OnInit() {
        }
        
        public void OnStart() {
			if (view_ == null) {
				// Relies on Enhance.Control having set SceneObject on its first start.
				var trsAnimCtrl = Scenes.Enhance.Control.SceneObject;
				view3D_ = trsAnimCtrl.GetComponent<Buildup.View3D>();

				view_ = View.Create (model_.base_devil.id);
			} else {
				view_.gameObject.SetActive (true);
                view_.Restart();
            }
        }

		void OnClickSkip() {
			view3D_.SkipEnhance();
			// Skipping also detaches the handler, so a second tap does nothing.
			StopControl();
		}
        
        public void StartControl() {
			view_.onClickSkip = OnClickSkip;

			var go = GameObject.FindWithTag ("fusion_ui");
			if (go != null) {
				var c = go.GetComponent<Canvas> ();
				c.enabled = false;
			}

			StartCoroutine(EnhanceProc());
        }

        IEnumerator EnhanceProc(){
			yield return view3D_.Enhance(model_.base_devil,model_.success);
            StopControl();
            scene_.OnNextScene("Enhance.EnhanceResult", new Peltevex.Scenes.Enhance.EnhanceResult.Argument(model_.base_devil, model_.result_devil, model_.success, model_.isTutorial, model_.igt));
        }

        public void StopControl() {
			if (view_ != null) {
				view_.onClickSkip = null;
			}
        }
        
        public void OnEnd() {
            view_.End();
            view_.gameObject.SetActive(false);
        }

		void OnDestroy() {
			if (view3D_ != null) {
				// EnhanceEnd runs on destroy only after OnStart has obtained the View3D.
				view3D_.EnhanceEnd ();
			}
		}
    }
}
