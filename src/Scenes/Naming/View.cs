/*
 * Two-step naming screen: the player first picks a gender card, then types or draws a random name
 * and confirms. Setup loads the background, builds both character cards, loads their models one
 * after the other, and wires the buttons and input field. Picking a gender moves the mode to
 * Focus, hides the other card and opens the name input. Back, allowed only in Focus, undoes this
 * and rearms the gender buttons. Next hands the name and gender to onNext, and Update ticks the
 * mode every frame.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using SUI = Peltevex.Sys.UI;
using SE = Peltevex.Common.SE;
using Common = TALVORA.Common;
using Text = TALVORA.Text.Manager;
using UIImage = Peltevex.Common.UI.ImageLoader;

using Input = UnityEngine.UI.InputField;

using CanvasGroup = UnityEngine.CanvasGroup;
using Peltevex.Sound;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// 命名ビュー
    /// </summary>
    public class View : Utility.MVC.View {
        /// <summary>
        /// 名前の文字上限値
        /// </summary>
        public const int NAME_LIMIT = 8;

        /// <summary>
        /// 次へ押下時アクション
        /// </summary>
        public Action<string,bool> onNext;



        #region Serialize

        /// <summary>
        /// バックトランスフォーム
        /// </summary>
        public Transform trs_back;

        /// <summary>
        /// アニメーション
        /// </summary>
        [SerializeField]
        private Animator anim = null;

        /// <summary>
        /// 画像
        /// </summary>
        [SerializeField]
        private RawImage img = null;

        /// <summary>
        /// 男性ボタン
        /// </summary>
        [SerializeField]
        private Button btn_male = null;

        /// <summary>
        /// 女性ボタン
        /// </summary>
        [SerializeField]
        private Button btn_female = null;

        /// <summary>
        /// ランダムボタン
        /// </summary>
        [SerializeField]
        private Button btn_random = null;

        /// <summary>
        /// 次へボタン
        /// </summary>
        [SerializeField]
        private Button btn_next = null;

        /// <summary>
        /// タイテル
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text title = null;

        /// <summary>
        /// 説明
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text desc = null;

        /// <summary>
        /// ネーム
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text nameTxt = null;

        /// <summary>
        /// デフォ名
        /// </summary>
        [SerializeField]
        private Input defName = null;

        /// <summary>
        /// (Male)アイテムトランスフォーム
        /// </summary>
        [SerializeField]
        private Transform trs_male_item = null;

        /// <summary>
        /// (Female)アイテムトランスフォーム
        /// </summary>
        [SerializeField]
        private Transform trs_female_item = null;

        #endregion

        /// <summary>
        /// ランダム名
        /// </summary>
        private string[] rand_names = null;

        /// <summary>
        /// 男性か
        /// </summary>
        private bool is_male = false;

        /// <summary>
        /// アイテムView_男
        /// </summary>
        private ItemView item_male = null;

        /// <summary>
        /// アイテムView_女
        /// </summary>
        private ItemView item_female = null;

        /// <summary>
        /// テキスト設定
        /// </summary>
        private bool is_text_setting = false;

        /// <summary>
        /// モードクラス
        /// </summary>
        private TALVORA.Common.Mode mode_ = null;

        /// <summary>
        /// フォーカスしているか
        /// </summary>
        private bool is_focus = false;

        /// <summary>
        /// None is the gender-selection step; Focus is the name-entry step reached through a gender
        /// button.
        /// </summary>
        private enum State {None,Focus}


        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="rand_names">ランダム名</param>
        public static View Create(string[] rand_names)
        {
            View view = SUI.Manager.Create<View>("Prefabs/Naming/naming_ui",null,group:"Naming");
            view.Setup(rand_names);

            return view;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void Back()
        {
            // Outside Focus there is nothing to undo, so back presses during gender selection are
            // ignored.
            if (!mode_.isState(State.Focus))
            {
                return;
            }

            // The chosen card plays its back animation, while the other card's character, hidden
            // on selection, is shown again.
            if(item_male != null)
            {
                if(is_male)
                {
                    item_male.Back();
                }
                else
                {
                    item_male.ActiveChara(true);
                }
            }
            if(item_female != null)
            {
                if(is_male)
                {
                    item_female.ActiveChara(true);
                }
                else
                {
                    item_female.Back();
                }
            }

            // Restores the gender-selection title and description that Setup first set.
            title.text = Text.GetText("naming_gender_select");
            desc.text = Text.GetText("naming_gender_select_desc");

            anim.SetTrigger("back");
            // Clears the input and the displayed name, and is_text_setting goes false, so Next
            // refuses until a new name is set.
            defName.text = string.Empty;
            nameTxt.text = string.Empty;

            // Stops the name area from taking clicks while a gender is being chosen.
            name_base.blocksRaycasts = false;
            is_text_setting = false;
            btn_random.gameObject.SetActive(false);
            // The gender buttons removed their listeners when tapped, so they are re-added here
            // before gender selection resumes.
            BtnSettings();
            // The back slot is hidden again; a gender button shows it.
            trs_back.gameObject.SetActive(false);


            mode_.set(State.None);
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        public void End()
        {
            // Each card's End clears its pending load callback.
            if (item_male != null)
            {
                item_male.End();
            }
            if (item_female != null)
            {
                item_female.End();
            }
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        private void Setup(string[] rand_names)
        {
            this.rand_names = rand_names;

            string path = Common.Static.GetImageFilePath(Common.Static.Icon.SocietyBG, "bg");
            UIImage.Request(img, path);

            title.text = Text.GetText("naming_gender_select");
            desc.text = Text.GetText("naming_gender_select_desc");

            // Both cards sit under this view's root, so they share one LoadProxy.
            item_male = ItemView.Create(true, trs_male_item);
            item_female = ItemView.Create(false, trs_female_item);

            if (item_male != null)
            {
                // The female load starts only after the male load finishes, because each SetChara
                // replaces the shared proxy's onLoaded.
                item_male.SetChara(()=>{
                    if(item_female != null)
                    {
                        item_female.SetChara();
                    }
                });

                Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.OPENING_SELECT_GENDER);
            }


            // A random pick fills defName and counts as a set name.
            btn_random.onClick.AddListener(SetRandName);
            btn_next.onClick.AddListener(()=>{
                if(onNext != null)
                {
                    // is_text_setting becomes true only after an edit ends or a random name is
                    // picked; an empty displayed name is refused either way.
                    if(string.IsNullOrEmpty(nameTxt.text) || is_text_setting == false)
                    {
                        new Common.UI.Dialog.Control(null, Text.GetText("naming_no_name"), null, null, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
                    }
                    else
                    {
                        // Passes the displayed text and the current gender; Control opens the
                        // confirmation dialog with them.
                        onNext(nameTxt.text, is_male);
                    }
                }
            });

            defName.onValidateInput = (string text, int charIndex, char addedChar) => {
                // Returning '\0' drops the typed character; accepted characters pass through
                // unchanged.
                if(!Common.Static.CheckSurrogate(addedChar))return '\0';
                return addedChar;
            };

            defName.onEndEdit.AddListener((string call) => {
                // Trims to NAME_LIMIT once editing ends; for example, a 10-character entry keeps
                // its first 8 characters.
                if (defName.text.Length > NAME_LIMIT)
                {
                    defName.text = defName.text.Remove(NAME_LIMIT);
                }
                // Any end of editing, even with empty text, marks the name as set.
                is_text_setting = true;
            });

            BtnSettings();

            anim.SetTrigger("entry");
        }

        /// <summary>
        /// ランダムネームをセットする
        /// </summary>
        private void SetRandName()
        {
            // With no random names, the button does nothing.
            if (rand_names != null)
            {
                is_text_setting = true;
                // Range with int bounds excludes the upper bound, so with 3 names the index is 0,
                // 1 or 2.
                defName.text = rand_names[UnityEngine.Random.Range(0, rand_names.Length)];
            }
        }

        /// <summary>
        /// ボタンの状態を更新する
        /// </summary>
        private void BtnSettings()
        {
            // Clearing before adding keeps one listener per button however often BtnSettings runs.
            btn_male.onClick.RemoveAllListeners();
            btn_male.onClick.AddListener(()=>{
                // Tapping one gender removes the other button's listener and, at the end, its own,
                // so only the first tap counts until Back rearms them.
                btn_female.onClick.RemoveAllListeners();
                is_male = true;
                if(item_male != null)
                {
                    item_male.Select();
                }
                if(item_female != null)
                {
                    item_female.ActiveChara(false);
                }
                btn_random.gameObject.SetActive(true);
                // Lets the name input area take clicks.
                name_base.blocksRaycasts = true;

                title.text = Text.GetText("naming_naming");
                desc.text = Text.GetText("naming_naming_desc");
                trs_back.gameObject.SetActive(true);
                anim.SetTrigger("select_male");
                Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.OPENING_NAME_ENTRY01);
                // Entering Focus is what lets Back act.
                mode_.set(State.Focus);

                btn_male.onClick.RemoveAllListeners();
            });
            btn_female.onClick.RemoveAllListeners();
            // Mirror of the male handler with the roles swapped.
            btn_female.onClick.AddListener(()=>{
                btn_male.onClick.RemoveAllListeners();
                is_male = false;
                if(item_female != null)
                {
                    item_female.Select();
                }
                if(item_male != null)
                {
                    item_male.ActiveChara(false);
                }
                btn_random.gameObject.SetActive(true);
                name_base.blocksRaycasts = true;

                title.text = Text.GetText("naming_naming");
                desc.text = Text.GetText("naming_naming_desc");
                trs_back.gameObject.SetActive(true);
                anim.SetTrigger("select_female");
                Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.OPENING_NAME_ENTRY01);
                mode_.set(State.Focus);
                btn_female.onClick.RemoveAllListeners();
            });
        }

        /// <summary>
        /// Canvas group around the name input; its blocksRaycasts is switched on by a gender pick
        /// and off by Back.
        /// </summary>
        [SerializeField]
        private CanvasGroup name_base = null;
        /// <summary>
        /// Plays "input" when the field gains focus and "input_end" when it loses it.
        /// </summary>
        private void SetDialogPos(bool is_focus)
        {
            if(is_focus)
            {
                anim.SetTrigger("input");
            }
            else
            {
                anim.SetTrigger("input_end");
            }
        }

        private void Focus_Proc()
        {
            // Edge-triggered: the animation fires only when the field's focus differs from
            // is_focus, so it runs once per change however often this is called.
            if(defName.isFocused)
            {
                if(!is_focus)
                {
                    is_focus = true;
                    SetDialogPos(is_focus);
                }
            }
            else
            {
                if(is_focus)
                {
                    is_focus = false;
                    SetDialogPos(is_focus);
                }
            }
        }

        private void Focus_Term()
        {
            // Resets the flag without playing input_end.
            is_focus = false;
        }

        private void Awake()
        {
            // Created in Awake, so mode_ exists before Back or Update use it.
            mode_ = TALVORA.Common.Mode.create<State>(this);
        }

        private void Update()
        {
            // Advances the mode once per frame.
            mode_.proc();
        }
    }
}
