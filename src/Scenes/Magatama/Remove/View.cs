/*
 * Builds and runs the remove confirmation screen from a prefab, showing the equipped magatama, the
 * cost text, a guide character, an info button and an event discount badge. The Yes button is
 * wired once in Setup: to onOk when the currency covers the cost, or to a warning otherwise.
 * Control assigns the public callbacks. Tutorial methods move a fixed tag onto the Yes button so a
 * drama can point at it and tap it.
 */
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.EventBonusBalloon;
using Peltevex.Game.Facility;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Scenes.Magatama.UI;
using uGUI = TALVORA.uGUI;

namespace Peltevex.Scenes.Magatama.Remove
{
    //! ビュー
    public class View : Utility.MVC.View
    {
        /// <summary>
        /// Public hooks assigned by Control; onClosed and onLongPressMaga are called without null
        /// checks, so they must be set before the user can press.
        /// </summary>
        public System.Action onClosed;
        public System.Action onOk;
        public System.Action<SCMagatama> onLongPressMaga;

        [SerializeField] private Animator anim;
        [SerializeField] private UnityEngine.UI.Button btnYes;
        [SerializeField] private uGUI.TextWithRawImage txtDec;
        [SerializeField] private Transform icon_root;
        [SerializeField] private Material greyMat;
        [SerializeField] private Transform charaRoot;
        [SerializeField] private UnityEngine.UI.Text charaTxt;
        [SerializeField] private Canvas canvas;

        [SerializeField] private Transform eventRoot;

        /// <summary>
        /// Parent for the resource dialog that Control creates right after Create returns.
        /// </summary>
        public Transform trs_res;

        // --------------------------------
        private CharaView charaView;
        // --------------------------------

        public static View Create(SCDevil base_devil, int part, Http.Item.SCItem money, int cost, int eventDiscount, SCDevil result_devil)
        {
            // Registering under "magatama_remove" lets Scene clear this view by group name when it
            // is destroyed.
            var view = Sys.UI.Manager.Create<View>("Prefabs/Magatama/Remove/magatama_remove", null, "magatama_remove");
            view.Setup(base_devil, part, money, cost, eventDiscount, result_devil);
            return view;
        }

        /// <summary>
        /// Hiding disables the canvas instead of deactivating the object, so callbacks and state
        /// survive a later Show.
        /// </summary>
        public override void Hide()
        {
            if (charaView != null)
                charaView.Hide();

            canvas.enabled = false;
        }   //!< 非表示

        public override void Show()
        {
            if (charaView != null)
                charaView.Show();

            canvas.enabled = true;
        }   //!< 表示
        
        //! 終了アニメ
        public void End()
        {
            Hide();
        }

        //! 開始アニメ
        public void Restart()
        {
            Show();
        }

        //! チュートリアルドラマ開始
        public void OnTutorialDramaStart(string idx)
        {
            // タグをクリアする
            var obj_arr = GameObject.FindGameObjectsWithTag("tutorial_tgt_node_0");
            // Any object still carrying the target tag, from this screen or another, is untagged
            // so only the one chosen below is targeted.
            foreach (var obj in obj_arr)
                obj.tag = "Untagged";

            // Only drama "014" marks a target; other names leave nothing tagged.
            switch (idx)
            {
                case "014":
                    btnYes.tag = "tutorial_tgt_node_0";
                    break;
            }
        }

        // ドラマータップイベントを発生させる
        public void InvokeDramaTap(int idx, string tag)
        {
            // Finds the first object with the tag and clicks its Button; with no object or no
            // Button nothing happens.
            var obj = GameObject.FindGameObjectWithTag(tag);
            if (obj != null)
            {
                var btn = obj.GetComponent<UnityEngine.UI.Button>();
                if (btn != null)
                {
                    btn.onClick.Invoke();
                }
            }
        }

        //! チュートリアルドラマ終了
        public void OnTutorialDramaEnd(int idx)
        {
            // タグをクリアする
            btnYes.tag = "Untagged";
        }

        /// <summary>
        /// The event badge shows the absolute discount, e.g. -20 displays as 20, and is skipped
        /// when the value is 0.
        /// </summary>
        private void Setup(SCDevil base_devil, int part, Http.Item.SCItem money, int cost, int eventDiscount, SCDevil result_devil)
        {
            // チュートリアル時はイベント割引がないので生成しない
            if (eventDiscount != 0)
                DiscountView.Create(Mathf.Abs(eventDiscount), eventRoot);

            // With money.num 500 and cost 800 the Yes button greys out and only shows a warning;
            // equal amounts, e.g. 800 and 800, allow the remove.
            if (money.num < cost)
            {
                btnYes.onClick.AddListener(OnNotEnough);
                btnYes.image.material = greyMat;
            }
            else
            {
                btnYes.onClick.AddListener(OnClick);
            }

            // The magatama in the given part is looked up on the base devil, not taken from the
            // Argument.
            var maga = base_devil.equippedMaga(part);

            var item = MagaItemView.Create(maga, icon_root);
            // The lambda reads onLongPressMaga at press time, so Control may assign it after
            // Setup.
            item.onLongPress = (mg) => onLongPressMaga(mg);

            // 文言の差し替え
            string text;
            Common.Context.ItemToLocalizeIconTag(money.id, out text);
            // The currency icon tag for money.id comes first and the cost follows, e.g. the icon
            // tag followed by "800".
            text += cost.ToString();
            uGUI.TextManager.SetTextRaw(txtDec, text);

            anim.SetTrigger("entry");

            // 戻るボタン生成
            ButtonBack.Create(transform).onClick = ()=>
            {
                // onClosed is read when the button is pressed, so it must be non-null then;
                // Control sets it in StartControl.
                onClosed();
            };

            // インフォボタン生成
            InfoView.Create(TALVORA.Text.Manager.GetText("magatama_remove_msg"), "magatama_remove");
            

            // キャラクター生成
            var remove = Serif.GetBuildupConfirm(Serif.BuildupConfirm.MagatamaDetach);
            // The same line shown in the text field is also given to the character view along with
            // its voice.
            charaTxt.text = remove.text;

            // The character is created only when the prefab provides a root, so Show and Hide
            // check charaView for null.
            if (charaRoot != null)
            {
                charaView = CharaView.Create(charaRoot, TALVORA.Text.Manager.GetText("buildup_chara_name"), Scenes.Buildup.Model.CharacterName
                    , "idle", remove.voice, remove.text, CharaView.Type.Left, false, "drama");
            }
        }

        /// <summary>
        /// onOk is null while control is stopped, so taps during a remove do nothing.
        /// </summary>
        private void OnClick()
        {
            if (onOk != null)
                onOk();
        }

        /// <summary>
        /// Shows a floating message only; no callback reaches Control.
        /// </summary>
        private void OnNotEnough()
        {
            Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("magatama_remove_money_not_enough"));
        }
    }
}
