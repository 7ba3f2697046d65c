/*
 * Shows the commerce page in a web view built from Static.CommerceURL in the "commerce" group.
 * While control is active, the view's close event is routed to the scene's back handling.
 * StartControl needs the view that OnStart creates.
 */
using UnityEngine;

using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.WebView;

namespace Peltevex.Scenes.Commerce
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;

        private View view;

        #region Callback

        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view == null)
                view = View.Create(Static.CommerceURL, "commerce");        
        }

        public void StartControl()
        {
            view.onClose = delegate () {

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

        #endregion
    }
}
