/*
 * Drives the chat log panel with a normal tab and a guild tab. Create loads the prefab and runs
 * the private Setup, which wires the inputs, subscribes UpdateChat and UpdateGuildChat to
 * ChatManager's update events, shows the stored tab and fills both tables from ChatManager's
 * lists. Later updates only append through UpdateList. User actions leave through the public
 * Action fields that the owner assigns. Close removes the ChatManager handlers before destroying
 * the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using TALVORA.Common;

using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.User;
using Peltevex.Sys.Chat;
using Peltevex.Sys.UI;

namespace Peltevex
{
    namespace Game
    {
        namespace ChatLog
        {
            public class View : Utility.MVC.View
            {
                /// <summary>
                /// Also used as the stored pref value and the tab strip index: 0 for Normal, 1 for
                /// Guild.
                /// </summary>
                public enum Tab : int
                {
                    Normal = 0,
                    Guild,
                }

                [SerializeField]
                private Animator anim;
                [SerializeField]
                private InputField inpTalk;
                [SerializeField]
                private Text seeText;
                [SerializeField]
                private InputField inpCh;
                [SerializeField]
                private LongPressEvent evCh;
                [SerializeField]
                private GameObject goChRoot;
                [SerializeField]
                private Toggle tgl_chfix;
                [SerializeField]
                private Text txt_chfix;
                [SerializeField]
                private Toggle tgl_mute;
                [SerializeField]
                private Text txt_mute;
                [SerializeField]
                private TableView tableView;
                [SerializeField]
                private TableView tableGuildView;
                [SerializeField]
                private Transform trsTab;

                /// <summary>
                /// Outside a guild this always reads Normal, whatever is stored. The setter writes
                /// the pref in every case, and the stored value is read again once Static.IsGuild
                /// is true.
                /// </summary>
                public Tab ChatTabIndex
                {
                    get
                    {
                        if (!Static.IsGuild) return Tab.Normal;

                        return (Tab)Static.getPrefInt(Static.PrefKey.ChatTabIndex, 0);
                    }
                    set
                    {
                        Static.setPrefInt(Static.PrefKey.ChatTabIndex, (int)value);
                    }
                }

                /// <summary>
                /// These callbacks are assigned by the owner. Each is checked for null before it is
                /// invoked, so any of them can be left unset.
                /// </summary>
                public Action<string> onEndEdit;
                public Action<int> onEndCh;
                public Action<bool> onValueChanged;
                public Action<int> onUser;
                public Action<SCDevil> onDevil;
                public Action<int> onChangeTab;

                /// <summary>
                /// Created once, and only when Static.IsGuild is true at setup, so outside a guild
                /// there is no tab strip.
                /// </summary>
                private Peltevex.Common.UI.Tab tabComponent;

                private List<ChatManager.ChatData> chatList;
                private List<ChatManager.ChatData> chatGuildList;
                /// <summary>
                /// True while SetupTab writes the toggle states. The toggle listeners then ignore
                /// those changes, so they neither forward them nor overwrite the mute prefs.
                /// </summary>
                private bool tabChanging;

                /// <summary>
                /// The returned view already shows the stored tab and the current messages, because
                /// it is set up right after the prefab is created on the overlay layer.
                /// </summary>
                public static View Create(Transform parent)
                {
                    var ret = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/ChatLog/chat_log_ui", parent, "chat_log", null, TALVORA.uGUI.Layer.Overlay, false);

                    ret.Setup(true);

                    return ret;
                }
                
                /// <summary>
                /// Reruns the shared setup on a live view; SetupCommon adds the event handlers
                /// again, replacing the earlier subscription.
                /// </summary>
                public void Restert()
                {
                    Setup(false);
                }

                /// <summary>
                /// Called by ChatManager on each message update once subscribed, and also by
                /// SetupTab. It rereads the manager's list and appends any new entries to the
                /// normal table.
                /// </summary>
                public void UpdateChat()
                {
                    chatList = ChatManager.Instance.MessageList;
                    Refresh(chatList);
                }

                public void UpdateGuildChat()
                {
                    chatGuildList = ChatManager.Instance.MessageGuildList;
                    RefreshGuild(chatGuildList);
                }

                /// <summary>
                /// The view unsubscribes before it is destroyed, so ChatManager keeps no handlers
                /// for a destroyed view.
                /// </summary>
                public void Close()
                {
                    ChatManager.Instance.OnMessageUpdated -= UpdateChat;
                    ChatManager.Instance.OnMessageGuildUpdated -= UpdateGuildChat;
                    Destroy(gameObject);
                }

                /// <summary>
                /// The onCreate hook forwards each ItemView's user and devil taps to onUser and
                /// onDevil. It reads those fields when the tap happens, so assigning them after
                /// setup still works. Cells of any other type are left unwired. The table is then
                /// cleared and refilled.
                /// </summary>
                public void Setup(List<ChatManager.ChatData> chatDatas)
                {
                    tableView.onCreate = (TALVORA.uGUI.TableViewCell<ChatManager.ChatData> _cell, int _idx) =>
                    {
                        var item = _cell as ItemView;
                        if (item == null) return;

                        item.onUser = (int user_id) =>
                        {
                            if (onUser != null) onUser(user_id);
                        };
                        item.onDevil = (dvl) =>
                        {
                            if (onDevil != null) onDevil(dvl);
                        };
                    };

                    tableView.Clear();
                    tableView.Setup(chatDatas);
                }

                public void Refresh(List<ChatManager.ChatData> chatDatas)
                {
                    tableView.UpdateList(chatDatas);
                }

                /// <summary>
                /// Works like Setup but for the guild table. Guild cells are ItemGuildView and
                /// forward only user taps.
                /// </summary>
                public void SetupGuild(List<ChatManager.ChatData> chatDatas)
                {
                    tableGuildView.onCreate = (TALVORA.uGUI.TableViewCell<ChatManager.ChatData> _cell, int _idx) =>
                    {
                        var item = _cell as ItemGuildView;
                        if (item == null) return;

                        item.onUser = (int user_id) =>
                        {
                            if (onUser != null) onUser(user_id);
                        };
                    };

                    tableGuildView.Clear();
                    tableGuildView.Setup(chatDatas);
                }

                public void RefreshGuild(List<ChatManager.ChatData> chatDatas)
                {
                    tableGuildView.UpdateList(chatDatas);
                }


                /// <summary>
                /// The order matters. SetupCommon wires the listeners first. SetupTab then sets
                /// visibility and toggle states under the tabChanging guard. Both tables are then
                /// rebuilt from the manager's lists.
                /// </summary>
                private void Setup(bool is_view = false)
                {
                    SetupCommon();

                    SetupTab(ChatTabIndex);

                    chatList = ChatManager.Instance.MessageList;
                    Setup(chatList);

                    chatGuildList = ChatManager.Instance.MessageGuildList;

                    SetupGuild(chatGuildList);
                }

                private void SetupCommon()
                {
                    // The null check keeps a rerun from adding a second tab strip. The strip's
                    // change event only passes the index on to onChangeTab.
                    if (tabComponent == null && Static.IsGuild) {
                        tabComponent = Peltevex.Common.UI.Tab.Create(Peltevex.Common.UI.Tab.Num.Two, trsTab);
                        tabComponent.SetText(0, TALVORA.Text.Manager.GetText("chat_tab_normal"));
                        tabComponent.SetText(1, TALVORA.Text.Manager.GetText("chat_tab_guild"));
                        tabComponent.onChangeTab = (int tabIndex) =>
                        {
                            if (onChangeTab != null) onChangeTab(tabIndex);
                        };
                        tabComponent.SetOn((int)ChatTabIndex);
                    }


                    inpCh.text = ChatManager.Instance.Channel.ToString();

                    // Paired with the removals in Close; any earlier handler is removed first so
                    // calling this again keeps one handler.
                    ChatManager.Instance.OnMessageUpdated -= UpdateChat;
                    ChatManager.Instance.OnMessageGuildUpdated -= UpdateGuildChat;
                    ChatManager.Instance.OnMessageUpdated += UpdateChat;
                    ChatManager.Instance.OnMessageGuildUpdated += UpdateGuildChat;

                    // Each listener is removed before it is added, so running setup again does not
                    // stack duplicate handlers.
                    tgl_chfix.onValueChanged.RemoveAllListeners();
                    tgl_chfix.onValueChanged.AddListener((value) =>
                    {
                        if (onValueChanged != null && !tabChanging) onValueChanged(value);
                    });

                    evCh.onClick.RemoveAllListeners();
                    evCh.onClick.AddListener(() =>
                    {
                        inpCh.ActivateInputField();
                    });

                    tgl_mute.onValueChanged.RemoveAllListeners();
                    tgl_mute.onValueChanged.AddListener((is_check) =>
                    {
                        // The mute flag is stored per tab: under ChatMute for Normal and under
                        // ChatGuildMute otherwise.
                        if (!tabChanging)
                        {
                            if (ChatTabIndex == Tab.Normal) Static.setPrefBool(Static.PrefKey.ChatMute, is_check);
                            else Static.setPrefBool(Static.PrefKey.ChatGuildMute, is_check);
                        }
                    });


                    // Restores the draft kept by SaveMsg, so text typed before the panel was
                    // rebuilt comes back.
                    inpTalk.text = ChatManager.Instance.M_SaveMessage;


                    // Returning '\0' rejects the typed character. Characters that fail
                    // CheckSurrogate are dropped.
                    inpTalk.onValidateInput = (string text, int charIndex, char addedChar) =>
                    {
                        if (!Static.CheckSurrogate(addedChar)) return '\0';

                        int line_char_num = text.Length - text.Replace("\n", string.Empty).Length;  // 改行文字数

                        if (addedChar == '\n') line_char_num += 1;

                        // Any character is refused once 48 are typed. Newlines are counted
                        // including the one being added, so a fourth newline is refused while
                        // other characters after the third still go in.
                        if (text.Length >= 48 || line_char_num > 3)
                        {
                            return '\0';
                        }

                        return addedChar;
                    };

                    inpTalk.onEndEdit.RemoveAllListeners();
                    inpTalk.onEndEdit.AddListener((txt) =>
                    {

                        // A canceled edit passes an empty string instead of the typed text.
                        if (inpTalk.wasCanceled) txt = string.Empty;

                        if (onEndEdit != null) onEndEdit(txt);
                    });

                    // Accepts only single digits that also pass CheckChar, and at most three
                    // characters in all.
                    inpCh.onValidateInput = ((text, charIndex, addedChar) =>
                    {
                        if (!Static.CheckChar(addedChar)) return '\0';

                        if (text.Length >= 3) return '\0';

                        int n;
                        if (int.TryParse(addedChar.ToString(), out n)) return addedChar;

                        return '\0';
                    });

                    inpCh.onEndEdit.RemoveAllListeners();
                    inpCh.onEndEdit.AddListener((txt) =>
                    {
                        // Nothing happens without an onEndCh handler. Otherwise, text that does
                        // not parse (including an empty field) clears the field, and so does a
                        // value of 0 or less such as "000". Only a positive value such as "12"
                        // reaches onEndCh, as 12.
                        if (onEndCh != null)
                        {
                            int n;
                            if (int.TryParse(txt, out n))
                            {
                                if (n <= 0) inpCh.text = string.Empty;
                                else onEndCh(n);
                            }
                            else
                            {
                                inpCh.text = string.Empty;
                            }
                        }
                    });

                    anim.SetTrigger("entry");
                }

                /// <summary>
                /// Shows the normal table, the channel controls and the channel-fix toggle only on
                /// the Normal tab, and the guild table only on Guild. It then loads the toggles and
                /// refreshes the visible table. Setting Toggle.isOn fires the listeners, which
                /// tabChanging silences.
                /// </summary>
                private void SetupTab(Tab tab)
                {
                    tabChanging = true;

                    tableView.gameObject.SetActive(tab == Tab.Normal);
                    tableGuildView.gameObject.SetActive(tab == Tab.Guild);
                    goChRoot.gameObject.SetActive(tab == Tab.Normal);
                    tgl_chfix.gameObject.SetActive(tab == Tab.Normal);
                    txt_chfix.gameObject.SetActive(tab == Tab.Normal);

                    txt_mute.text = tab == Tab.Guild ? TALVORA.Text.Manager.GetText("chat_mute_guild") : TALVORA.Text.Manager.GetText("chat_mute");

                    // The channel-fix toggle reads ChatManager.ChannelFixed on either tab. The
                    // mute toggle loads the pref of the tab being shown.
                    tgl_chfix.isOn = ChatManager.Instance.ChannelFixed;
                    tgl_mute.isOn = tab == Tab.Normal ? Static.getPrefBool(Static.PrefKey.ChatMute, false) : Static.getPrefBool(Static.PrefKey.ChatGuildMute, false);

                    if (tab == Tab.Normal) UpdateChat();
                    else if (tab == Tab.Guild) UpdateGuildChat();

                    tabChanging = false;
                }

                /// <summary>
                /// The tab is applied before it is stored, so ChatTabIndex still holds the previous
                /// tab while SetupTab runs.
                /// </summary>
                public void SetTab(Tab tab)
                {
                    SetupTab(tab);
                    ChatTabIndex = tab;
                }

                public void ClearText()
                {
                    inpTalk.text = string.Empty;
                }

                /// <summary>
                /// Moves the three tutorial target tags onto the talk field, the channel field and
                /// the channel-fix toggle. FindGameObjectWithTag returns one object, so one earlier
                /// holder of each tag, if found, is set to Untagged first.
                /// </summary>
                public void SetIgt()
                {
   
                    var node_0 = GameObject.FindGameObjectWithTag("tutorial_tgt_node_0");
                    if (node_0 != null) node_0.tag = "Untagged";
                    inpTalk.gameObject.tag = "tutorial_tgt_node_0";

                    var node_1 = GameObject.FindGameObjectWithTag("tutorial_tgt_node_1");
                    if (node_1 != null) node_1.tag = "Untagged";
                    inpCh.gameObject.tag = "tutorial_tgt_node_1";

                    var node_2 = GameObject.FindGameObjectWithTag("tutorial_tgt_node_2");
                    if (node_2 != null) node_2.tag = "Untagged";
                    tgl_chfix.gameObject.tag = "tutorial_tgt_node_2";
                }

                /// <summary>
                /// Clears the tags that SetIgt set, without giving them back to the objects that
                /// held them before.
                /// </summary>
                public void EndIgt()
                {
                    inpTalk.gameObject.tag = "Untagged";
                    inpCh.gameObject.tag = "Untagged";
                    tgl_chfix.gameObject.tag = "Untagged";
                }
                /// <summary>
                /// Keeps the current draft in ChatManager so the next setup can put it back into
                /// the talk field.
                /// </summary>
                public void SaveMsg()
                {
                    ChatManager.Instance.M_SaveMessage = inpTalk.text;
                }
            }
        }
    }
}
