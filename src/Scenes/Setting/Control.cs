/*
 * Drives the settings screen. OnStart builds the background, the settings View from the model's
 * data and a back button. StartControl wires the view's actions to scene changes, cache clearing
 * and vibration. Leaving goes through ConnectSave, which disables input and sends the edited
 * settings to the server. On success it saves them locally and goes back; on failure it offers to
 * go back unsaved or retry.
 */
using Peltevex.Common.UI;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Menu;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Sys.Vibrator;
using TALVORA.Ab;
using TALVORA.Text;
using UnityEngine;
using Peltevex.Http.Setting;
using Manager = TALVORA.Ab.Manager;
using Text = TALVORA.Text.Manager;
using BGMPlayer = Peltevex.Sys.Sound.BGM.Player;
using SEPlayer = Peltevex.Sys.Sound.SE.Player;
using VoicePlayer = Peltevex.Sys.Sound.Voice.Player;
using VibratorPlayer = Peltevex.Sys.Vibrator.Player;

namespace Peltevex.Scenes.Setting
{
    using Dialog = Peltevex.Common.UI.Dialog;
    public class Control : MonoBehaviour
    {
        private Scene scene_;

        private Model model_;
        private View view_;

        private ButtonBack btnBack_;
        private readonly float VibrationOnTime = 0.5f;

        public void OnInit()
        {
            
        }

        public void OnStart()
        {
            
            // The main menu is removed each time the scene starts, while the view is built only
            // once.
            Game.MainMenu.Control.Remove();
            if (view_ == null)
            {
                
                BG.Create();
                // model_ must already be initialized by the scene's settings request, since its
                // data seeds the view.
                view_ = View.Create(model_.Setting_data, VibratorPlayer.IsAvailable);
                btnBack_ = ButtonBack.Create(view_.transform, null);
            }
        }

        public void StartControl()
        {
            btnBack_.onClick = () =>
            {
                ConnectSave();
				
            };
			
            view_.onDownload = () =>
            {
                // Backable lets the download scene return here.
                Attribute attr = Attribute.Backable;
                
                scene_.OnNextScene("Download", attr);
            };
			
            view_.onCacheClear = () =>
            {
                new Common.UI.Dialog.Control(null, Text.GetText("cache_clear_confirm_msg"), null, (int _value) =>
                {
                    // The confirmation returns 1 for OK. On OK every sound player and asset bundle
                    // is dropped, and the game restarts at Logo with the scene stack cleared and
                    // unload set.
                    if (_value == 1)
                    {
                        BGMPlayer.Clear();
                        SEPlayer.Clear();
                        VoicePlayer.Clear();
                        Manager.UnloadAll(false);
                        Manager.RemoveCaches();
                        Manager.Clear();
                        Attribute attr = Attribute.NoReturn;
                        attr.clearStack = true;
                        attr.unload = true;
                        scene_.OnNextScene("Logo", attr);
                    }
                }, Dialog.Size.Auto, Dialog.Button.OkCancel);
            };

            view_.onVibration = (bool value) =>
            {
                if (value)
                {
                    // Turning vibration on also plays a short test pulse so the player feels the
                    // change.
                    VibratorPlayer.Enable = true;
                    VibratorPlayer.Play(VibrationOnTime, 0.09f);  // ぷるぷる
                }
                else
                {
                    VibratorPlayer.Enable = false;
                }
            };
        }

        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onDownload = null;
            view_.onCacheClear = null;
        }

        public void OnEnd()
        {
            
        }

		public void ConnectSave()
        {
            // Detaching the handlers first keeps the back, download and cache buttons from firing
            // again while the save request is in flight. They are not reattached here, so those
            // buttons stay inert until the screen leaves.
            StopControl();

            //ローカルに保存
            scene_.ConnectSave(view_.SettingData, delegate (bool success) {
                if (success)
                {
                    // Local storage is written only after the server save reports success.
                    Common.Static.SaveSetting(view_.SettingData);
                    scene_.BackScene();
                }
                else
                {
                    ConnectFailure();
                }
            });
		}

		public void ConnectFailure()
        {
            // Index 0 is the close button, relabelled to go back without saving; index 1 is a
            // yellow medium button that retries.
            Dialog.Button[] btns = new Dialog.Button[2];
            btns[0] = Dialog.Button.Close;
            btns[0].text = Text.GetText("setting_connect_failure_end");
            
            btns[1] = new Dialog.Button();
            btns[1].size = ButtonCommon.Size.Medium;
            btns[1].color = ButtonCommon.Color.Yellow;
            btns[1].text = Text.GetText("setting_connect_failure_connect");

            new Common.UI.Dialog.Control(string.Empty, Text.GetText("setting_connect_failure_txt"), null, (int _idx) => {
                // A retry calls ConnectSave again, which repeats the request and, on another
                // failure, shows this dialog again.
                if(_idx == 0)
                {
                    scene_.BackScene();
                }
                else
                {
                    ConnectSave();
                }
            }, Dialog.Size.S, btns);
		}
    }
}
