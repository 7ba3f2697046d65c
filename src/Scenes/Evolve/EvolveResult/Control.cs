//
// 進化結果シーン：コントロールクラス
//

using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Game.Facility;
using Peltevex.Http.Devil;
using Peltevex.Sys.Scene;
using Peltevex.Utility.MVC;


namespace Peltevex.Scenes.Evolve.EvolveResult
{
    public class Control : MonoBehaviour
    {
        Scene scene_;
        View view_;

        public void OnInit()
        {

        }

        /// <summary>
        /// Removes the main menu and builds the view and message once. When a tutorial is attached,
        /// it also plays that tutorial's drama on the overlay layer.
        /// </summary>
        public void OnStart()
        {
            Game.MainMenu.Control.Remove();

            if (view_ == null)
            {
                view_ = View.Create(scene_.argument.prevDevil, scene_.argument.resultDevil);
                Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("evolve_result_msg"), "evolve_result");
            }
            

            // アプリチュートリアル追加
            if (scene_.argument.igt != null)
            {
                int i = 0;
                Peltevex.Game.Drama.ViewOnDrama.Create(scene_.argument.igt, "007",
                (bool is_skip) =>
                {
                    // is_skip is not read, so skipping or finishing the drama both end the
                    // tutorial the same way.
                    OnTutorialEnd(i);
                }
                , null, null, false, TALVORA.uGUI.Layer.Overlay, false);
            }
        }

        /// <summary>
        /// シーンの操作が可能になった
        /// </summary>
        public void StartControl()
        {
            // The close handler exists only while control is active, because StopControl clears
            // it.
            view_.onClickClose = () =>
            {
                // With a limited bonus, the view plays its exit and the bonus scene is added with
                // the evolved devil. Otherwise the stack is unwound straight back to the evolve
                // scene.
                if(scene_.argument.limited_bonus != null)
                {
                    view_.Out();
                    scene_.OnNextScene("Evolve.EvolveLimitedBonus", new Peltevex.Scenes.Evolve.EvolveLimitedBonus.Argument(scene_.argument.resultDevil, scene_.argument.limited_bonus, scene_.argument.isReview));
                }
                else
                {
                    scene_.OnEvolveNextScene();
                }
            };

            // The animation starts only once control is granted, not when the view is built.
            view_.StartAnimation(scene_.argument.prevDevil, scene_.argument.resultDevil);
        }

        /// <summary>
        /// シーンの操作が不可になった
        /// </summary>
        public void StopControl()
        {
            view_.onClickClose = null;
        }

        /// <summary>
        /// シーンが終了する時に呼ばれる
        /// BGM音声開放などの要求リクエストを行うタイミングや非同期処理を待って終了したい場合は
        /// そこで待機するのが良い.
        /// </summary>
        public void OnEnd()
        {

        }

        // アプリチュートリアル追加
        void OnTutorialEnd(int idx)
        {
            // Reports the tutorial as ended by its id, then moves to Facility with no return.
            Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(
                scene_.argument.igt.id,
                false,
                () => {
                    scene_.OnNextSceneTutorial();
                },
                null);
        }
    }
}
