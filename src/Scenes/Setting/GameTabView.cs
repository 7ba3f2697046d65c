/*
 * Game settings tab holding the graphics quality, text speed, read-skip and power saving toggles.
 * Setup turns a saved quality level and text speed index into one selected toggle per group. The
 * properties read the current choices back for saving, and SetActive shows the tab with its entry
 * animation or hides it.
 */
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Setting
{
    /// <summary>
    /// ゲーム設定タブ
    /// </summary>
    public class GameTabView : MonoBehaviour
    {
        [SerializeField]
        private Toggle[] toggle_quality;

        [SerializeField]
        private Toggle[] toggle_text_speed;

        [SerializeField]
        private Toggle toggle_skip_readed;

        [SerializeField]
        private Toggle tglSaving;

        /// <summary>
        /// Window animation
        /// </summary>
        [SerializeField]
        private Animator anim;

        /// <summary>
        /// 省電力状態
        /// </summary>
        public bool IsSaving {
            get { return tglSaving.isOn; }
        }
        

        /// <summary>
        /// quality
        /// </summary>
        public ShaderSet.GraphicsQualityLevel Quality
        {
            get
            {
                // The first selected toggle wins, checked in array order. Indexes 0 to 2 give
                // Lowest, Low and Normal, and anything else, including no selection, gives High.
                if (toggle_quality[0].isOn)
                {
                    return Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Lowest;
                }
                else if (toggle_quality[1].isOn)
                {
                    return Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Low;
                }
                else if (toggle_quality[2].isOn)
                {
                    return Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Normal;
                }
                else
                {
                    return Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High;
                }
            }
        }

        /// <summary>
        /// idx_text_speed
        /// </summary>
        public int TextSpeed
        {
            get
            {
                // Returns the index of the first selected toggle, or -1 when none is on; this is
                // the same kind of index Setup accepts.
                for (int i = 0; i < toggle_text_speed.Length; i++)
                {
                    if (toggle_text_speed[i].isOn)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// 既読スキップ
        /// </summary>
        public bool IsSkipReaded
        {
            get
            {
                return toggle_skip_readed.isOn;
            }
        }  

        /// <summary>
        /// Setup this instance.
        /// </summary>
        public void Setup(int quality, int idx_text_speed, int skip_readed, int saving)
        {
            // All toggles are cleared first so only the chosen one ends up on.
            for (int i = 0; i < toggle_quality.Length; i++)
            {
                toggle_quality[i].isOn = false;
            }

            int idx_quality = 0;
            switch ((ShaderSet.GraphicsQualityLevel)quality)
            {
                case ShaderSet.GraphicsQualityLevel.Lowest:
                    idx_quality = 0;
                    break;
                case ShaderSet.GraphicsQualityLevel.Low:
                    idx_quality = 1;
                    break;
                case ShaderSet.GraphicsQualityLevel.Normal:
                    idx_quality = 2;
                    break;
                case ShaderSet.GraphicsQualityLevel.High:
                    idx_quality = 3;
                    break;
                // An unknown quality value leaves idx_quality at 0, so the Lowest toggle is
                // chosen; High, for example, maps to index 3.
                default:
                    break;
            }
            toggle_quality[idx_quality].isOn = true;


            for (int i = 0; i < toggle_text_speed.Length; i++)
            {
                toggle_text_speed[i].isOn = false;
            }
            // idx_text_speed is used directly as the array index and must lie within the toggle
            // array.
            toggle_text_speed[idx_text_speed].isOn = true;

            // Any nonzero value turns the toggle on; the same holds for saving below.
            toggle_skip_readed.isOn = !(skip_readed == 0);

            tglSaving.isOn = !(saving == 0);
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
                // Showing replays the entry animation each time; hiding deactivates at once with
                // no exit animation.
                anim.SetTrigger("entry");

            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
