/*
 * Shows a supplementary text panel with a toggle button. Create instantiates the prefab in the
 * given group, and Setup records the title's starting position, fills the text and wires both
 * handlers. The open flag is shared by the button and the wall: the button flips it and shows or
 * hides the wall with the matching animation trigger, while a wall click always closes. UpdateText
 * can be called again later.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 補足説明表示
    /// </summary>
    public class InfoView
        : MonoBehaviour
    {
        [SerializeField]
        private TextHyphenation txt = null;

        [SerializeField]
        private Button btnOpen = null;

        [SerializeField]
        private Wall wall = null;

        [SerializeField]
        private Animator anim = null;

        [SerializeField]
        private RectTransform rtrsTitle = null;

        private bool open = false;

        /// <summary>
        /// Captured once in Setup; UpdateText offsets from this value, so repeated calls do not
        /// accumulate.
        /// </summary>
        private Vector2 orgPos;

        /// <summary>
        /// オブジェクト生成
        /// </summary>
        public static InfoView Create(string msg, string group)
        {
            InfoView infoView = Sys.UI.Manager.Create<InfoView>("Prefabs/Common/UI/info", group: group, layer: Layer.UI);
            infoView.Setup(msg);

            return infoView;
        }

        /// <summary>
        /// 文字列更新
        /// </summary>
        public void UpdateText(string msg)
        {
            txt.Text = msg;

            Vector2 pos = orgPos;
            // Raises the title by half the text's preferred height; a 60-unit-tall text puts it 30
            // units above its recorded position.
            pos.y += txt.TxtComp.preferredHeight / 2;
            rtrsTitle.anchoredPosition = pos;
        }

        private void Setup(string msg)
        {
            // Must come before UpdateText, which reads orgPos.
            orgPos = rtrsTitle.anchoredPosition;

            UpdateText(msg);
            btnOpen.onClick.AddListener(() =>
            {
                open = !open;

                if (open)
                {
                    wall.gameObject.SetActive(true);
                    anim.SetTrigger("open");
                }
                else
                {
                    wall.gameObject.SetActive(false);
                    anim.SetTrigger("close");
                }
            });

            wall.onClick = () =>
            {
                open = false;
                wall.gameObject.SetActive(false);
                anim.SetTrigger("close");
            };

            open = false;
        }
    }
}
