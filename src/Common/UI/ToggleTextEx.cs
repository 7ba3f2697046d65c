/*
 * Switches a Text's color and local position between an on look and an off look as its Toggle
 * changes. Awake records the Text's current color and position as the off look. If the toggle
 * starts on, it applies the on look at once. It then registers the listener that switches the
 * looks later.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ToggleでOn,Offさせた時のText表示用
/// </summary>
namespace Peltevex.Common.UI
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleTextEx : MonoBehaviour
    {
        [SerializeField] private Text txt;
        private Toggle tgl;

        [SerializeField]
        private Color colorTxtOn = Color.white;
        [SerializeField]
        private Vector2 posTxtOn = Vector2.zero;

        private Color   colorTxtOff = Color.white;
        private Vector2 posTxtOff = Vector2.zero;
        

        /// <summary>
        /// Each call adds one more listener, and Awake already makes one call.
        /// </summary>
        public void SetListener()
        {
            if (tgl == null) {
                tgl = GetComponent<Toggle>();
            }
            tgl.onValueChanged.AddListener((b) => {
                if (b) {
                    txt.color = colorTxtOn;
                    txt.transform.localPosition = posTxtOn;
                }
                else {
                    txt.color = colorTxtOff;
                    txt.transform.localPosition = posTxtOff;
                }
            });
        }

        void Awake()
        {
            tgl = GetComponent<Toggle>();

            // The off look is captured from the Text as authored, which is why this runs before
            // the on look can be applied.
            colorTxtOff = txt.color;
            posTxtOff   = txt.transform.localPosition;

            if (tgl.isOn) {
                txt.color = colorTxtOn;
                txt.transform.localPosition = posTxtOn;
            }

            SetListener();
        }
    }
}
