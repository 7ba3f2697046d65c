/*
 * Runs the magatama ranking dialog. OnStart opens the main menu on the party tab and builds the
 * view once from the sorted model. StartControl turns closing the dialog into a step back out of
 * the scene. OnBack closes the dialog with -1.
 */
using UnityEngine;
using Peltevex.Game.MainMenu;
using Peltevex.Http.Devil;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.DevilReview.Magatama {
    public class Control : MonoBehaviour {
        private Scene scene_;
        private Model model_;
        private View view_;

        #region System.Callback

        public void OnInit() {
        }

        public void OnStart() {
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party);

            if (null == view_) {
                view_ = View.Create(model_.Mgtms);
            }
        }

        public void StartControl() {
            view_.onClosed = () => {
                scene_.OnNextScene();
            };

            view_.onClick = (SCMagatamaRank magatama) => {
            };
        }

        public void StopControl() {
            view_.onClosed = null;
            view_.onClick = null;
        }

        public void OnEnd() {
        }

        #endregion
        #region Public

        public void OnBack() {
            view_.Close(-1);
        }

        #endregion
    }
}
