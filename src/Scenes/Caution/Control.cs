/*
 * Drives the caution screen. A button press on the view arms a scene change, and Update carries it
 * out once the shared Initializer has finished. While it waits it shows a loading indicator. It
 * then picks the GDPR, Benchmark or Title scene from stored state, switches the Initializer's mode
 * and tracks an access event. OnStart must run before StartControl, because StartControl writes to
 * the view that OnStart creates.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Initializer = Peltevex.Common.Initializer;

namespace Peltevex.Scenes.Caution
{
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Scene through which Update requests the scene change it has chosen.
        /// </summary>
        private Scene scene_;

        private View view_;

        /// <summary>
        /// Set by the button press and cleared once the change is requested, so Update changes
        /// scene at most once per press.
        /// </summary>
        private bool nextScene;
        /// <summary>
        /// Records that this control started the indicator, so Update stops only an indicator it
        /// started itself.
        /// </summary>
        private bool indicator;

        #region Callback

        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view_ == null)
            {
                // Created only once; a repeated OnStart keeps the existing view.
                view_ = View.Create(); 
            }
        }

        public void StartControl()
        {
            view_.onClick = delegate ()
            {
                this.nextScene = true;

                // Detaches the click handler so further presses cannot arm the change again.
                this.StopControl();

                // The indicator is shown only when an Initializer exists and is still working;
                // otherwise Update goes on at its next frame without it.
                if (Initializer.Instance != null)
                    if (!Initializer.Instance.IsDone)
                    {
                        Common.UI.Indicator.Start(true);
                        this.indicator = true;
                    }
            };
        }
        public void StopControl()
        {
            view_.onClick = null;
        }

        public void OnEnd()
        {
        }

        #endregion

        #region Game

        private void Update()
        {
            if (!this.nextScene) return;

            // Returns every frame until initialization completes; nextScene stays set, so the
            // change runs on the first frame after IsDone becomes true.
            if (Initializer.Instance != null) if (!Initializer.Instance.IsDone) return;

            if (this.indicator) Common.UI.Indicator.Stop();

            /// GDPR バージョンが違うなら GDPR Scene へ
            if (Static.gdprVer != Static.GdprVersion)
            {
                // GDPR is entered without animation, while the other two targets use a fade.
                scene_.OnNextScene("Gdpr", Attribute.NoReturnNoAnim);
            }
            /// ベンチマーク未実行なら Benchmark Scene へ
            else
            {
                if (!Static.Benchmark)
                {
                    scene_.OnNextScene("Benchmark", Attribute.NoReturnFade);
                }
                else
                {
                    scene_.OnNextScene("Title", Attribute.NoReturnFade);
                }
            }

            if (Initializer.Instance != null)
                Initializer.Instance.ChangeModeDevilIllust();

            EventTrackerPluginManager.TrackEvent(EventTrackerPluginManager.Event.Access,
                EventTrackerPluginManager.Param.None,
                string.Empty);

            this.nextScene = false;
        }
        #endregion
    }
}
