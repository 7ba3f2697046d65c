/*
 * Other settings tab with download and cache-clear buttons and a vibration toggle, each forwarded
 * to a public callback. Setup wires the buttons and writes the saved vibration state. It shows and
 * wires the vibration row only when the device supports vibration.
 */
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Setting
{
    /// <summary>
    /// 他設定
    /// </summary>
    public class OtherTabView : MonoBehaviour
    {
        public System.Action onDownload;
        public System.Action onCacheClear;
        public System.Action<bool> onChangeVibration;

        [SerializeField]
        private Button btn_download;

        [SerializeField]
        private Button btn_cache;
		            
        [SerializeField]
        private Animator anim;

        [SerializeField]
        private GameObject go_vibration;
        [SerializeField]
        private Toggle tgl_vibration;

        /// <summary>
        /// 状態
        /// </summary>
        public bool IsVibration
        {
            get
            {
                return tgl_vibration.isOn;
            }
        }

        /// <summary>
        /// Setup this instance.
        /// </summary>
        public void Setup(bool isVibrationAvailability, bool isVibration)
        {
            // The button listeners check their callbacks when clicked, so the controller can
            // assign onDownload and onCacheClear after Setup.
            btn_download.onClick.AddListener(() =>
            {
                if (onDownload != null)
                {
                    onDownload();
                }
            });

            btn_cache.onClick.AddListener(() =>
            {
                if (onCacheClear != null)
                {
                    onCacheClear();
                }
            });
            //バイブレーションのトグル状態設定
            tgl_vibration.onValueChanged.RemoveAllListeners();
            // Written after the listeners are removed, so the initial state is not reported to
            // onChangeVibration.
            tgl_vibration.isOn = isVibration;
            //バイブ可能かどうか
            if (isVibrationAvailability) {
                go_vibration.SetActive(true);
                tgl_vibration.onValueChanged.AddListener(delegate (bool _value)
                {
                    if (onChangeVibration != null)
                    {
                        onChangeVibration(_value);
                    }
                });
            }
            else
            {
                // Without vibration support the row is hidden and no listener is attached, but
                // IsVibration still returns the toggle's state.
                go_vibration.SetActive(false);
            }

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
    }
}
