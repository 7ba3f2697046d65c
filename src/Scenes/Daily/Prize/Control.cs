/*
 * Runs the daily prize roulette. OnStart starts the roulette sound and builds the view from the
 * model. StartControl wires the roulette-end event so that it stops that sound, opens a result
 * dialog and sets rouletteEnd. Closing the dialog returns to the previous scene, and tapping its
 * item adds the ItemSimple scene. StopControl and StartControl detach and reattach these handlers
 * and the dialog's back-key registration, so the dialog is active only while the scene has
 * control.
 */
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.Text;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Prize;
using Peltevex.Http.Prize;
using Peltevex.Scenes.ItemSimple;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.SE;

namespace Peltevex.Scenes.Daily.Prize
{
    public class Control : MonoBehaviour
    {
        private Scene scene_ ;
        private Model model_ ;       
        private View view_;

        private ResultView resultView;

        /// <summary>ルーレットSEを停止するため</summary>
        private int rouletteSeIndex;

        /// <summary>
        /// Read by the scene's back handler: before the roulette ends, back skips the animation;
        /// after it ends, back leaves the scene.
        /// </summary>
        public bool rouletteEnd;

        #region Callback
        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view_ == null)
            {
                rouletteSeIndex = Player.Play(Sound.SE_SYS_CMN.DLY_ROULETTE_ANM01);

                view_ = View.Create(model_.prizes, model_.get_prize_idx);            
            }
        }

        public void StartControl()
        {
            view_.onRouletteEnd = delegate (SCPrize prize) {

                Player.Stop(rouletteSeIndex);

                resultView = ResultView.Create(prize,  "daily_prize");

                resultView.onClosed = delegate () {
                    scene_.OnNextScene();
                    // Cleared so that a later StartControl does not try to re-enable a destroyed
                    // dialog.
                    resultView = null;
                };

                resultView.onClick = delegate (SCPrize _prize) {

                    Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(_prize, false));
                };

                rouletteEnd = true;
            };

            if (resultView != null) resultView.Enable();
        }
        public void StopControl()
        {
            view_.onRouletteEnd = null;

            if (resultView != null) resultView.Disable();
        }

        public void OnEnd()
        {
        }
        #endregion

        #region Original

        /// <summary>スキップ処理</summary>
        public void Skip()
        {
            view_.Skip();
        }
        #endregion
    }
}
