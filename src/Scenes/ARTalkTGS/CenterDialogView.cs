/*
 * A centred dialog with entry and out animations and three text fields used in two layouts: a
 * single plain line, or a title with a description. Each setter empties the other layout's fields
 * so only one layout shows. The success title gets a colour tag, while the failed title stays
 * plain.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys;
using Peltevex.Sys.UI;
using Peltevex.Game;
using Peltevex.Utility;
using Peltevex.Http.Devil;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using TALVORA.Common;
using Peltevex.Game.SortFilter;

namespace Peltevex.Scenes.ARTalkTGS {
    public class CenterDialogView: MonoBehaviour {

        [SerializeField]
        private Animator m_root_anim;

        [SerializeField]
        private UnityEngine.UI.Text m_title;

        [SerializeField]
        private UnityEngine.UI.Text m_desc;

        [SerializeField]
        private UnityEngine.UI.Text m_only;

        public static CenterDialogView Create(Transform root) {
            CenterDialogView view =
                Sys.UI.Manager.Create<CenterDialogView>("Prefabs/ARTalkTGS/ar_dialog_item", root);
            return view;
        }

        public void UIEntry() {
            this.m_root_anim.SetTrigger("dialog_entry");
        }

        public void UIOut() {
            this.m_root_anim.SetTrigger("dialog_out");
        }

        public void SetOnlyText(string text) {
            this.m_title.text = string.Empty;
            this.m_desc.text = string.Empty;
            this.m_only.text = text;
        }

        /// <summary>
        /// The colour tag only renders when rich text is enabled on the Text component.
        /// </summary>
        public void SetSuccessText(string title_text, string desc_text) {
            this.m_title.text = "<color=#FFDD22>" + title_text + "</color>";
            this.m_desc.text = desc_text;
            this.m_only.text = string.Empty;
        }

        public void SetFailedText(string title_text, string desc_text) {
            this.m_title.text = title_text;
            this.m_desc.text = desc_text;
            this.m_only.text = string.Empty;
        }
    }
}
