/*
 * Drives the browse confirm screen. OnStart builds the view once, together with a message panel, a
 * ticket resource display and a back button, and StartControl wires their handlers. Pressing exec
 * plays a sound and asks the scene to run the request. On success, input is stopped and a dialog
 * names the devil; closing the dialog returns to the previous scene. On failure, the handlers are
 * wired again. Tapping the devil opens the devil scene as a backable scene, and StopControl clears
 * every handler, so taps between stop and start do nothing.
 */
using UnityEngine;

using TALVORA.Text;
using Peltevex.Sys.Scene;
using Peltevex.Common.UI;
using Peltevex.Sound;
using Peltevex.Common;
using Peltevex.Game.MainMenu;
using Peltevex.Game.PlayerInfo;
using Peltevex.Common.UI.Dialog;
using Peltevex.Utility;
using TALVORA.uGUI;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Pictures.Browse.Confirm
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;

        private Model model_;

        private View view_;

        private ButtonBack btnBack_;


        public Control()
        {
        }

        public void OnInit()
        {
        }

        public void OnStart()
        {
            // The null check stops a repeated start from creating a second view and duplicate
            // overlays.
            if (view_ == null)
            {
                Game.MainMenu.Control.Close(false);

                this.view_ = View.Create(model_.Devil);

                InfoView.Create(TALVORA.Text.Manager.GetText("pictures_browse_confirm_msg"), "browse_confirm");

                //資源
                ResourceView.CreateDialog(ResourceType.Ticket, this.view_.transform, TALVORA.uGUI.Layer.Overlay);

                //戻る
                btnBack_ = ButtonBack.Create(view_.transform);
            }
        }

        public void StartControl()
        {
            btnBack_.onClick = () =>
            {
                this.scene_.OnBackScene();
            };

            view_.onExec = (id) =>
            {
                //SE再生
                Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.PCT_SUMMON_DEVIL);

                //Pictures検索実行Request
                scene_.ConnectBrowseExec(id, model_.Devil_type, this.ConnectEnd, this.ConnectFailure);
            };

            //デビルをタッチしたときのコールバック
            view_.onDevil = (SCDevil dvl) =>
            {
                var attr = Sys.Scene.Attribute.Backable;
                attr.arg = new Scenes.Devil.Argument(dvl, true, null, true, true);

                scene_.OnNextScene("Devil", attr);
            };
        }

        public void StopControl()
        {
            btnBack_.onClick = null;

            view_.onExec = null;

            view_.onDevil = null;
        }

        public void OnEnd()
        {
        }

        private void ConnectEnd()
        {
            // Handlers are cleared before the dialog opens so nothing else can be pressed behind
            // it; closing the dialog leaves the scene instead of restarting control.
            this.StopControl();

            // Looks up the devil by id so its name can go into the success message.
            var devil = Common.Context.FindDevil(model_.Devil.id);

            new Common.UI.Dialog.Control(
                null,
                TALVORA.Text.Manager.GetText("pictures_connect_ok", devil.name),
                null,
                this.onCloseDialog,
                Size.S,
                Button.Close
            );
        }

        private void ConnectFailure()
        {
            this.StartControl();
        }

        private void onCloseDialog(int status)
        {
            this.scene_.OnNextScene();
        }
    }
}
