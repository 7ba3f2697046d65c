/*
 * Caution view loaded from a prefab into the "caution" UI group. Its serialized button forwards
 * presses to the onClick delegate, which Control assigns and clears.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;

using TALVORA.uGUI;

namespace Peltevex.Scenes.Caution
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>ボタン押下操作</summary>
        public System.Action onClick;

        #region UI
        [SerializeField]
        private Button btn;
        #endregion

        #region Field
        #endregion

        #region Callback
        #endregion

        #region Original
        /// <summary>生成</summary>
        public static View Create()
        {/// View保持用マネージャーから当该Viewをロード.
            // Uses the same group name that the scene clears when it is destroyed.
            var view = Sys.UI.Manager.Create<View>("Prefabs/Caution/caution_ui", null, "caution", null, Layer.UI, false );

            view.Setup();

            return view;
        }
        #endregion

        #region Local
        private void Setup()
        {
            /// ボタン押下
            this.btn.onClick.AddListener(delegate ()
            {
                // A null onClick makes a press do nothing, which is how StopControl disables the
                // button.
                if (this.onClick != null) this.onClick();
            });
        }
        #endregion
    }
}
