using UnityEngine;

using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.WebView;

using TALVORA.Text;

namespace Peltevex.Scenes.Copyright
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
                view = View.CreateHTMLString(Manager.GetText("copyright_html_for_android"), "copyright");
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
