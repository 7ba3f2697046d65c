/*
 * Builds a common text button from a prefab chosen by size and color, then sets its label, click
 * callback and click sound. Create assembles the prefab path, instantiates it through
 * Manager.Create and runs Setup once. The Text property and Setup both write the label through
 * TALVORA.uGUI.TextManager.SetTextRaw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 共通ボタン
    /// </summary>
    public class ButtonCommon : MonoBehaviour
    {
        public Action onClick;
        
        [SerializeField]
        private Button btn;
        [SerializeField]
        private TALVORA.uGUI.TextWithRawImage txt;
        [SerializeField]
        private ButtonSE btnSe;

        public enum Size
        {
            Small,
            Medium,
            Large,
            Resource,
        }

        public enum Color
        {
            Blue,
            Red,
            Yellow,
            
            ResNormal,
            ResGold,
            ResMag,
            ResCP,
            ResFame,
            ResPvpPoint,
            ResMoney,
            ResAP,
            ResTicket,
        }
        
        public string Text 
        {
            get { return this.txt.text; }
            set { TALVORA.uGUI.TextManager.SetTextRaw(this.txt, value); }
        }

        public Button Btn
        {
            get { return btn; }
        }

        public ButtonSE BtnSe
        {
            get { return btnSe; }
        }

        public static ButtonCommon Create(Size size, Color color, string label, Action click = null, 
            Transform root = null, string group = null, SE.Cue cue = SE.Cue.DecideNormal)
        {
            // Path pieces are appended in order; for example, Medium and Red give
            // Prefabs/Common/UI/btn_m_red. Size.Resource and the Res colors match no case and add
            // nothing, so they yield a shorter path.
            var prefabPath = "Prefabs/Common/UI/btn_";

            switch (size)
            {
                case Size.Small: prefabPath += "s_"; break;
                case Size.Medium: prefabPath += "m_"; break;
                case Size.Large: prefabPath += "l_"; break;
            }

            switch (color)
            {
                case Color.Blue: prefabPath += "blue"; break;
                case Color.Red: prefabPath += "red"; break;
                case Color.Yellow: prefabPath += "yellow"; break;
            }

            var self = Manager.Create<ButtonCommon>(prefabPath, root, group);
            self.Setup(label, click, cue);
            return self;
        }
        
        private void Setup(string label, Action click, SE.Cue cue)
        {
            TALVORA.uGUI.TextManager.SetTextRaw(this.txt, label);
            this.onClick = click;

            // The listener reads onClick at click time, so the public field can be swapped later.
            this.btn.onClick.AddListener(() =>
            {
                if (this.onClick != null)
                    this.onClick();
            });
            
            // The ButtonSE component plays this cue on pointer click, separately from the onClick
            // listener.
            this.btnSe.SetCue(cue);
        }
    }
}
