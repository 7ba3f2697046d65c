/*
 * Notification settings tab with seven toggles, one per notification kind. Setup writes the saved
 * states to the toggles, then connects each toggle to its matching public callback. After that,
 * any change by the player reports the new value to whoever set that callback. The Is properties
 * read the toggles' current states for saving, and SetActive shows the tab with its entry
 * animation or hides it.
 */
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Setting
{
    /// <summary>
    /// 通知選択
    /// </summary>
    public class NotificationTabView : MonoBehaviour
    {
        /// <summary>
        /// AP
        /// </summary>
        public System.Action<bool> onChangeAp;

        /// <summary>
        /// PP
        /// </summary>
        public System.Action<bool> onChangePp;

        /// <summary>
        /// DP
        /// </summary>
        public System.Action<bool> onChangeDp;

        /// <summary>
        /// CPが一定値以上の状態になった時の通知
        /// </summary>
        public System.Action<bool> onChangeCpFull;

        /// <summary>
        /// 総力戦派遣完了通知
        /// </summary>
        public System.Action<bool> onChangeDispatchComplete;

        /// <summary>
        /// PvP,ライバル再戦可能時通知
        /// </summary>
        public System.Action<bool> onChangePvpRivalRematch;

        /// <summary>
        /// 秘密クエスト通知
        /// </summary>
        public System.Action<bool> onChangeSecretQuest;

        /// <summary>
        /// Window animation
        /// </summary>
        [SerializeField]
        private Animator anim;

        /// <summary>
        /// AP
        /// </summary>
        [SerializeField]
        private Toggle tglAp;

        /// <summary>
        /// PP
        /// </summary>
        [SerializeField]
        private Toggle tglPp;

        /// <summary>
        /// DP
        /// </summary>
        [SerializeField]
        private Toggle tglDp;

        /// <summary>
        /// CPが一定値以上になった時の通知
        /// </summary>
        [SerializeField]
        private Toggle tglCpFull;

        /// <summary>
        /// 総力戦派遣完了通知
        /// </summary>
        [SerializeField]
        private Toggle tglDispatchComplete;

        /// <summary>
        /// PvP,ライバル戦再戦可能時通知
        /// </summary>
        [SerializeField]
        private Toggle tglPvpRivalRematch;

        /// <summary>
        /// 秘密クエスト出現時通知
        /// </summary>
        [SerializeField]
        private Toggle tglSecretQuest;

        /// <summary>
        /// isAp
        /// </summary>
        public bool IsAp
        {
            // Reads the toggle directly, so it reflects the player's latest choice rather than the
            // value passed to Setup; the same holds for the other Is properties.
            get
            {
                return tglAp.isOn;
            }
        }

        /// <summary>
        /// IsPp
        /// </summary>
        public bool IsPp
        {
            get
            {
                return tglPp.isOn;
            }
        }

        /// <summary>
        /// IsDp
        /// </summary>
        public bool IsDp
        {
            get
            {
                return tglDp.isOn;
            }
        }

        /// <summary>
        /// CPが一定値以上になったか
        /// </summary>
        public bool IsCpFull
        {
            get
            {
                return tglCpFull.isOn;
            }
        }

        /// <summary>
        /// 総力戦派遣完了か
        /// </summary>
        public bool IsDispatchComplete
        {
            get
            {
                return tglDispatchComplete.isOn;
            }
        }
  
        /// <summary>
        /// PvP,ライバル戦再戦可能時か
        /// </summary>
        public bool IsPvpRivalRematch
        {
            get
            {
                return tglPvpRivalRematch.isOn;
            }
        }

        /// <summary>
        /// 秘密クエストか
        /// </summary>
        public bool IsSecretQuest
        {
            get
            {
                return tglSecretQuest.isOn;
            }
        }

        /// <summary>
        /// Setup this instance.
        /// </summary>
        public void Setup(bool ap, bool pp, bool dp, bool cp, bool comp, bool rival, bool secret)
        {
            // Listeners are removed before the initial states are written, so assigning isOn here
            // does not report to the callbacks. It also keeps a repeated Setup from stacking a
            // second listener on each toggle.
            tglAp.onValueChanged.RemoveAllListeners();
            tglPp.onValueChanged.RemoveAllListeners();
            tglDp.onValueChanged.RemoveAllListeners();
            tglCpFull.onValueChanged.RemoveAllListeners();
            tglDispatchComplete.onValueChanged.RemoveAllListeners();
            tglPvpRivalRematch.onValueChanged.RemoveAllListeners();
            tglSecretQuest.onValueChanged.RemoveAllListeners();

            // Parameter order follows the toggles: cp is the CP-full toggle, comp is dispatch
            // complete, rival is rematch and secret is the secret quest.
            tglAp.isOn = ap;
            tglPp.isOn = pp;
            tglDp.isOn = dp;
            tglCpFull.isOn = cp;
            tglDispatchComplete.isOn = comp;
            tglPvpRivalRematch.isOn = rival;
            tglSecretQuest.isOn = secret;

            // Each listener looks up its callback when it fires. Callbacks may therefore be
            // assigned before or after Setup, and if one is null the change is kept only on the
            // toggle.
            tglAp.onValueChanged.AddListener(delegate (bool _value)
            {
                if (onChangeAp != null)
                {
                    onChangeAp(_value);
                }
            });

            tglPp.onValueChanged.AddListener(delegate (bool _value)
            {
                if (onChangePp != null)
                {
                    onChangePp(_value);
                }
            });

            tglDp.onValueChanged.AddListener(delegate (bool _value)
            {
                if (onChangeDp != null)
                {
                    onChangeDp(_value);
                }
            });

            tglCpFull.onValueChanged.AddListener(delegate (bool _value)
            {
                if (onChangeCpFull != null)
                {
                    onChangeCpFull(_value);
                }
            });

            tglDispatchComplete.onValueChanged.AddListener(delegate (bool _value)
            {
                if (onChangeDispatchComplete != null)
                {
                    onChangeDispatchComplete(_value);
                }
            });

            tglPvpRivalRematch.onValueChanged.AddListener(delegate (bool _value)
            {
                if (onChangePvpRivalRematch != null)
                {
                    onChangePvpRivalRematch(_value);
                }
            });

            // Same forwarding as the toggles above, for the secret quest toggle.
            tglSecretQuest.onValueChanged.AddListener(delegate (bool _value)
            {
                if(onChangeSecretQuest != null)
                {
                    onChangeSecretQuest(_value);
                }
            });

        }

        /// <summary>
        /// SetActive
        /// </summary>
        /// <param name="value"></param>
        public void SetActive(bool value)
        {
            // Showing replays the entry animation each time; hiding deactivates at once with no
            // exit animation.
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
