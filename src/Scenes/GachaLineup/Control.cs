/*
 * Shows a gacha's lineup in a web view. OnStart removes the main menu and opens the view once,
 * using a URL built from model_.gacha. StartControl then hooks the view's close event to go back a
 * scene, and StopControl unhooks it. StartControl needs the view that OnStart creates.
 */
using UnityEngine;
using Peltevex.Game.WebView;
using Peltevex.Http.Gacha;
using System.Text;
using TALVORA.Http;

namespace Peltevex.Scenes.GachaLineup
{
    public class Control : MonoBehaviour
    {
        Scene scene_;
        Model model_;

        View view;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            // The null check keeps a repeated OnStart from opening a second web view.
            if (view == null)
            {
                Game.MainMenu.Control.Remove();
                
                this.view = View.Create(GetGachaLineupURL(model_.gacha), "gacha_lineup");
            }
        }

        public void StartControl()
        {
            view.onClose = () => {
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


        /// <summary>
        /// Joins the "sim" server root, "webview/", a page chosen by category (1 gives
        /// GachaLineupView.do, anything else SkillCardLineupView.do), the id and the language code.
        /// For example, id 12 in category 1 gives root +
        /// "webview/GachaLineupView.do?id=12&amp;lang=" + code.
        /// </summary>
        string GetGachaLineupURL(SCGacha gacha)
        {
            var sb = new StringBuilder();
            sb.Append(TALVORA.Http.Manager.ServerRoot["sim"]);
            sb.Append("webview/");
            if ( gacha.category == 1 ) {
                sb.Append("GachaLineupView.do");
            }
            else {
                sb.Append("SkillCardLineupView.do");
            }
            sb.Append("?id=");
            sb.Append(gacha.id.ToString());
	        sb.Append("&lang=");
	        sb.Append(Common.Static.LanguageServerCode.ToString());
            return sb.ToString();
        }
    }
}
