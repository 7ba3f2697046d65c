/*
 * Opens the buildup help page in a web view when the scene starts, and while control is active it
 * routes the view's close callback to the scene's back navigation.
 */
using UnityEngine;

namespace Peltevex.Scenes.BuildupHelp
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private Game.WebView.View view;

        // Initialize
        public void OnInit()
        {
        }

        public void OnStart()
        {
            // The view is created only once, even if OnStart runs again.
            if (view == null)
            {
                view = Game.WebView.View.Create(Common.Static.HelpURL + "info/index_company.html", Scene.Group);
            }
        }

        public void StartControl()
        {
            view.onClose = () =>
            {
                scene_.OnBackScene();
            };
        }

        public void StopControl()
        {
            view.onClose = null;
        }

        public void OnEnd()
        {
        }
    }
} // Peltevex.Scenes.BuildupHelp
