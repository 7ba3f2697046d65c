/*
 * Sound settings tab with BGM, SE and voice volume sliders and an automatic voice deletion toggle.
 * Setup writes the saved volumes, applies each to its player at once, then attaches change
 * handlers. From then on each slider move rounds the value, writes it back and sets the player's
 * volume to a tenth of it. SE and voice moves also play a sample sound.
 */
using Peltevex.Sound;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;
using BGMPlayer = Peltevex.Sys.Sound.BGM.Player;
using SEPlayer = Peltevex.Sys.Sound.SE.Player;
using VoicePlayer = Peltevex.Sys.Sound.Voice.Player;

namespace Peltevex.Scenes.Setting
{
    /// <summary>
    /// サウンド設定状態
    /// </summary>
    public class SoundTabView : MonoBehaviour
    {
        [SerializeField]
        private Slider slider_bgm_sound;

        [SerializeField]
        private Slider slider_se_sound;

        [SerializeField]
        private Slider slider_voice_sound;

        [SerializeField]
        private Toggle toggle_delete_voice_auto;

        /// <summary>
        /// Window animation
        /// </summary>
        [SerializeField]
        private Animator anim;

        /// <summary>
        /// Serializable pairing of a slider with its label text.
        /// </summary>
        [System.Serializable]
        public class SoundSlider
        {
            /// <summary>
            /// Slider
            /// </summary>
            public Slider slider;

            /// <summary>
            /// Text
            /// </summary>
            public Text slider_txt;
        }

        /// <summary>
        /// Bgmボリュームを取得する
        /// </summary>
        public float ValueBGM
        {
            get { return slider_bgm_sound.value; }
        }

        /// <summary>
        /// Seボリュームを取得する
        /// </summary>
        public float ValueSE
        {
            get { return slider_se_sound.value; }
        }

        /// <summary>
        /// Voiceボリュームを取得する
        /// </summary>
        public float ValueVoice
        {
            get { return slider_voice_sound.value; }
        }

        /// <summary>
        /// ボイスを自動的に削除
        /// </summary>
        public bool IsDeleteVoice
        {
            get { return toggle_delete_voice_auto.isOn; }
        }

        /// <summary>
        /// Setup this instance.
        /// </summary>
        public void Setup(float value_bgm, float value_se, float value_voice, int idx_delete_voice_auto)
        {
            slider_bgm_sound.value = value_bgm;
            // The initial values are applied before the listeners are attached, and SE and voice
            // use the silent setters, so setup plays no sample sound.
            ChangeSoundSliderBGM(value_bgm);

            slider_bgm_sound.onValueChanged.AddListener(ChangeSoundSliderBGM);

            slider_se_sound.value = value_se;
            SetSoundSliderSE(value_se);

            slider_se_sound.onValueChanged.AddListener(ChangeSoundSliderSE);

            slider_voice_sound.value = value_voice;
            SetSoundSliderVoice(value_voice);

            slider_voice_sound.onValueChanged.AddListener(ChangeSoundSliderVoice);

            // Any nonzero value turns automatic voice deletion on.
            toggle_delete_voice_auto.isOn = !(idx_delete_voice_auto == 0);
        }

        /// <summary>
        /// SetActive
        /// </summary>
        /// <param name="value"></param>
        public void SetActive(bool value)
        {
            if (value)
            {
                gameObject.SetActive(true);
                anim.SetTrigger("entry");

            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void ChangeSoundSliderBGM(float value)
        {
            // The slider snaps to whole numbers and the volume is a tenth of that; a value of 7.4
            // becomes 7 and sets volume 0.7.
            float count = Mathf.Round(value);
            slider_bgm_sound.value = count;
            BGMPlayer.SetVolume(count / 10);
        }

        private void SetSoundSliderSE(float value)
        {
            float count = Mathf.Round(value);
            slider_se_sound.value = count;
            SEPlayer.SetVolume(count / 10);
        }

        private void ChangeSoundSliderSE(float value)
        {
            SetSoundSliderSE(value);
            // Played after the new volume is set, so the player hears the chosen SE level.
            SEPlayer.Play(SE_SYS_CMN.SYS_DEC_NRM);

        }

        private void SetSoundSliderVoice(float value)
        {
            float count = Mathf.Round(value);
            slider_voice_sound.value = count;
            VoicePlayer.SetVolume(count / 10);
        }

        private void ChangeSoundSliderVoice(float value)
        {
            SetSoundSliderVoice(value);
            // Plays a voice sample after the volume is set, as a preview of the new level.
            Game.Summoner.Voice.PlayStart();
        }
    }
}
