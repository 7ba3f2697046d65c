/*
 * Builds and drives the party selection screen for a special dungeon quest. Create picks a prefab
 * by quest category, and Setup then wires the battle and book buttons. Setup also builds one party
 * ItemView per root slot for a one or two party layout, and fills the title, remaining time, quest
 * devil icons, optional auto-play button and notifications before firing the entry animation.
 * Every ItemView event is forwarded to the matching public action; onChange and onClickPartyIndex
 * also get the slot index. A Mode state machine, created in Awake and run each Update, moves to
 * NoticeTimeUpdate once notifications exist, so their time text is refreshed periodically.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game;
using Peltevex.Game.AutoPlay;
using Peltevex.Game.BattleParty;
using Peltevex.Game.Devil;
using Peltevex.Game.Notifications;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Summoner;
using Peltevex.Utility.MVC;

namespace Peltevex
{
    namespace Scenes
    {
        namespace BattleSpecialDungeonParty
        {
            using static Peltevex.Game.Party.Model;
            using ItemView = Peltevex.Game.BattleParty.ItemView;

            public class View : Peltevex.Utility.MVC.View
            {
                /// <summary>
                /// Callbacks assigned by the owner of this view; each is invoked only when
                /// non-null, so leaving one unassigned just drops that event.
                /// </summary>
                public System.Action<SCQuestSpecialDungeon> onBattle;
                /// <summary>
                /// Receives the position, summoner value and devil that an ItemView reports, passed
                /// through unchanged.
                /// </summary>
                public System.Action<int, int, SCDevil> onClickDevil;
                /// <summary>
                /// The first argument is the slot index the ItemView was created for, not a party
                /// id.
                /// </summary>
                public System.Action<int, Party> onChange;
                public System.Action<Party> onInfo;
                public System.Action<SCDevil, Party> onLongPressDevil;
                public System.Action<SCSummoner> onClickSummoner;
                public System.Action<SCSummoner> onLongPressSummoner;
                public System.Action<SCHelper> onHelper;
                public System.Action<SCDevil> onQuestDevil;
                public System.Action<bool> onAuto;
                public System.Action onAutoLock;
                public System.Action onClickBook;
                /// <summary>
                /// Receives the slot index of the ItemView first, then the party index that
                /// ItemView reported.
                /// </summary>
                public System.Action<int, int> onClickPartyIndex;

                /// <summary>
                /// Reads false and ignores writes when no auto button exists, which is the case for
                /// quests whose is_aut is false.
                /// </summary>
                public bool IsAuto { get => autoButtonView != null ? autoButtonView.IsOn : false; set { if (autoButtonView != null) autoButtonView.IsOn = value; } }

                [SerializeField] private UnityEngine.UI.Button btnBattle = default;
                [SerializeField] private TextWithRawImage txtAp = default;

                /// <summary>
                /// Slot roots for the single party layout; Setup creates one ItemView under each
                /// entry.
                /// </summary>
                [SerializeField] private Transform[] trs1RootArray = default;
                /// <summary>
                /// Slot roots for the two party layout, used only when exactly two parties are
                /// passed.
                /// </summary>
                [SerializeField] private Transform[] trs2RootArray = default;

                /// <summary>
                /// Indexed in parallel with quest.dvls; null entries are skipped.
                /// </summary>
                [SerializeField] private Transform[] trsDevilRoot = default;

                [SerializeField] private Text txtLimitTitle = default;
                [SerializeField] private Text txtTitle = default;
                [SerializeField] private RestTimeView restTimeView = default;

                [SerializeField] private Animator anim = default;
                [SerializeField] private ParticleSystem[] particles = default;
                [SerializeField] private Transform trsAutoRoot = default;
                [SerializeField] private Button btnBooks = default;
                /// <summary>
                /// The number of roots caps how many notifications can be shown.
                /// </summary>
                [SerializeField] private Transform[] trsNotificationRoots = default;

                private ButtonView autoButtonView;

                /// <summary>
                /// Sized to trsNotificationRoots, so a slot stays null when no notification was
                /// created for it.
                /// </summary>
                private Notification[] notificationList = null;
                /// <summary>
                /// Client time of the last notification refresh, used to throttle
                /// NoticeTimeUpdate_Proc.
                /// </summary>
                private long uploadTime = 0;

                enum State
                {
                    None,
                    NoticeTimeUpdate,
                }
                private Mode mode_ = null;
                private ItemView[] itemViewArray;

                public View(){ }

                /// <summary>
                /// インスタンス生成
                /// </summary>
                public static View Create(Party[] parties, SCDungeon dungeon, SCQuestSpecialDungeon quest, SCHelper helper, int limit_grade, int[] limit_races, Peltevex.Http.Notification.SCNotification[] notification_list)
                {
                    // Categories 12 and 16 load the alternative prefab; every other category uses
                    // this default.
                    string prefabName = "battle_special_dungeon_party_ui";
                    if (quest.ctgr == 12 || quest.ctgr == 16)
                    {
                        prefabName = "battle_extra_special_dungeon_party_ui";
                    }
                    // Setup runs right after creation because it needs the serialized fields bound
                    // by the prefab.
                    View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/BattleSpecialDungeonParty/" + prefabName, null, "battle_special_dungeon_party");
                    view.Setup(parties, dungeon, quest, helper, limit_grade, limit_races, notification_list);
                    return view;
                }

                public void SetTutSecret(bool isSet)
                {
                    // True marks the battle button as the tutorial target; false restores Unity's
                    // default tag.
                    btnBattle.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
                }

                public void SetTutAuto(bool value)
                {
                    autoButtonView.tag = value ? "tutorial_tgt_node_0" : "Untagged";
                }

                /// <summary>
                /// 複数プレイ時の編集ボタンタグを設定
                /// </summary>
                public void SetTutEditMulti(bool value)
                {
                    // Guards against a call before Setup or an empty first slot; only the first
                    // slot's edit root is tagged.
                    if(itemViewArray != null && itemViewArray.Length > 0 && itemViewArray[0] != null)
                    {
                        itemViewArray[0].TrsTutMultiEditRoot.tag = value ? "tutorial_tgt_node_0" : "Untagged";
                    }
                }

                /// <summary>
                /// お知らせ情報をセットする
                /// </summary>
                public void SetNotification(Peltevex.Http.Notification.SCNotification[] notification_list)
                {
                    // Earlier notifications are destroyed first, so repeated calls replace them
                    // instead of stacking game objects.
                    if (notificationList != null)
                    {
                        for (int i = 0; i < notificationList.Length; i++)
                        {
                            if (notificationList[i] != null)
                            {
                                Destroy(notificationList[i].gameObject);
                                notificationList[i] = null;
                            }
                        }
                        notificationList = null;
                    }

                    // Incoming entries beyond the root count are dropped. Null entries leave a
                    // null gap at that index.
                    notificationList = new Notification[trsNotificationRoots.Length];

                    for (int i = 0; i < notification_list.Length && i < trsNotificationRoots.Length; i++)
                    {
                        if (notification_list[i] != null)
                        {
                            notificationList[i] = Notification.Create(trsNotificationRoots[i], notification_list[i], "battle_quest_party", false);
                        }
                        if (notificationList[i] != null)
                        {
                            // Clicking any notification closes the balloons of all of them. The
                            // lambda reads the field when it runs, so it sees whatever array is
                            // current at click time.
                            notificationList[i].onClicked = () => {
                                for (int j = 0; j < notificationList.Length; j++)
                                {
                                    if (notificationList[j] != null)
                                    {
                                        notificationList[j].DestroyBalloon();
                                    }
                                }
                            };
                        }
                    }

                    // This holds whenever at least one root exists, even if every entry is null,
                    // and nothing shown switches the state back.
                    if(notificationList != null && notificationList.Length > 0)
                    {
                        mode_.set(State.NoticeTimeUpdate);
                    }
                }

                /// <summary>
                /// 悪魔データスロット更新
                /// </summary>
                public void RefreshDevils(Party[] parties, int viewIdx, int limitGrade, int[] limitRaces)
                {
                    // An out-of-range index is ignored.
                    if (viewIdx < 0 || viewIdx >= parties.Length) return;
                    Party party = parties[viewIdx];

                    Party sub_party = null;
                    int sub_idx = -1;
                    // A partner party exists only with exactly two parties. For example, viewIdx 1
                    // gives sub_party = parties[0] and sub_idx = 0, so both slots are redrawn,
                    // each with the other as its partner.
                    if (parties.Length == 2)
                    {
                        if (viewIdx == 0 && parties.Length > 1) sub_party = parties[1];
                        else if (viewIdx == 1) sub_party = parties[0];
                        sub_idx = viewIdx ^ 1; //0=>1, 1=>0
                    }
                    //該当パーティーの表示更新
                    itemViewArray[viewIdx].RefreshDevils(party, sub_party, false, limitGrade, limitRaces);

                    //関連するパーティーを持っている場合
                    if (sub_idx >= 0 && sub_idx < parties.Length)
                    {
                        //関連パーティーの表示更新もここで行う
                        itemViewArray[sub_idx].RefreshDevils(sub_party, party, false, limitGrade, limitRaces);
                    }
                }

                /// <summary>
                /// パーティー番号の表示Onoffを切り替える
                /// </summary>
                public void SetActivePartyIndex(bool value)
                {
                    // Requires Setup to have filled itemViewArray.
                    for (int i = 0; i < itemViewArray.Length; i++)
                    {
                        itemViewArray[i].SetActivePartyIndex(value);
                    }
                }

                /// <summary>
                /// セットアップ
                /// </summary>
                private void Setup(Party[] parties, SCDungeon dungeon, SCQuestSpecialDungeon quest, SCHelper helper, int limit_grade, int[] limit_races, Peltevex.Http.Notification.SCNotification[] notification_list)
                {
                    // The quest passed to Setup is captured here and handed to onBattle. The
                    // particles play even if no handler is set.
                    btnBattle.onClick.AddListener(() => {
                        if (onBattle != null) onBattle(quest);
                        for (int i = 0; i < particles.Length; i++) particles[i].Play();
                    });

                    btnBooks.onClick.AddListener(() => {
                        if (onClickBook != null) onClickBook.Invoke();
                    });

                    // Shows the quest's AP cost through the localized "quest_ap" text.
                    TextManager.SetTextRaw(txtAp, TALVORA.Text.Manager.GetText("quest_ap", new System.Object[] { quest.ap }));

                    Transform[] root_trs_array = null;
                    // One party, and any count other than two, falls back to the single party
                    // layout.
                    switch (parties.Length)
                    {
                        case 1: default: root_trs_array = trs1RootArray; break;
                        case 2: root_trs_array = trs2RootArray; break;
                    }

                    if (root_trs_array != null)
                    {
                        // One ItemView is made per root rather than per party, so parties needs at
                        // least as many entries as the chosen root array.
                        itemViewArray = new ItemView[root_trs_array.Length];

                        for (int i = 0; i < root_trs_array.Length; i++)
                        {
                            // The copy gives each lambda its own slot index. Capturing the for
                            // variable i would leave every handler seeing its final value.
                            int idx = i;

                            Party party = parties[i];
                            if (party == null && i < parties.Length) party = parties[i];

                            Party sub_party = null;
                            // The same pairing as RefreshDevils: slot 0 gets parties[1] when
                            // present, and slot 1 gets parties[0].
                            if (root_trs_array.Length == 2)
                            {
                                if (i == 0 && parties.Length > 1) sub_party = parties[1];
                                else if (i == 1) sub_party = parties[0];
                            }

                            // quest.pty and the slot index idx are passed to each ItemView along
                            // with the grade and race limits.
                            itemViewArray[i] = ItemView.Create(party, sub_party, helper, false, quest.pty, idx, false, root_trs_array[i], limit_grade, limit_races);
                            itemViewArray[i].onChange = (_party) => {
                                if (onChange != null) onChange.Invoke(idx, _party);
                            };
                            itemViewArray[i].onInfo = (_party) => {
                                if (onInfo != null) onInfo.Invoke(_party);
                            };
                            itemViewArray[i].onClickDevil = (pos, summoner, devil) => {
                                if (onClickDevil != null) onClickDevil.Invoke(pos, summoner, devil);
                            };
                            itemViewArray[i].onLongPressDevil = (devil, _party) => {
                                if (onLongPressDevil != null) onLongPressDevil.Invoke(devil, _party);
                            };
                            itemViewArray[i].onClickSummoner = (summoner) => {
                                if (onClickSummoner != null) onClickSummoner.Invoke(summoner);
                            };
                            itemViewArray[i].onLongPressSummoner = (summoner) => {
                                if (onLongPressSummoner != null) onLongPressSummoner.Invoke(summoner);
                            };
                            // A tap and a long press on the helper both go to onHelper.
                            itemViewArray[i].onClickHelper = itemViewArray[i].onLongPressHelper = (_helper) => {
                                if (onHelper != null) onHelper.Invoke(_helper);
                            };
                            itemViewArray[i].onClickPartyIndex = (_partyIdx) => {
                                if (onClickPartyIndex != null) onClickPartyIndex.Invoke(idx, _partyIdx);
                            };
                        }

                    }

                    // If both limits are set, the races text wins because it is written second.
                    // For example, limit_grade 3 with a non-null limit_races ends on
                    // "special_dungeon_limited_races".
                    if (txtLimitTitle != null)
                    {
                        if (limit_grade > 0)
                        {
                            txtLimitTitle.text = TALVORA.Text.Manager.GetText("special_dungeon_limited_grade", new object[] { });
                        }
                        if (limit_races != null)
                        {
                            txtLimitTitle.text = TALVORA.Text.Manager.GetText("special_dungeon_limited_races", new object[] { });
                        }
                    }
                    txtTitle.text = quest.name;
                    // Set before Setup on restTimeView, so a timeout during setup can already hide
                    // the view.
                    restTimeView.onTimeout = onTimeout;
                    // A non-zero quest end time takes precedence. Otherwise the dungeon end time
                    // is used, and a zero dungeon end time hides the timer at once, although it is
                    // still set up with 0.
                    if(quest.end_ts != 0)
                    {
                        restTimeView.Setup(quest.end_ts);
                    }
                    else
                    {
                        if(dungeon.end_ts == 0)
                        {
                            onTimeout();
                        }

                        restTimeView.Setup(dungeon.end_ts);
                    }

                    // quest.dvls is read by root index, so it needs at least as many entries as
                    // trsDevilRoot.
                    for (int i = 0; i < trsDevilRoot.Length; i++)
                    {
                        if (trsDevilRoot[i] != null)
                        {
                            var view = IconSView.Create(quest.dvls[i], trsDevilRoot[i]);
                            // A tap and a long press on a quest devil icon both forward the same
                            // devil to onQuestDevil.
                            view.onClick = view.onLongPress = (devil) => {
                                if (onQuestDevil != null) onQuestDevil.Invoke(devil);
                            };
                        }
                    }
                    // The auto button exists only for auto-capable quests, which is why IsAuto
                    // checks for null.
                    if (quest.is_aut)
                    {
                        // The button starts locked when context lock 13 is set or the quest has
                        // not been cleared.
                        bool isLock = Peltevex.Common.Context.IsLock(13) || !quest.is_clr;

                        // The toggle starts from the global auto-play flag.
                        autoButtonView = ButtonView.Create(isLock, Peltevex.Game.AutoPlay.Model.isAutoPlay, trsAutoRoot);
                        autoButtonView.onClick = (value) => { if (onAuto != null) onAuto.Invoke(value); };
                        autoButtonView.onLock = () => { if (onAutoLock != null) onAutoLock.Invoke(); };
                    }

                    if(notification_list != null)
                    {
                        SetNotification(notification_list);
                    }

                    // Runs last, after all content is built.
                    anim.SetTrigger("entry");
                }


                /// <summary>
                /// Hides the remaining-time display when the countdown ends, or at once when there
                /// is no end time.
                /// </summary>
                private void onTimeout()
                {
                    restTimeView.gameObject.SetActive(false);
                }

                /// <summary>
                /// Runs every frame while in NoticeTimeUpdate, but the body acts only when at least
                /// 1000 has passed on the client clock since the last refresh.
                /// </summary>
                private void NoticeTimeUpdate_Proc()
                {
                    long time = TALVORA.Common.Time.Manager.clientTime;

                    // With uploadTime starting at 0, the first frame whose clientTime is 1000 or
                    // more refreshes right away.
                    if (time - uploadTime >= 1000)
                    {
                        uploadTime = time;

                        if (notificationList != null)
                        {
                            for (int i = 0; i < notificationList.Length; i++)
                            {
                                if (notificationList[i] != null)
                                {
                                    notificationList[i].SetTime(false);
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Setup's SetNotification calls mode_.set, so the state machine must exist first;
                /// Awake creates it when the prefab is instantiated, before Create calls Setup.
                /// </summary>
                private void Awake()
                {
                    mode_ = Mode.create<State>(this);
                    mode_.set(State.None);
                }

                /// <summary>
                /// Drives the current state's handler once per frame.
                /// </summary>
                private void Update()
                {
                    mode_.proc();
                }
            }
        }
    }
}
