/*
 * Confirmation dialog for the chosen name and gender. Create instantiates it in the "Naming"
 * group. Setup fills in the name and gender label, hides the skip button, and builds Cancel and OK
 * buttons in the trs_back and trs_agree slots. Cancel destroys the dialog itself. OK passes the
 * name and gender given at creation to onAgree, which the owner assigns after Create returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using SUI = Peltevex.Sys.UI;
using SE = Peltevex.Common.SE;
using Common = TALVORA.Common;
using Text = TALVORA.Text.Manager;
using UIImage = Peltevex.Common.UI.ImageLoader;
using Button = Peltevex.Common.UI.ButtonCommon;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// 確認ダイアログビュー
    /// </summary>
    public class CheckDialogView : MonoBehaviour
    {
        /// <summary>
        /// アニメーション
        /// </summary>
        [SerializeField]
        private Animator anim = null;

        /// <summary>
        /// スキップボタン
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Button btnSkip = null;

        /// <summary>
        /// 性別テキスト
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text txt_gender = null;

        /// <summary>
        /// 名前テキスト
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text txt_name = null;

        /// <summary>
        /// 承認ボタントランスフォーム
        /// </summary>
        [SerializeField]
        private Transform trs_agree = null;

        /// <summary>
        /// バックボタントランスフォーム
        /// </summary>
        [SerializeField]
        private Transform trs_back = null;


        /// <summary>
        /// 承認時アクション
        /// </summary>
        public Action<string,bool> onAgree;

        /// <summary>
        /// スキップ時アクション
        /// </summary>
        public Action<string,bool> onSkip;
        

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="is_male">男性か</param>
        public static CheckDialogView Create(string name,bool is_male)
        {
            CheckDialogView view = SUI.Manager.Create<CheckDialogView>("Prefabs/Naming/naming_last_check_dialog", null, group: "Naming");
            view.Setup(name,is_male);
            return view;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="is_male">男性か</param>
        private void Setup(string name,bool is_male)
        {
            // The name is shown exactly as it was passed in.
            txt_name.text = name;
            if(is_male)
            {
                // The gender label comes from the text keys "naming_male" or "naming_female".
                txt_gender.text = Text.GetText("naming_male");
            }
            else
            {
                txt_gender.text = Text.GetText("naming_female");
            }

            // The skip button stays hidden, so only Cancel and OK are offered.
            btnSkip.gameObject.SetActive(false);
            Button.Create(Button.Size.Medium, Button.Color.Blue, Text.GetText("common_cancel"),
                () =>
                {
                    // Once the dialog is destroyed, Control's dialog_ compares equal to null under
                    // Unity's equality, so the next back press goes to the view.
                    Destroy(this.gameObject);
                }, trs_back,cue:SE.Cue.DecideNormal);
            Button.Create(Button.Size.Medium, Button.Color.Yellow, Text.GetText("common_ok"),
                () =>
                {
                    // onAgree is read at click time, so a handler set after Create is still used;
                    // with no handler set, the click does nothing.
                    onAgree?.Invoke(name,is_male);
                }, trs_agree,cue:SE.Cue.DecideNormal);

            // The entry animation starts after both buttons exist.
            anim.SetTrigger("entry");
        }
    }
}
