/*
 * Creates a skip button from a prefab and forwards its clicks to the public onClick action;
 * FaqView creates one and toggles it through Btn.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Common;

namespace Peltevex.Game.Faq
{
    /// <summary>
    /// スキップボタン用のビュー
    /// </summary>
    public class BtnSkipView : MonoBehaviour
    {
        //-------------------------------------------------------
        // 宣言
        //-------------------------------------------------------

        //-----------------
        // その他

        public System.Action onClick;               // クリック時のコールバック関数

        //-----------------
        // インスペクタ

        [SerializeField]
        Button btn;                                // クリックボタン

        //-------------------------------------------------------
        // プロパティ
        //-------------------------------------------------------

        /// <summary>
        /// クリックボタン
        /// </summary>
        /// <value></value>
        public Button Btn
        {
            get { return btn; }
        }

        //-------------------------------------------------------
        // メソッド
        //-------------------------------------------------------

        /// <summary>
        /// ビューを作成する
        /// </summary>
        /// <param name="root">親とする Transform</param>
        /// <returns>ビュー</returns>
        public static BtnSkipView Create(System.Action click = null, Transform root=null, string group=null)
        {
            // The prefab is placed under root in the given scene group on the UI layer, and Setup
            // wires the click before the view is returned.
            BtnSkipView v = Manager.Create<BtnSkipView>("Prefabs/Faq/btn_skip", root, group, null, TALVORA.uGUI.Layer.UI);
            v.Setup(click);
            return v;
        }

        /// <summary>
        /// ビューのセットアップ
        /// </summary>
        /// <param name="click">押下時のアクション</param>
        void Setup(System.Action click)
        {
            onClick = click;

            // The listener reads onClick at click time, so assigning onClick later changes what a
            // press does, and a null action makes a press do nothing. Listeners are added without
            // removal, which is why Setup runs only once, from Create.
            btn.onClick.AddListener(() => {
                if (onClick != null)
                {
                    onClick();
                }
            });
        }
    }
}
