/*
 * Builds the guild creation and settings form. Setup fills the name, description, style and entry
 * toggles from an optional SCInfo and keeps those values so IsEdit can report changes, while
 * read-only properties expose the current choices. Creators and leaders get an editable form with
 * input checks and an OK button; other members get a locked form. OK and back clicks go out
 * through onClickOk and onClickCancel. The entry animation starts at the end of Setup, and
 * finished turns true once the animator's event receiver fires.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using Peltevex.Http.Guild;
using Peltevex.Game.Tutorial;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;

namespace Peltevex.Game.Guild.Setting
{
    public class View : Peltevex.Utility.MVC.View
    {
        #region event

        public Action onClickOk;
        public Action onClickCancel;

        #endregion event

        #region accessor

        [HideInInspector]
        public bool finished = false;

        [SerializeField] private InputField    inpName;
        [SerializeField] private InputField    inpDesc;
        [SerializeField] private Toggle[]      tglStyle;
        [SerializeField] private Toggle[]      tglEntry;
        [SerializeField] private Button        btnOk;
        [SerializeField] private Text          txtTitle;
        [SerializeField] private Animator      anim;

        [SerializeField] private GameObject    goIgtStyle;
        [SerializeField] private GameObject    goIgtEntry;
        [SerializeField] private Text          txtStyleDesc;
        [SerializeField] private Text          txtEntryDesc;

        [SerializeField] private EventReceiver evtAnim;

        private ButtonBack btnBack;

        private string orgName;
        private string orgDesc;
        private int orgStyle;
        private int orgEntry;

        #endregion accessor

        #region method

        // スタイルアクセッサ
        //
        public int Style
        {
            get
            {
                // Uses the first toggle that is on; if none is on, or the index is above 2, the
                // style falls back to 0.
                switch(Array.FindIndex(tglStyle, t => t.isOn))
                {
                case 0:  return 0;
                case 1:  return 1;
                case 2:  return 2;
                default: return 0;
                }
            }
        }

        // エントリーアクセッサ
        //
        public int Entry
        {
            get
            {
                // Same rule as Style with two choices: no toggle on, or an index above 1, gives 0.
                switch(Array.FindIndex(tglEntry, t => t.isOn))
                {
                case 0:  return 0;
                case 1:  return 1;
                default: return 0;
                }
            }
        }

        // 団名アクセッサ
        //
        public string Name 
        { 
            get 
            { 
                return inpName.text; 
            } 
        }

        // 説明アクセッサ
        //
        public string Desc 
        { 
            get 
            { 
                return inpDesc.text; 
            } 
        }

        // 変更アクセッサ
        //
        public bool IsEdit
        {
            get 
            { 
                // Compares the live form with the values stored by Setup. Without an SCInfo, the
                // stored name and description stay null and style and entry stay 0, so the result
                // depends on what the inputs hold then.
                if (orgName != Name) return true;
                if (orgDesc != Desc) return true;
                if (orgStyle != Style) return true;
                if (orgEntry != Entry) return true;
                return false;
            } 
        }

        // チュートリアルフォーカスアクセッサ
        //
        public int StyleFocus
        {
            set
            {
                // Tags the style block with a node tag from the tutorial utility so a tutorial
                // step can find it.
                goIgtStyle.tag = Peltevex.Game.Tutorial.Utility.GetNodeTag(value);
            }
        }

        // チュートリアルフォーカスアクセッサ
        //
        public int EntryFocus
        {
            set
            {
                goIgtEntry.tag = Peltevex.Game.Tutorial.Utility.GetNodeTag(value);
            }
        }

        // ビューの作成
        //
        public static View Create(string group, SCInfo info = null, bool isLeader = true, bool isCreate = true)
        {
            // Loaded on the UI layer under the caller's group name, then set up with the info and
            // the role flags.
            var view = Manager.Create<View>("Prefabs/Guild/Setting/guild_setting_ui", null, group, null, TALVORA.uGUI.Layer.UI, true);
            view.Setup(info, isLeader, isCreate);
            return view;
        }
        
        // 団作成成功時のアニメーションを再生する
        //
        public void PlayCreateAnim()
        {
            anim.SetTrigger("created");
        }

        // エントリーアニメーションを再生する
        //
        public void PlayEntryAnim()
        {
            anim.SetTrigger("entry");
        }

        // セットアップ
        //
        private void Setup(SCInfo info, bool isLeader, bool isCreate)
        {
            btnBack = ButtonBack.Create(this.transform);
            // The back button only forwards to onClickCancel; any closing is left to that
            // listener.
            btnBack.onClick = () =>
            {
                if (this.onClickCancel != null) this.onClickCancel();
            };

            if (info != null)
            {
                orgName = info.name;
                orgDesc = info.comment;
                orgStyle = info.style;
                orgEntry = info.entry;

                // ギルド情報の表示
                inpName.text = info.name;
                inpDesc.text = info.comment;

                // Only style 0 to 2 and entry 0 to 1 switch a toggle on; any other value leaves
                // the toggles as the prefab set them.
                switch(info.style)
                {
                case 0:
                    tglStyle[0].isOn = true;
                    break;
                case 1:
                    tglStyle[1].isOn = true;
                    break;
                case 2:
                    tglStyle[2].isOn = true;
                    break;
                }

                switch (info.entry)
                {
                case 0:
                    tglEntry[0].isOn = true;
                    break;
                case 1:
                    tglEntry[1].isOn = true;
                    break;
                }
            }

            string style_text = null;
            string entry_text = null;

            // Creating or leading makes the form editable; anyone else gets the member description
            // texts and a locked form.
            if (isLeader || isCreate)
            {
                style_text = "guild_setting_style_desc";
                entry_text = "guild_setting_entry_desc";

                btnOk.onClick.AddListener(() =>
                {
                    if (this.onClickOk != null) this.onClickOk();
                });

                // Returning '\0' rejects the typed character. text is the content before the
                // insert, so refusing at 17 lets the name reach at most 17 characters; line breaks
                // and characters that fail CheckSurrogate are always refused.
                inpName.onValidateInput = (text, charIndex, addedChar) =>
                {
                    if (!Peltevex.Common.Static.CheckSurrogate(addedChar))
                    {
                        return '\0';
                    }
                    else if (addedChar == '\n')
                    {
                        // 改行は禁止
                        return '\0';
                    }
                    else if(text.Length >= 17)
                    {
                        // フォームのmaxLengthが機能してないので。。
                        return '\0';
                    }
                    return addedChar;
                };

                inpDesc.onValidateInput = (text, charIndex, addedChar) =>
                {
                    if(!Peltevex.Common.Static.CheckSurrogate(addedChar))
                    {
                        return '\0';
                    }

                    // By the same before-insert rule, the description stops at 33 characters.
                    int before = text.Length;
                    if (before >= 33)
                    {
                        return '\0';
                    }
                    
                    // Line breaks are counted as the length lost when they are removed, plus one
                    // if the new character is a line break; e.g. "ab\ncd" gives 5 - 4 = 1, so
                    // another '\n' makes 2 and is refused, allowing at most one line break.
                    int beforeLf = before - text.Replace("\n", string.Empty).Length;
                    if (addedChar == '\n') ++beforeLf;
                    if (beforeLf > 1)
                    {
                        // 改行は1個まで
                        return '\0';
                    }
                    return addedChar;
                };
            }
            else
            {
                style_text = "guild_setting_style_desc_member";
                entry_text = "guild_setting_entry_desc_member";

                // Hiding OK and disabling the inputs and toggles keeps members from editing, while
                // the values stay visible.
                btnOk.gameObject.SetActive(false);
                inpName.enabled  = false;
                inpDesc.enabled  = false;
                for (int i = 0; i < tglStyle.Length; i++)
                {
                    tglStyle[i].enabled = false;
                }
                
                for (int i = 0; i < tglEntry.Length; i++)
                {
                    tglEntry[i].enabled = false;
                }
            }
            txtStyleDesc.text = TALVORA.Text.Manager.GetText(style_text);
            txtEntryDesc.text = TALVORA.Text.Manager.GetText(entry_text);

            string title = null;
            // Create is checked before leader, so create mode always gets the create title.
            if (isCreate)
            {
                title = "guild_create_title";
            }
            else if (isLeader)
            {
                title = "guild_setting_title";
            }
            else
            {
                title = "guild_setting_title_member";
            }
            txtTitle.text = TALVORA.Text.Manager.GetText(title);

            // Any event from the receiver marks the view finished; the passed value is ignored.
            evtAnim.onEvent = (value) =>
            {
                finished = true; 
            };

            PlayEntryAnim();
        }

        #endregion method
    }
}
