/*
 * Runs a Unity screen where the player picks a main and a sub team for a gate dungeon and then
 * enters it. OnStart fills model_.battleParties from PlayerPrefs, falling back to party position,
 * and builds the view and any in-game tutorial on the first visit only. StartControl must follow
 * OnStart, because it wires view_ and btnBack_ callbacks that exist only once OnStart has built
 * them. StopControl detaches those callbacks again. Every handler reads the shared battleParties
 * array and leaves the screen through scene_, either as an overlay, as a backable next scene, or
 * as a stack-clearing jump into the Dungeon scene.
 */
using Peltevex.Game.Drama;
using Peltevex.Game.Party;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Tutorial;
using TALVORA.Text;
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace BattleDungeonParty
        {
            /// <summary>
            /// Drives the two-team dungeon party screen: restores saved teams, wires view callbacks
            /// and launches the dungeon scene.
            /// </summary>
            public class Control : MonoBehaviour
            {
                /// <summary>
                /// Target of every transition here: OnAddScene for overlays, OnNextScene for
                /// replacing scenes, OnBackScene for the back button.
                /// </summary>
                Scene scene_;

                /// <summary>
                /// Holds the owned parties, dungeon and floor data, the running tutorial in igt,
                /// and battleParties, which every handler reads by team slot.
                /// </summary>
                Model model_;

                /// <summary>
                /// Stays null until the first OnStart; that null test is what decides whether the
                /// view, background and tutorial get built.
                /// </summary>
                View view_;

                /// <summary>
                /// Created together with view_ and parented to its transform, so it is non-null
                /// whenever view_ is.
                /// </summary>
                Common.UI.ButtonBack btnBack_;

                /// <summary>
                /// Read only by MoveDungeon; both start false and the battle handler sets them
                /// before any dungeon move.
                /// </summary>
                bool isMagatamaDrop = false;
                bool isDevilTalk = false;

                public void OnInit()
                {
                }

                public void OnStart()
                {
                    Game.MainMenu.Control.Open(Game.MainMenu.Scene.Map, null);

                    // パーティの準備
                    string[] prefKeySummoners = model_.GetPrefKeySummoner();
                    // Both key arrays are read at index 0 and index 1, so each must hold at least
                    // one key per team slot.
                    string[] prefKeyIndex = model_.GetPrefKeyIndex();

                    // Slot 0 is the main team and slot 1 the sub team; either may stay null when
                    // the player has too few parties.
                    model_.battleParties = new Game.Party.Model.Party[2];
                    {
                        // A stored id of 0, or an id no longer owned, falls through to the
                        // positional default below.
                        int id = PlayerPrefs.GetInt(prefKeySummoners[0], 0);
                        // Array.Find yields null when no party has the stored summoner id, which
                        // sends this slot to the fallback below.
                        model_.battleParties[0] = System.Array.Find(model_.Parties, (_) => _.summoner.id == id);
                    }
                    if (model_.battleParties[0] == null && 1 <= model_.Parties.Length)
                    {
                        // Example: with three parties and no matching stored id, the main slot
                        // takes Parties[0] and the sub slot takes Parties[1].
                        model_.battleParties[0] = model_.Parties[0];
                    }
                    if (model_.battleParties[0] != null)
                    {
                        // Party index defaults to 1 when nothing is stored; both keys are written
                        // back so the next visit restores the same choice.
                        model_.battleParties[0].Current = PlayerPrefs.GetInt(prefKeyIndex[0], 1);
                        // Writes back the id actually chosen, so a fallback choice becomes the
                        // stored one.
                        PlayerPrefs.SetInt(prefKeySummoners[0], model_.battleParties[0].summoner.id);
                        PlayerPrefs.SetInt(prefKeyIndex[0], model_.battleParties[0].Current);
                    }
                    {
                        int id = PlayerPrefs.GetInt(prefKeySummoners[1], 0);
                        model_.battleParties[1] = System.Array.Find(model_.Parties, (_) => _.summoner.id == id);
                    }
                    // With only one party the sub slot stays null, and later code must null-check
                    // battleParties[1].
                    if (model_.battleParties[1] == null && 2 <= model_.Parties.Length)
                    {
                        model_.battleParties[1] = model_.Parties[1];
                    }
                    if (model_.battleParties[1] != null)
                    {
                        model_.battleParties[1].Current = PlayerPrefs.GetInt(prefKeyIndex[1], 1);
                        PlayerPrefs.SetInt(prefKeySummoners[1], model_.battleParties[1].summoner.id);
                        PlayerPrefs.SetInt(prefKeyIndex[1], model_.battleParties[1].Current);
                    }

                    // The view is built only on the first start; returning from a pushed scene
                    // reuses it and only refreshes notifications.
                    if (view_ == null)
                    {
                        // 背景
                        BG.Create();
                        // ビュー生成
                        bool isLast = model_.igt != null && model_.igt.id == Server.Define.Tutorial.INGAME_GATEDUNGEON;
                        view_ = View.Create(model_.battleParties, model_.Dungeon.name, model_.Dungeon.end_ts, model_.Stage, model_.FloorNum, model_.Moon, model_.Notification_list, isLast);
                        Common.UI.InfoView.Create(Manager.GetText("battle_party_dungeon_msg"), "battle_dungeon_party");
                        // Parented to the view, so the back button shares the view's lifetime.
                        btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
                        //リソースビュー生成
                        ResourceView.Create(ResourceView.TrsType.GateDungeon, view_.transform, TALVORA.uGUI.Layer.Overlay);
                        // パーティ切替を制御
                        var isLockPartyIndex = Common.Context.IsLock(Common.ContextInfo.Lock.Features.PARTY_INDEX);
                        // The per-team party index switcher is hidden when that feature is locked.
                        view_.SetActivePartyIndex(!isLockPartyIndex);

                        // チュートリアル
                        if (model_.igt != null)
                        {
                            if (model_.igt.id == Server.Define.Tutorial.INGAME_GATEDUNGEON)
                            {
                                view_.SetTutDungeon();
                                // OnTutorial is handed to the drama view; when it runs, it ends
                                // the tutorial and goes straight toward the dungeon.
                                ViewOnDrama.Create(model_.igt, "002", null, OnTutorial);
                            }
                            else if (model_.igt.id == Server.Define.Tutorial.INGAME_PARTY_MULTI_EDIT)
                            {
                                view_.SetTutEditMulti(true);
                                // OnEditMultiTutorialEnd receives the skip flag and reports the
                                // tutorial end to the server.
                                ViewOnDrama.Create(model_.igt, "001", OnEditMultiTutorialEnd);
                            }
                        }
                    }
                    else if (0 < model_.Notification_list?.Length)
                    {
                        view_.SetNotification(model_.Notification_list);
                    }

                    // チャット開始
                    Game.Chat.Control.Create(Game.Chat.Scene.Normal);
                }

                /// <summary>
                /// Assigns all view and back-button handlers; it dereferences view_ and btnBack_,
                /// so it must run after OnStart has built them.
                /// </summary>
                public void StartControl()
                {
                    // ボタンイベント
                    btnBack_.onClick = () =>
                    {
                        scene_.OnBackScene();
                    };

                    view_.onBattle = () =>
                    {
                        // 被ってる悪魔を退避
                        Http.Devil.SCDevil[] devils = null;
                        // The same devil may not sit in both teams; duplicates are detected by
                        // uniq and handled in a separate scene before anything else.
                        if (model_.battleParties[0] != null && model_.battleParties[1] != null)
                            devils = System.Array.FindAll(model_.battleParties[0].Devils, _devil => _devil == null ? false : System.Array.Exists(model_.battleParties[1].Devils, __devil => __devil == null ? false : __devil.uniq == _devil.uniq));

                        if (null != devils && 0 < devils.Length)
                        {
                            scene_.OnAddScene("Party.Duplicate", new Party.Duplicate.Argument(devils));
                            return;
                        }

                        // パーティ未登録判定
                        System.Func<bool> NoPartyDevil = () =>
                        {
                            bool result = false;
                            for (int i = 0; i < model_.battleParties.Length; ++i)
                            {
                                bool isChk = true;
                                if (model_.battleParties[i] != null)
                                {
                                    for (int j = 0; j < model_.battleParties[i].Devils.Length; ++j)
                                    {
                                        if (model_.battleParties[i].Devils[j] == null) continue;
                                        isChk = false;
                                        break;
                                    }
                                }
                                // ORing means one empty or missing team is enough to make the
                                // result true.
                                result |= isChk;
                            }
                            return result;
                        };
                        if (NoPartyDevil())
                        {
                            new Common.UI.Dialog.Control(null, Manager.GetText("battle_party_empty"), null, null, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
                            return;
                        }

                        // Collects the storage warnings; an empty string means nothing to confirm.
                        string confirm_msg = string.Empty;
                        // Both flags are always set true here; MoveDungeon forwards them to the
                        // dungeon argument.
                        isMagatamaDrop = true;
                        isDevilTalk = true;
						// Full-storage warnings are only informative: OK still starts the dungeon,
						// Close cancels.
						if (model_.IsMagatamaMax)
						{
                            confirm_msg += Manager.GetText("quest_magatama_full");
                        }
                        if (model_.IsCardMax)
						{
                            if (confirm_msg != string.Empty)
                            {
                                // Separates the two warnings when both apply.
                                confirm_msg += "\n\n";
                            }
                            confirm_msg += Manager.GetText("quest_devil_full");
                        }
                        if (confirm_msg != string.Empty)
						{
                            new Common.UI.Dialog.Control(null, confirm_msg, null, null, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Close,
                                new Common.UI.Dialog.Button {
                                    size = Common.UI.ButtonCommon.Size.Medium,
                                    color = Common.UI.ButtonCommon.Color.Yellow,
                                    text = Manager.GetText("common_ok"),
                                    isClose = true,
                                    onClick = () => { MoveDungeon(); }
                                });
						}
                        else
						{
                            MoveDungeon();
						}
                    };

                    // idx is the team slot and party the party now in it; the lock check comes
                    // first so a locked feature never opens the selection scene.
                    view_.onChange = (idx, party) =>
                    {
                        if (Common.Context.IsLock(Common.ContextInfo.Lock.Features.BATTLE_PARTY))
                        { Common.Context.DispLockMsg(); return; }

                        // Backable so the selection scene can return here with a
                        // BattlePartySelect.Result.
                        Sys.Scene.Attribute sa = Sys.Scene.Attribute.Backable;
                        // Passes the slot, the summoner id currently in it, the full party and
                        // summoner lists, and both storage-full flags.
                        sa.arg = new BattlePartySelect.Argument(idx, party.summoner.id, model_.SCParties, model_.SCSummoners, null, null, model_.IsMagatamaMax, model_.IsCardMax, 0, null);
                        scene_.OnNextScene("BattlePartySelect", sa);
                    };

                    view_.onInfo = (party) =>
                    {
                        // Shows the summoner of the tapped team as an overlay, so this screen
                        // stays underneath.
                        scene_.OnAddScene("BattlePartyInfo", new BattlePartyInfo.Argument(party.summoner));
                    };

                    view_.onClickDevil = (pos, summoner, devil) =>
                    {
                        // Same feature lock as team change, checked before any lookup.
                        if (Common.Context.IsLock(Common.ContextInfo.Lock.Features.BATTLE_PARTY))
                        { Common.Context.DispLockMsg(); return; }

                        // 0 is passed as the uniq when the tapped slot is empty.
                        long devilUniq = 0;
                        if (null != devil)
                            devilUniq = devil.uniq;

                        // The server party record of each team is looked up by its summoner id; a
                        // null team slot leaves its record null.
                        Http.Party.SCParty plmainParty = null, plsubParty = null;

                        if (model_.battleParties[0] != null)
                            plmainParty = model_.GetSCParty(model_.battleParties[0].summoner.id);
                        if (model_.battleParties[1] != null)
                            plsubParty = model_.GetSCParty(model_.battleParties[1].summoner.id);


                        Sys.Scene.Attribute sa = Sys.Scene.Attribute.Backable;
                        // Carries both team records, the tapped position and summoner, and the
                        // uniq of the devil being replaced.
                        sa.arg = new BattleDevilSelect.Argument(model_.SCParties, model_.SCSummoners, pos, plmainParty, plsubParty, summoner, devilUniq, Manager.GetText("devil_select_msg"), null, null, 0);
                        scene_.OnNextScene("BattleDevilSelect", sa);
                    };

                    view_.onLongPressDevil = (devil, party) =>
                    {
                        // A long press on an empty slot does nothing.
                        if (null == devil) return;
                        Sys.Scene.Attribute sa = Sys.Scene.Attribute.Backable;

                        // 編成されている悪魔の uniq ID リストを作成
                        var uniqIds = System.Array.FindAll(party.Devils,t => !(t == null));

                        sa.arg = new Devil.Argument(devil.uniq, Game.DevilList.Model.GetUniqIds(uniqIds));
                        scene_.OnNextScene("Devil", sa);
                    };

                    view_.onClickSummoner = (summoner) =>
                    {
                        // Tap and long press on a summoner open the same overlay with an empty
                        // text.
                        string textView = string.Empty;
                        scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(summoner, textView));
                    };

                    view_.onLongPressSummoner = (summoner) =>
                    {
                        string textView = string.Empty;
                        scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(summoner, textView));
                    };

                    view_.onClickBook = () =>
                    {
                        //ダンジョン追加効果の会話付きフラグみて加算するか判断。
                        bool trans = false;
                        // Uses the is_talk flag of the first floor matching FloorNum across all
                        // stages; false if none matches.
                        for (int idx = 0; idx < model_.Dungeon.stages.Length; idx++)
                        {
                            // Array.Find returns null when this stage has no floor with the
                            // current number, and the loop moves on to the next stage.
                            var floor = System.Array.Find(model_.Dungeon.stages[idx].floors, T => T.num == model_.FloorNum);
                            if (null != floor)
                            {
                                trans = floor.is_talk;
                                break;
                            }
                        }
                        // The first argument is always true here; trans carries the floor's talk
                        // flag found above.
                        scene_.OnAddScene("Boost", new Boost.Argument(true, trans));
                    };

                    view_.onClickPartyIndex = (_viewIdx, _partyIdx) =>
                    {
                        // _viewIdx is the team slot and _partyIdx the saved party number within
                        // that summoner.
                        var party = model_.battleParties[_viewIdx];
                        // Changes the party in place, so the model and the refreshed view both
                        // show the new index.
                        party.Current = _partyIdx;
                        view_.RefreshDevils(model_.battleParties, _viewIdx);

                        string[] prefKeyIndex = model_.GetPrefKeyIndex();
                        // Persisted immediately so the choice survives leaving the screen.
                        PlayerPrefs.SetInt(prefKeyIndex[_viewIdx], party.Current);
                    };

                    view_.onClickBoost = (value) =>
                    {
                        // Turning boost off needs no confirmation; turning it on requires OK in
                        // the dialog (button index 1).
                        if (value)
                        {
                            view_.IsBoost = false;
                        }
                        else
                        {
                            // Cancel leaves boost off; only button index 1 (Ok) turns it on.
                            new Common.UI.Dialog.Control(Manager.GetText("battle_party_btn_boost"), Manager.GetText("battle_party_boost_msg"), null, (_idx) =>
                            {
                                if (_idx == 1)
                                {
                                    view_.IsBoost = true;
                                }
                            }, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Cancel, Common.UI.Dialog.Button.Ok);
                        }
                    };

                    view_.onBoostLock = () =>
                    {
                        // Boost is locked, so only the lock message appears.
                        Common.Context.DispLockMsg();
                    };

                    // Chat input is enabled only when its notice button is not already enabled.
                    if (!Game.Chat.Control.IsEnableNoticeBtn())
                        Game.Chat.Control.EnableControl();
                }

                /// <summary>
                /// Must pair with StartControl, which reassigns everything cleared here.
                /// </summary>
                public void StopControl()
                {
                    // Clears every handler set in StartControl so no input is handled while
                    // another scene or tutorial has control.
                    btnBack_.onClick = null;
                    view_.onBattle = null;
                    view_.onInfo = null;
                    view_.onClickDevil = null;
                    view_.onLongPressDevil = null;
                    view_.onInfo = null;
                    view_.onChange = null;
                    view_.onClickSummoner = null;
                    view_.onLongPressSummoner = null;
                    view_.onClickBook = null;
                    view_.onClickPartyIndex = null;
                    view_.onClickBoost = null;

                    // Stops chat input along with the screen's own handlers.
                    Game.Chat.Control.DisableControl();
                }

                public void OnEnd()
                {
                }

                /// <summary>
                /// チュートリアル終了
                /// </summary>
                /// <param name="tag"></param>
                public void OnTutorial(string tag)
                {
                    // Closes the drama view before reporting, so it is gone whatever follows.
                    ViewOnDrama.End();
                    // Sent with no callbacks, so the code continues at once without waiting for
                    // the server reply.
                    TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, false, null, null, 0);
                    // The id is read just above, before igt is cleared, so the report carries the
                    // right tutorial.
                    model_.igt = null;

                    // 被ってる悪魔を退避
                    Http.Devil.SCDevil[] devils = null;
                    // Same duplicate check as the battle handler, and again skipped when either
                    // slot is null.
                    if (model_.battleParties[0] != null && model_.battleParties[1] != null)
                        devils = System.Array.FindAll(model_.battleParties[0].Devils, _devil => _devil == null ? false : System.Array.Exists(model_.battleParties[1].Devils, __devil => __devil == null ? false : __devil.uniq == _devil.uniq));

                    if (null != devils && 0 < devils.Length)
                    {
                        scene_.OnAddScene("Party.Duplicate", new Party.Duplicate.Argument(devils));
                        return;
                    }

                    // パーティ未登録判定
                    bool isNoPartyDevil = true;
                    for (int i = 0; i < model_.battleParties.Length; ++i)
                    {
                        if (model_.battleParties[i] == null) continue;
                        for (int j = 0; j < model_.battleParties[i].Devils.Length; ++j)
                        {
                            if (model_.battleParties[i].Devils[j] == null) continue;
                            isNoPartyDevil = false;
                            break;
                        }
                    }
                    if (isNoPartyDevil)
                    {
                        new Common.UI.Dialog.Control(null, Manager.GetText("battle_party_empty"), null, null, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
                        return;
                    }

                    // NoReturn with clearStack and unload: the dungeon replaces the whole scene
                    // stack.
                    Sys.Scene.Attribute sa = Sys.Scene.Attribute.NoReturn;
                    sa.clearStack = true;
                    sa.unload = true;
                    sa.wipe = Sys.Scene.Wipe.Battle;
                    var stageFloor = model_.FloorNum;
                    // Uses the eight-argument form, without boost or drop settings.
                    sa.arg = new Dungeon.Argument(model_.MainPartySummoner, model_.SubPartySummoner, model_.MainPartyIndex, model_.SubPartyIndex, model_.AreaID, stageFloor, 0, false);
                    scene_.OnNextScene("Dungeon", sa);
                }

                /// <summary>
                /// Removes the multi-edit tutorial highlight before the end is reported.
                /// </summary>
                void OnEditMultiTutorialEnd(bool isSkip)
                {
                    view_.SetTutEditMulti(false);
                    TutorialEnd(isSkip);
                }

                /// <summary>
                /// Reads model_.igt.id but leaves igt set.
                /// </summary>
                void TutorialEnd(bool isSkip)
                {
                    // Input stays disabled until the server confirms the tutorial end; on failure
                    // the game returns to the title.
                    StopControl();

                    // Success restores the handlers; the error callback ignores its argument and
                    // goes back to the title.
                    TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, isSkip, () =>
                    {
                        StartControl();
                    }, (_) =>
                    {
                        Common.Static.ReturnTitle();

                    });
                }

                /// <summary>
                /// Reached from the battle handler, either directly or through the OK button of the
                /// storage warning.
                /// </summary>
                private void MoveDungeon()
				{
                    Sys.Scene.Attribute sa = Sys.Scene.Attribute.NoReturn;
                    sa.clearStack = true;
                    sa.unload = true;
                    sa.wipe = Sys.Scene.Wipe.Battle;
                    var stageFloor = model_.FloorNum;

                    // Unlike the tutorial path, this passes the boost state and drop flags.
                    Dungeon.Argument arg = new Dungeon.Argument(model_.MainPartySummoner, model_.SubPartySummoner, model_.MainPartyIndex, model_.SubPartyIndex, model_.AreaID, stageFloor, 0, false, 5, view_.IsBoost);
                    // Passes the two flags set by the battle handler to the dungeon argument.
                    arg.SetDrop(isMagatamaDrop, isDevilTalk);
                    sa.arg = arg;

                    // Clears the scene stack and unloads, so this screen ends here.
                    scene_.OnNextScene("Dungeon", sa);
                }
            }
        }
    }
}
