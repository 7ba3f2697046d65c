/*
 * Runs the setting scene. On init it registers two progress entries, requests the settings from
 * the server and downloads the voice data for the player's gender, and it marks each entry done
 * when its callback returns. After loading, the start and control steps hand over to Control, but
 * they are skipped if the settings request failed. A back action is routed to Control.ConnectSave
 * so the edited settings are saved first. BackScene performs the actual return once the save
 * succeeds or the player gives up.
 */
using System;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Menu;
using Peltevex.Game.Setting;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Sys.Vibrator;
using TALVORA.Ab;
using TALVORA.Text;
using UnityEngine;
using Peltevex.Http.Setting;
using Peltevex.Game.Summoner;
using Attribute = Peltevex.Sys.Scene.Attribute;
using Manager = Peltevex.Sys.Scene.Manager;
using BGMPlayer = Peltevex.Sys.Sound.BGM.Player;

namespace Peltevex.Scenes.Setting
{
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// Hashed names used as keys for the loading progress entries added and completed in this
        /// scene.
        /// </summary>
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
        private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");

        private Control control_;

        private Model model_;

        private Result result_;
        private Setting.Connect connect_ = new Setting.Connect();
        private string gnd = string.Empty;

        public override void OnInitScene()
        {
            addProgress(ProgressID_Connect);
            // 0 selects the male voice cue sheet and any other value the female one. The same name
            // is used to download, add and remove the sheet.
            gnd = Game.PlayerInfo.Model.User.gnd == 0 ? "male" : "female";
            control_.OnInit();
            Connect();
            LoadAB();
        }

        public override void OnStartScene ()
        {
            // After a failed settings request the view is never built, so this step and the
            // control and end steps below do nothing.
            if (connect_.error)
            {
                return;
            }
            BGMPlayer.DownloadAndPlay("bgm_home", false);
            Voice.AddCueSheet(gnd);
            control_.OnStart();
        }

		public override void OnStartControl()
        {
            if (connect_.error)
            {
                return;
            }
            enableBack = true;
            control_.StartControl();
		}

        public override void OnStopControl()
        {
            if (connect_.error)
            {
                return;
            }
            enableBack = false;
            control_.StopControl();
		}

        public override void OnEndScene ()
        {
            if (connect_.error)
            {
                return;
            }
            control_.OnEnd();
		}

        protected override void OnOverrideDestroyScene()
        {
            BG.Remove();
            // Removes the cue sheet added in OnStartScene, using the gender name chosen at init.
            Voice.RemoveCueSheet(gnd);
            TALVORA.uGUI.Manager.ClearGroup("setting");
        }

		/// <summary>
		/// Device back does not leave directly; it starts the save, and Control calls BackScene
		/// afterwards.
		/// </summary>
		public override void OnBackScene()
        {
            if (control_ != null)
            {
                control_.ConnectSave();
            }
        }

		public void BackScene()
        {
            // 前の画面に戻る
            // 前の画面では okされたことになる
            base.OnBackScene();
		}

		public void OnNextScene(string sceneId = null, Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Manager.Back(this.result_);
            }
            else
            {
                Manager.Change(sceneId, attr);
            }
        }

        public void ConnectSave(SCSetting setting_data, Action<bool> success)
        {
            Game.Setting.Connect.RequestSettingSave(setting_data, delegate (SettingSaveResponse _res)
            {
                // The locally stored graphics and power saving results are dropped whenever the
                // save request calls back, whatever its outcome. Success means only that a
                // response object came back.
                if (Static.hasPrefKey(Static.PrefKey.GraphicSettingResult))
                {
                    Static.removePref(Static.PrefKey.GraphicSettingResult);
                }
                if (Static.hasPrefKey(Static.PrefKey.PowerSavingResult))
                {
                    Static.removePref(Static.PrefKey.PowerSavingResult);
                }
                if (success != null)
                {
                    success(_res != null);
                }
            });
        }

        #region private methods

        /// <summary>
        /// API通信
        /// </summary>
        private void Connect()
        {
            connect_.RequestSetting(delegate (SettingResponse _res)
            {
                if (_res != null)
                {
                    // Locally stored graphics and power saving results take priority over the
                    // server values; a stored true power saving result, for example, becomes 1 in
                    // the data.
                    if (Static.hasPrefKey(Static.PrefKey.GraphicSettingResult))
                    {
                        _res.setting_data.quality = Static.GraphicSettingResult;
                    }
                    if (Static.hasPrefKey(Static.PrefKey.PowerSavingResult))
                    {
                        _res.setting_data.power_saving = ((Static.PowerSavingResult) ? 1 : 0);
                    }
                    model_.Initialize(_res.setting_data);
                }
                else
                {
                    // Without a response the game returns to the title, and the progress entry is
                    // still completed below.
                    Static.ReturnTitle();
                }

                setDoneProgress(ProgressID_Connect, true);
            });
        }

        private void LoadAB()
        {
            addProgress(ProgressID_Ab);
            TALVORA.Ab.Manager.Download(Voice.GetData(gnd));
            // The progress entry is completed whether or not the loader reports success.
            AbInitLoader.Setup(delegate (bool _success) {
                setDoneProgress(ProgressID_Ab, true);
            });
        }


        #endregion

    }
}
