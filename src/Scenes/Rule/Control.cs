/*
 * Shows the rules page in a web view. While control is active, closing the web view is passed to
 * the scene as a back navigation.
 */
using UnityEngine;
using Peltevex.Common;

namespace Peltevex.Scenes.Rule
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;

        private Peltevex.Game.WebView.View view;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            // Created at most once per Control. StartControl and StopControl use it, so OnStart
            // must run first.
            if (view == null)
            {
                view = Peltevex.Game.WebView.View.Create(Static.RuleURL, "rule");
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
}
