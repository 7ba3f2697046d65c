/*
 * In Awake, creates a blocking button under its object: the block prefab when graphics quality is
 * zero or below, and the wall prefab otherwise. It tints the button with color and forwards its
 * clicks to onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    /// <summary>ゲーム画面のインタラクト（操作）をブロック（無効にする）するコンポーネント。</summary>
    public class Wall : MonoBehaviour
    {
        public System.Action onClick;
        /// <summary>
        /// Read only in Awake, so a new value must be set before the component wakes to take
        /// effect.
        /// </summary>
        public Color color = new Color(0.0f, 0.0f, 0.0f, 0.58f);

        void Awake()
        {
            var path = "Prefabs/Common/UI/";
            if ((int)TALVORA.Common.Singleton<Context>.Instance.GraphicsQuality <= 0) {
                path += "block";
            }
            else {
                path += "wall";
            }

            var obj = Manager.Create<Button>(path, transform, null, null, TALVORA.uGUI.Layer.UI, false) as Button;
            // The click goes through a lambda, so onClick can be assigned or replaced after Awake.
            obj.onClick.AddListener(()=> { if (onClick != null) { onClick(); } });

            var img = obj.GetComponent<Graphic>();
            img.color = color;
        }
    }
}
