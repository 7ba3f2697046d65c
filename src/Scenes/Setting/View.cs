/*
 * Builds the settings screen from an SCSetting record and reads the user's edits back out of it.
 * Create loads the prefab and runs Setup. Setup labels a four-slot tab strip, hands each stored
 * value to one of four tab views, and relays the other tab's download, cache-clear and vibration
 * events to this view's public actions. Switching tabs shows exactly one tab view and hides the
 * other three. Each read of SettingData builds a fresh SCSetting from the tab views' current state
 * and turns every boolean back into 1 or 0.
 */
using UnityEngine;
using Peltevex.Http.Setting;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Setting
{
    public class View : Utility.MVC.View
    {
        /// <summary>
        /// Member order must match the tab indices 0 to 3 labelled in Setup, because the tab
        /// callback casts its int index straight to this enum.
        /// </summary>
        public enum Tab { 
            Game,
            Sound,
            Notification,
            Other
        };

        public System.Action onDownload;
        public System.Action onCacheClear;
        public System.Action<bool> onVibration;

        [SerializeField] private Transform trs_tab;

        [SerializeField] private GameTabView game_tab_view;
        [SerializeField] private SoundTabView sound_tab_view;
        [SerializeField] private NotificationTabView notification_tab_view;
        [SerializeField] private OtherTabView other_tab_view;

        [SerializeField] private Animator anim;

        /// <summary>
        /// Holds the last tab selected through the tab strip; ChangeTab switches on this field, so
        /// it must be assigned before ChangeTab is called.
        /// </summary>
        Tab currentTab;

        public SCSetting SettingData
        {
            get 
            {
                return new SCSetting() {
                    quality = (int)game_tab_view.Quality,
                    text_speed = game_tab_view.TextSpeed,
                    skip_readed = game_tab_view.IsSkipReaded ? 1 : 0,
                    power_saving = game_tab_view.IsSaving ? 1 : 0,
                    volume_bgm = sound_tab_view.ValueBGM,
                    volume_se = sound_tab_view.ValueSE,
                    volume_voice = sound_tab_view.ValueVoice,
                    delete_voice_auto = sound_tab_view.IsDeleteVoice ? 1 : 0,
                    vibration = other_tab_view.IsVibration ? 1 : 0,
                    push_ap = notification_tab_view.IsAp ? 1 : 0,
                    push_pp = notification_tab_view.IsPp ? 1 : 0,
                    push_dp = notification_tab_view.IsDp ? 1 : 0,
                    push_cp_full = notification_tab_view.IsCpFull ? 1 : 0,
                    push_dsp_comp = notification_tab_view.IsDispatchComplete ? 1 : 0,
                    push_rival = notification_tab_view.IsPvpRivalRematch ? 1 : 0,
                    push_secret = notification_tab_view.IsSecretQuest ? 1 : 0,
                   
                };
            }
        }

        Common.UI.Tab tab;

        public static View Create(SCSetting setting_data, bool isVibrationAvailability)
        {
            View v = Manager.Create<View>("Prefabs/Setting/setting_ui", null, "setting");
            v.Setup(setting_data, isVibrationAvailability);
            return v;
        }

        void Setup(SCSetting sd, bool isVibrationAvailability)
        {
            tab = Common.UI.Tab.Create(Common.UI.Tab.Num.Four, trs_tab);
            tab.SetText(0, TALVORA.Text.Manager.GetText("setting_game"));
            tab.SetText(1, TALVORA.Text.Manager.GetText("setting_sound"));
            tab.SetText(2, TALVORA.Text.Manager.GetText("setting_push"));
            tab.SetText(3, TALVORA.Text.Manager.GetText("setting_other"));

            // Index 2, for example, becomes Tab.Notification, so the notification view is shown
            // and the others are hidden.
            tab.onChangeTab = (int _tab) => {
                currentTab = (Tab)_tab;
                ChangeTab(currentTab);
            };
            tab.SetOn(0);

            game_tab_view.Setup(sd.quality, sd.text_speed, sd.skip_readed, sd.power_saving);
            sound_tab_view.Setup(sd.volume_bgm, sd.volume_se, sd.volume_voice, sd.delete_voice_auto);
            // The game and sound views receive the raw int flags, while the notification and other
            // views get booleans where any nonzero value counts as on; SettingData writes those
            // back as 1, so a stored 2 comes back as 1.
            notification_tab_view.Setup(sd.push_ap != 0, sd.push_pp != 0, sd.push_dp != 0, sd.push_cp_full != 0, sd.push_dsp_comp != 0, sd.push_rival != 0, sd.push_secret != 0);
            other_tab_view.Setup(isVibrationAvailability, sd.vibration != 0);

            // Each relay checks the public action when it fires, so a controller can assign or
            // clear onDownload, onCacheClear or onVibration after Setup, and an unassigned one is
            // skipped.
            other_tab_view.onDownload = () =>
            {
                if (onDownload != null) onDownload();
            };

            other_tab_view.onCacheClear = () =>
            {
                if (onCacheClear != null) onCacheClear();
            };

            other_tab_view.onChangeVibration = (bool value) =>
            {
                if (onVibration != null) onVibration(value);
            };

            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Each case turns the other three views off before turning the chosen one on; a value
        /// outside the four enum members matches no case and leaves visibility unchanged.
        /// </summary>
        void ChangeTab(Tab tab)
        {
            switch(currentTab)
            {
                case Tab.Game:
                    sound_tab_view.SetActive(false);
                    notification_tab_view.SetActive(false);
                    other_tab_view.SetActive(false);
                    game_tab_view.SetActive(true);
                    break;
                case Tab.Sound:
                    game_tab_view.SetActive(false);
                    notification_tab_view.SetActive(false);
                    other_tab_view.SetActive(false);
                    sound_tab_view.SetActive(true);
                    break;
                case Tab.Notification:
                    game_tab_view.SetActive(false);
                    sound_tab_view.SetActive(false);
                    other_tab_view.SetActive(false);
                    notification_tab_view.SetActive(true);
                    break;
                case Tab.Other:
                    game_tab_view.SetActive(false);
                    sound_tab_view.SetActive(false);
                    notification_tab_view.SetActive(false);
                    other_tab_view.SetActive(true);
                    break;
            }
        }
    }
}
