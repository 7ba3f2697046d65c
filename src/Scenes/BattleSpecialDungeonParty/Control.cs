/*
 * Drives the party screen shown before a special-dungeon battle. It restores the last-used one or
 * two parties from PlayerPrefs, builds the view once, and routes each view event to a scene
 * change, an overlay or a dialog. Scene calls OnStart, then StartControl to hook the view
 * callbacks, and StopControl to unhook most of them; the tutorial end path stops control and
 * restarts it around a server call. Starting a battle passes a duplicate-devil check, an
 * empty-party check and an optional magatama confirmation before MoveBattle sends the entry
 * request. A successful entry switches to the Load scene, which carries the battle argument
 * onward, while a positive error code restarts control.
 */
using System;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.AutoPlay;
using Peltevex.Game.Chat;
using Peltevex.Game.Drama;
using Peltevex.Game.Party;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Summoner;
using Peltevex.Scenes.BattleDevilSelect;
using Peltevex.Scenes.BattlePartyInfo;
using Peltevex.Scenes.BattlePartySelect;
using Peltevex.Scenes.Boost;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.Party.Duplicate;
using Peltevex.Scenes.SummonerSimple;
using Peltevex.Sys.Scene;
using TALVORA.Http;
using TALVORA.Text;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Scenes.Devil;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Game.Notifications;
using Dialog = Peltevex.Common.UI.Dialog;
using Attribute = Peltevex.Sys.Scene.Attribute;
using SCDevil = Peltevex.Http.Devil.SCDevil;
using SCHelper = Peltevex.Http.Party.SCHelper;
using SCParty = Peltevex.Http.Party.SCParty;

namespace Peltevex.Scenes.BattleSpecialDungeonParty
{
    /// <summary>
    /// コントローラ.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Owning scene; every back action, scene change and added overlay is delegated to it.
        /// </summary>
        private Scene scene_ = null;
        /// <summary>
        /// Holds the quest, the owned parties, the chosen battle parties and the limits that
        /// OnStart and the view callbacks read and update.
        /// </summary>
        private Model model_ = null;
        /// <summary>
        /// Created in OnStart only while null, so a later OnStart with a view already present
        /// counts as a re-entry and only refreshes notifications.
        /// </summary>
        private View view_ = null;
        /// <summary>
        /// Created together with the view; its click is hooked in StartControl and cleared in
        /// StopControl.
        /// </summary>
        private ButtonBack btnBack_ = null;

        // マガタマドロップの存在
        private bool isMagatamaDrop = false;

        // 悪魔の会話の存在
        private bool isDevilTalk = false;

        /// <summary>コンストラクタ.</summary>
        public Control()
        {
        }
        /// <summary>初期化.</summary>
        public void OnInit()
        {
        }

        /// <summary>開始.</summary>
        public void OnStart()
        {
            // メインメニュー表示
            Peltevex.Game.MainMenu.Control.Open(Game.MainMenu.Scene.Map, null);

            Game.Chat.Control.Create(Game.Chat.Scene.Normal);

            // Keys depend on the quest's party count and category; for example pty 2 with category
            // 5 gives QuestMagatamaParty2_1 and QuestMagatamaParty2_2, and the index keys put Idx
            // after the prefix.
            string[] partyKey = model_.GetPrefKeySummoner(model_.Quest.pty, model_.Quest.ctgr);
            string[] indexKey = model_.GetPrefKeyIndex(model_.Quest.pty, model_.Quest.ctgr);
            // Only party counts 1 and 2 are handled here; for any other pty, battleParties is left
            // as it was.
            switch (model_.Quest.pty)
            {
                case 1:
                    {
                        // The saved summoner id defaults to 0 when nothing was stored, and
                        // Array.Find then returns null unless a party's summoner id is 0, which
                        // leads to the fallback below.
                        int id = PlayerPrefs.GetInt(partyKey[0], 0);
                        model_.battleParties = new Game.Party.Model.Party[1];
                        model_.battleParties[0] = Array.Find(model_.Parties, (Game.Party.Model.Party t) => { return (t.summoner.id == id); });
                        if (model_.battleParties[0] == null)
                        {
                            // Falls back to the first owned party when no party matches the saved
                            // summoner, for example because the party list changed.
                            model_.battleParties[0] = model_.Parties[0];
                        }

                        if (model_.battleParties[0] != null)
                        {
                            // Restores which of the summoner's party slots was selected,
                            // defaulting to 1. Both values are then written back, so the keys hold
                            // the resolved choice even when the fallback was used.
                            model_.battleParties[0].Current = PlayerPrefs.GetInt(indexKey[0], 1);
                            PlayerPrefs.SetInt(partyKey[0], model_.battleParties[0].summoner.id);
                            PlayerPrefs.SetInt(indexKey[0], model_.battleParties[0].Current);
                        }
                    }
                    break;
                case 2:
                    {
                        // Two slots, each restored from its own summoner and index key pair.
                        model_.battleParties = new Game.Party.Model.Party[2];

                        int id = PlayerPrefs.GetInt(partyKey[0], 0);
                        model_.battleParties[0] = Array.Find(model_.Parties, (Game.Party.Model.Party t) => { return (t.summoner.id == id); });
                        // Unlike the single-party case, the fallback first checks that enough
                        // owned parties exist and leaves the slot null otherwise.
                        if (model_.battleParties[0] == null && model_.Parties.Length >= 1)
                        {
                            model_.battleParties[0] = model_.Parties[0];
                        }

                        if (model_.battleParties[0] != null)
                        {
                            model_.battleParties[0].Current = PlayerPrefs.GetInt(indexKey[0], 1);
                            PlayerPrefs.SetInt(partyKey[0], model_.battleParties[0].summoner.id);
                            PlayerPrefs.SetInt(indexKey[0], model_.battleParties[0].Current);
                        }

                        // The second slot repeats the restore with the second key pair and falls
                        // back to the second owned party.
                        id = PlayerPrefs.GetInt(partyKey[1], 0);
                        model_.battleParties[1] = Array.Find(model_.Parties, (Game.Party.Model.Party t) => { return (t.summoner.id == id); });
                        if (model_.battleParties[1] == null && model_.Parties.Length >= 2)
                        {
                            model_.battleParties[1] = model_.Parties[1];
                        }

                        if (model_.battleParties[1] != null)
                        {
                            model_.battleParties[1].Current = PlayerPrefs.GetInt(indexKey[1], 1);
                            PlayerPrefs.SetInt(partyKey[1], model_.battleParties[1].summoner.id);
                            PlayerPrefs.SetInt(indexKey[1], model_.battleParties[1].Current);
                        }
                    }
                    break;
            }

            // The background, view, resource bar, info panel and back button are built only on the
            // first OnStart.
            if (view_ == null)
            {
                BG.Create();

                // The view receives the battle parties, quest context, helper, limits and
                // notifications; it can receive null slots in battleParties when no party was
                // found.
                view_ = View.Create(model_.battleParties, model_.Dungeon, model_.Quest,
                    model_.Helper, model_.LimitGrade, model_.LimitRaces, model_.Notification_list);

                ResourceView.Create(ResourceView.TrsType.DevilBuster, view_.transform);

                InfoView.Create(TALVORA.Text.Manager.GetText("battle_party_msg"), "battle_special_dungeon_party");
                btnBack_ = ButtonBack.Create(view_.transform);

                // Lock id 48 decides whether the party index selector is made active.
                bool locked = Context.IsLock(48);
                view_.SetActivePartyIndex(!locked);

                // An in-game tutorial id, taken from the argument or from the party response,
                // selects which drama to overlay; ids other than the three below show no drama.
                if (model_.igt != null)
                {
                    switch (model_.igt.id)
                    {
                        // For tutorial 451, the drama's finish callback ends the tutorial with no
                        // follow-up callbacks and clears igt so it does not replay. It then calls
                        // onBattle with the quest, the same handler the battle button uses, if
                        // StartControl has set it by then.
                        case 451:
                            view_.SetTutSecret(true);
                            ViewOnDrama.Create(model_.igt, "006", (bool is_skip) =>
                            {
                                view_.SetTutSecret(false);
                                TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, false, null, null, 0);
                                model_.igt.id = 0;
                                model_.igt = null;

                                if (view_.onBattle != null)
                                {
                                    view_.onBattle(model_.Quest);
                                }
                            });
                            break;
                        // Tutorials 454 and 205 finish through TutorialEnd, which stops control
                        // until the server acknowledges the end.
                        case 454:
                            view_.SetTutAuto(true);
                            ViewOnDrama.Create(model_.igt, "001", OnAutoPlayTutorialEnd);
                            break;
                        case 205:
                            view_.SetTutEditMulti(true);
                            ViewOnDrama.Create(model_.igt, "001", OnEditMultiTutorialEnd);
                            break;
                    }
                }
            }
            else if (model_.Notification_list != null && model_.Notification_list.Length > 0)
            {
                // On re-entry the existing view only receives the current notification list, and
                // only when it is non-empty.
                view_.SetNotification(model_.Notification_list);
            }
        }

        /// <summary>操作開始.</summary>
        public void StartControl()
        {
            // Back delegates to the scene, whose OnBackScene returns the current helper as the
            // result.
            btnBack_.onClick = () =>
            {
                scene_.OnBackScene();
            };

            // Battle start passes three gates in order: duplicate devils across the two parties,
            // an empty party, then the magatama-full confirmation. MoveBattle is reached only
            // after all three pass.
            view_.onBattle = (SCQuestSpecialDungeon quest) =>
            {
                SCDevil[] foundDevils = null;
                // The duplicate check runs only for a two-party quest with both slots filled;
                // otherwise foundDevils stays null and the check passes.
                if (model_.battleParties.Length == 2 && model_.battleParties[0] != null && model_.battleParties[1] != null)
                {
                    // Collects the party-0 devils whose uniq also appears in party 1, skipping
                    // empty slots on both sides. For example, if both parties hold uniq 42, that
                    // devil is returned and the battle does not start.
                    foundDevils = Array.FindAll(model_.battleParties[0].Devils, (SCDevil _devil) =>
                    {
                        if (_devil == null)
                        {
                            return false;
                        }

                        bool noUniq = Array.Exists(model_.battleParties[1].Devils, (SCDevil __devil) =>
                        {
                            if (__devil == null)
                            {
                                return false;
                            }
                            return __devil.uniq == _devil.uniq;
                        });
                        // True when the same uniq sits in party 1, so FindAll keeps this devil.
                        return noUniq;
                    });
                }

                // Any shared devil opens the Party.Duplicate screen with the list instead of
                // starting the battle.
                if (foundDevils != null && foundDevils.Length > 0)
                {
                    // 悪魔が重複する場合は重複画面を表示
                    scene_.OnAddScene("Party.Duplicate", new Scenes.Party.Duplicate.Argument(foundDevils));
                }
                else
                {
                    // Returns true if any slot is null or holds only null devils. For example,
                    // with party 0 holding one devil and party 1 all empty, p = 1 leaves f true
                    // and the OR makes the result true.
                    Func<bool> IsEmptyDevil = () =>
                    {
                        bool flg = false;
                        for (int p = 0; p < model_.battleParties.Length; ++p)
                        {
                            bool f = true;
                            if (model_.battleParties[p] != null)
                            {
                                for (int i = 0; i < model_.battleParties[p].Devils.Length; ++i)
                                {
                                    if (model_.battleParties[p].Devils[i] != null)
                                    {
                                        f = false;
                                        break;
                                    }
                                }
                            }
                            flg |= f;
                        }

                        return flg;
                    };
                    // An empty party only shows a close-only dialog, and the battle does not
                    // start.
                    if (IsEmptyDevil())
                    {
                        new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("battle_party_empty"), null, null, Common.UI.Dialog.Size.S, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
                    }
                    else
                    {
                        //マガタマコンプリートのチェック
                        string msg = "";

                        //マガタマドロップが存在する判定
                        isMagatamaDrop = true;

                        // Only category 5, the one GetPrefKeyPrefix maps to the magatama key, adds
                        // a warning, and only when the magatama count is full.
                        if (model_.Quest.ctgr == 5 && model_.IsMagatamaMax)
                        {
                            msg += TALVORA.Text.Manager.GetText("quest_magatama_full");
                        }

                        // With a warning, the battle starts only from the OK button, which closes
                        // the dialog and calls MoveBattle; Close only dismisses it.
                        if (msg != "")
                        {
                            Common.UI.Dialog.Button[] b = new Common.UI.Dialog.Button[2];
                            b[0] = Common.UI.Dialog.Button.Close;
                            b[1] = new Common.UI.Dialog.Button();
                            b[1].size = ButtonCommon.Size.Medium;
                            b[1].color = ButtonCommon.Color.Yellow;
                            b[1].text = TALVORA.Text.Manager.GetText("common_ok");
                            b[1].isClose = true;
                            b[1].onClick = () =>
                            {
                                MoveBattle(quest);
                            };
                            new Common.UI.Dialog.Control(null, msg, null, null, Common.UI.Dialog.Size.Auto, b);
                        }
                        else
                        {
                            MoveBattle(quest);
                        }
                    }
                }
            };

            // Under lock 3 the lock message replaces the action. Otherwise BattlePartySelect opens
            // for view slot idx and the tapped summoner, and the scene's ReceiveResult for its
            // result saves the new choice to PlayerPrefs.
            view_.onChange = (int idx, Game.Party.Model.Party party) =>
            {
                if (Context.IsLock(3))
                {
                    Context.DispLockMsg();
                    return;
                }
                Attribute attr = Attribute.Backable;
                attr.arg = new Scenes.BattlePartySelect.Argument(
                                idx,
                                party.summoner.id,
                                model_.SCParties,
                                model_.SCSummoners,
                                null,
                                null,
                                model_.IsMagatamaMax,
                                model_.IsCardMax,
                                0,
                                null);
                scene_.OnNextScene("BattlePartySelect", attr);
            };
            // Party info opens as an added scene over this one rather than replacing it.
            view_.onInfo = (Game.Party.Model.Party party) =>
            {
                scene_.OnAddScene("BattlePartyInfo",
                                  new Scenes.BattlePartyInfo.Argument(party.summoner));
            };

            // Also blocked by lock 3. An empty slot passes devilId 0. The main and sub party
            // records are looked up by summoner id and stay null for a missing slot, and the
            // quest's limit type, summoner ids, grade and races are passed to the selection
            // screen.
            view_.onClickDevil = (int pos, int summoner, SCDevil devil) =>
            {
                if (Context.IsLock(3))
                {
                    Context.DispLockMsg();
                    return;
                }

                long devilId = 0;
                if (devil != null)
                {
                    devilId = devil.uniq;
                }

                SCParty mainparty = null;
                SCParty subparty = null;
                if (model_.battleParties != null)
                {
                    if (model_.battleParties.Length > 0 && model_.battleParties[0] != null)
                    {
                        mainparty = model_.GetSCParty(model_.battleParties[0].summoner.id);
                    }
                    if (model_.battleParties.Length > 1 && model_.battleParties[1] != null)
                    {
                        subparty = model_.GetSCParty(model_.battleParties[1].summoner.id);
                    }
                }
                Attribute attr = Attribute.Backable;
                attr.arg = new Scenes.BattleDevilSelect.Argument(model_.SCParties,
                                                                 model_.SCSummoners,
                                                                 pos,
                                                                 mainparty,
                                                                 subparty,
                                                                 summoner,
                                                                 devilId,
                                                                 TALVORA.Text.Manager.GetText("devil_select_msg"),
                                                                 null,
                                                                 null,
                                                                 0,
                                                                 0,
                                                                 model_.IsMagatamaMax,
                                                                 model_.IsCardMax,
                                                                 true,
                                                                 model_.LimitType,
                                                                 model_.LimitSummonerIds,
                                                                 model_.LimitGrade,
                                                                 model_.LimitRaces);
                scene_.OnNextScene("BattleDevilSelect", attr);
            };
            // A long press on an empty slot does nothing; otherwise the devil detail scene opens
            // with the uniq ids of the party's non-null devils in slot order.
            view_.onLongPressDevil = (SCDevil devil, Game.Party.Model.Party party) =>
            {
                if (devil == null)
                {
                    return;
                }
                Attribute attr = Attribute.Backable;
                SCDevil[] devils = Array.FindAll(party.Devils, (SCDevil t) => { return (t != null); });
                attr.arg = new Scenes.Devil.Argument(devil.uniq,
                                                     Game.DevilList.Model.GetUniqIds(devils),
                                                     -1,
                                                     true,
                                                     null,
                                                     false,
                                                     null,
                                                     false);
                scene_.OnNextScene("Devil", attr);
            };

            // A tap and a long press on a summoner open the same simple summoner overlay.
            view_.onClickSummoner = (SCSummoner summoner) =>
            {
                scene_.OnAddScene("SummonerSimple",
                                  new Scenes.SummonerSimple.Argument(summoner));
            };

            view_.onLongPressSummoner = (SCSummoner summoner) =>
            {
                scene_.OnAddScene("SummonerSimple",
                                  new Scenes.SummonerSimple.Argument(summoner));
            };

            // The helper view uses the friend's user id and the helper devil's uniq, with all
            // flags false.
            view_.onHelper = (SCHelper helper) =>
            {
                scene_.OnAddScene("DevilSimple",
                                  new Scenes.DevilSimple.Argument(helper.friend.user_id, helper.friend.helper.uniq, false, false, false, false));
            };

            // Quest devils are shown with user id 0 and the first flag true, unlike the helper
            // view.
            view_.onQuestDevil = (SCDevil devil) =>
            {
                scene_.OnAddScene("DevilSimple",
                                  new Scenes.DevilSimple.Argument(0, devil.uniq, true, false, false, false));
            };

            // When value is true, auto is turned off directly; otherwise the settings overlay
            // opens and IsAuto becomes whatever value it reports on close.
            view_.onAuto = (bool value) =>
            {
                if (value == true)
                {
                    view_.IsAuto = false;
                }
                else
                {
                    SettingView s = SettingView.Create("battle_special_dungeon_party", TALVORA.uGUI.Layer.Overlay);
                    s.onClosed = (bool _value) =>
                    {
                        view_.IsAuto = _value;
                    };
                }
            };

            view_.onAutoLock = () =>
            {
                Context.DispLockMsg();
            };

            // Boost opens as an overlay with the quest's talk flag; its result is merged into the
            // notifications by the scene.
            view_.onClickBook = () =>
            {
                scene_.OnAddScene("Boost",
                                  new Scenes.Boost.Argument(true, model_.Quest.is_talk));
            };

            // Switches which of the summoner's party slots is used, redraws that view slot with
            // the limits, and persists the choice under the same index key that OnStart reads.
            view_.onClickPartyIndex = (int _viewIdx, int _partyIdx) =>
            {
                Game.Party.Model.Party party = model_.battleParties[_viewIdx];
                party.Current = _partyIdx;
                view_.RefreshDevils(model_.battleParties, _viewIdx, model_.LimitGrade, model_.LimitRaces);
                string[] indexKey = model_.GetPrefKeyIndex(model_.Quest.pty, model_.Quest.ctgr);
                PlayerPrefs.SetInt(indexKey[_viewIdx], party.Current);
            };

            // Chat control is enabled only when its notice button is not already enabled.
            if (!Game.Chat.Control.IsEnableNoticeBtn())
            {
                Game.Chat.Control.EnableControl();
            }

            if (!Game.Chat.Control.IsEnableNoticeBtn())
            {
                Game.Chat.Control.EnableControl();
            }
            // While auto play runs, the entry request is sent at once with the model's quest,
            // skipping the three battle gates in onBattle.
            if (Game.AutoPlay.Model.isAutoPlay)
            {
                MoveBattle(model_.Quest);
            }
        }

        /// <summary>操作終了.</summary>
        public void StopControl()
        {
            // Clearing these callbacks keeps view input from changing scenes while control is
            // stopped, for example while TutorialEnd waits for the server.
            btnBack_.onClick = null;
            view_.onBattle = null;
            view_.onClickDevil = null;
            view_.onLongPressDevil = null;
            view_.onChange = null;
            view_.onLongPressSummoner = null;
            view_.onHelper = null;
            view_.onQuestDevil = null;
            view_.onAutoLock = null;
            view_.onClickBook = null;
            view_.onClickPartyIndex = null;

            Game.Chat.Control.DisableControl();
        }
        /// <summary>終了.</summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// Sends the battle entry with the main and sub summoner ids and their slot indexes, which
        /// are 0 for a missing party, and the helper friend's user id, which is 0 when there is no
        /// helper.
        /// </summary>
        private void MoveBattle(SCQuestSpecialDungeon quest)
        {
            Scenes.Battle.Connect connect = new Scenes.Battle.Connect();
            int helper = (model_.Helper != null && model_.Helper.friend != null) ?
                model_.Helper.friend.user_id : 0;
            connect.RequestEntry(
                quest.id,
                model_.MainPartySummoner,
                model_.SubPartySummoner,
                model_.MainPartyIndex,
                model_.SubPartyIndex,
                helper,
                (Response _res, int _code, string _msg) =>
                {
                    // Only code 0 with a response proceeds to the battle; a positive code restarts
                    // control, and other codes do nothing here.
                    if (_code == 0 && _res != null)
                    {
                        // AP消費と情報の反映
                        var resultDevil = _res as BattleEntryResponse;
                        // Applies the resources returned with the entry to the player info, which
                        // is where the AP spend shows up.
                        if (resultDevil != null && resultDevil.resource != null)
                        {
	                        Game.PlayerInfo.Model.SetResource(resultDevil.resource);
                        }

                        // Auto play is created here when the view's toggle is on, and each entry
                        // made while auto play runs increments its counter.
                        if (view_.IsAuto == true)
                        {
                        	Game.AutoPlay.Control.Create(model_.IsCardMax, model_.IsMagatamaMax);
                        }

                        if (Game.AutoPlay.Model.isAutoPlay)
                        {
                            Game.AutoPlay.Model.AddCount();
                        }

                        // Battle is reached through Load. arg2 is the Battle scene's own
                        // attribute, with no return and no animation, and it is nested inside the
                        // Load argument.
                        Attribute arg2 = Attribute.NoReturnNoAnim;

                        // 裏隠しの判定
                        var flag = (model_.Quest.ctgr == 7) ? true : false;

                        // The flag before the last false is true only for category 7, the category
                        // GetPrefKeyPrefix maps to the secret key.
                        Scenes.Battle.Argument battleArg = new Scenes.Battle.Argument(_res, quest.id,
                                                                                       model_.AreaName,
                                                                                       model_.MainPartySummoner,
                                                                                       model_.SubPartySummoner,
                                                                                       helper,
                                                                                       false,
                                                                                       flag,
                                                                                       false,
                                                                                       model_.IsCardMax);
                        // The AP cost comes from the quest, and the drop flags come from this
                        // controller's fields; isMagatamaDrop is set in the onBattle path before
                        // MoveBattle.
                        battleArg.use_ap = quest.ap;
                        battleArg.SetDrop(isMagatamaDrop, isDevilTalk);
                        battleArg.SetQuest(quest.ctgr);
                        arg2.arg = battleArg;

                        BattleEntryResponse entry = _res as BattleEntryResponse;
                        // The Load step unloads the current scene, uses the battle wipe, and
                        // fetches the asset bundles derived from the entry response before
                        // changing to Battle with arg2.
                        Attribute loadAttr = Attribute.Backable;
                        loadAttr.unload = true;
                        loadAttr.wipe = Sys.Scene.Wipe.Battle;
                        loadAttr.arg = new Scenes.Load.Argument(
                                           Peltevex.Game.Load.Model.GetBattleAssetBundle(
                                               entry.btl_bd,
                                               entry.stage_name,
                                               entry.parties,
                                               entry.enemies,
                                               entry.enemy_src,
                                               entry.item,
                                               entry.helper,
                                               entry.smn_skl_support_list,
                                               null,
                                               null,
                                               null,
                                               false),
                                           "Battle",
                                           arg2);
                        scene_.OnNextScene("Load", loadAttr);
                    }
                    else if (_code > 0)
                    {
                        // エラーで先に進む場合はコントローラを復活
                        StartControl();
                    }
                },
                0,
                null,
                view_.IsAuto);
        }

        /// <summary>
        /// Hides the auto-play tutorial highlight, then runs the shared tutorial end sequence.
        /// </summary>
        private void OnAutoPlayTutorialEnd(bool isSkip)
        {
            view_.SetTutAuto(false);
            TutorialEnd(isSkip);
        }

        /// <summary>
        /// Hides the multi-edit tutorial highlight, then runs the shared tutorial end sequence.
        /// </summary>
        private void OnEditMultiTutorialEnd(bool isSkip)
        {
            view_.SetTutEditMulti(false);
            TutorialEnd(isSkip);
        }

        /// <summary>
        /// Stops control while the tutorial end is reported. Success restarts control, and failure
        /// returns to the title screen.
        /// </summary>
        private void TutorialEnd(bool isSkip)
        {
            StopControl();
            TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, isSkip,
                                                   () => { StartControl(); },
                                                   (int _) => { Common.Static.ReturnTitle(); });
        }

    }
}
