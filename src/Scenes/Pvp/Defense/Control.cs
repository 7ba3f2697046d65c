/*
 * Controls the Pvp defense party formation screen. OnStart opens the main menu, builds the
 * background, view, info panel and back button once, and runs any tutorial step. StartControl
 * either shows the same-devil warning or wires the callbacks; each edit path increases the model's
 * edit count before opening its sub-scene. Leaving by back, main menu or defense test goes through
 * SetDefenseParty: it rejects an empty party, stops control, sends an edited party from a
 * coroutine, and runs the next action only if the send does not fail. The tutorial step shares the
 * static Pvp.Model.igt_defense_party_suffix with the Pvp control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Chat;
using Peltevex.Game.Drama;
using Peltevex.Game.Edit;
using Peltevex.Game.Edit.Defense;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Party;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Party;
using Peltevex.Http.Pvp;
using Peltevex.Http.Summoner;
using Peltevex.Http.SummonerSkill;
using Peltevex.Scenes.Dialog;
using Peltevex.Scenes.Pvp.Briefing;
using Peltevex.Scenes.SummonerSimple;
using Peltevex.Scenes.SummonerSkillSimple;
using Peltevex.Sys.Scene;
using TALVORA.uGUI;
using TALVORA.Text;

namespace Peltevex.Scenes.Pvp.Defense
{
    /// <summary>
    /// 防衛ミッション神姫選択コントロールクラス.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// シーン情報.
        /// </summary>
        private Scene scene_;

        /// <summary>
        /// モデル.
        /// </summary>
        private Model model_;

        /// <summary>
        /// This is the Defense Connect, with the party-set and party requests.
        /// </summary>
        private Connect connect_ = new Connect();

        /// <summary>
        /// ビュー.
        /// </summary>
        private DefenseView view_;

        private ButtonBack btnBack_;

        /// <summary>
        /// メインメニュー.
        /// </summary>
        private Game.MainMenu.Control mainMenu;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Control()
        {

        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// 開始処理.
        /// </summary>
        public void OnStart()
        {
            // The menu handle is kept so StartControl can hook its scene-change event and
            // OnDestroy can unhook it.
            mainMenu = Game.MainMenu.Control.Open(Game.MainMenu.Scene.None, null);

            // The view is built only on the first OnStart; chat is created on every call.
            if (view_ == null)
            {
                BG.Create();
                view_ = DefenseView.Create(model_.Party);
                _ = InfoView.Create(TALVORA.Text.Manager.GetText("pvp_defense_msg"), "defense");
                btnBack_ = ButtonBack.Create(view_.transform);
            }
            _ = Game.Chat.Control.Create(Game.Chat.Scene.Normal);


            SetInGameTutorial();
        }


        /// <summary>
        /// 操作を開始する.
        /// </summary>
        public void StartControl()
        {
            // While the flag is set, only the warning dialog is added and no callbacks are wired.
            // Clearing it first lets a later StartControl wire them.
            if (model_.InvalidSameDevil)
            {
                model_.InvalidSameDevil = false;
                Scenes.Dialog.Argument dlgArg = new Scenes.Dialog.Argument(null, TALVORA.Text.Manager.GetText("pvp_same_devil"), Common.UI.Dialog.Size.S, null, Common.UI.Dialog.Button.Ok);
                scene_.OnAddScene("Dialog", dlgArg);
            }
            else
            {
                btnBack_.onClick = delegate ()
                {
                    // Back saves through SetDefenseParty first; an empty party stops it at a
                    // dialog.
                    SetDefenseParty(() => scene_.OnBackScene());
                };
                view_.onClickSummoner = OnClickSummoner;
                view_.onLongPressSummoner = delegate (SCSummoner summoner)
                {
                    if (summoner == null)
                    {
                        return;
                    }
                    scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(summoner, string.Empty));
                };
                view_.onLongPressDevil = delegate (SCDevil devil, Game.Party.Model.Party party)
                {
                    if (devil == null)
                    {
                        return;
                    }
                    Sys.Scene.Attribute arg = Sys.Scene.Attribute.Backable;
                    // The devil detail scene gets the uniq ids of the party's non-empty slots,
                    // along with the party index.
                    arg.arg = new Scenes.Devil.Argument(devil.uniq, Game.DevilList.Model.GetUniqIds(System.Array.FindAll(party.Devils, t => t != null)), model_.PartyIndex, true, null, false, null, false);
                    model_.AddEditCount();
                    scene_.OnNextScene("Devil", arg);
                };

                view_.onClickDevil = delegate (int idx, SCDevil devil)
                {
                    // An empty slot is sent as selection 0.
                    long selected = 0;
                    if (devil != null)
                    {
                        selected = devil.uniq;

                    }
                    model_.AddEditCount();

                    // The selection scene gets the raw party at PartyIndex, the clicked slot and
                    // the current edit count.
                    SCParty party = model_.SCParties[model_.PartyIndex];
                    Sys.Scene.Attribute _arg = Sys.Scene.Attribute.Backable;
                    DefenseDevilSelect.Argument selectArg = new DefenseDevilSelect.Argument(idx, party, selected, TALVORA.Text.Manager.GetText("devil_select_msg"), model_.EditCount);
                    selectArg.isVisibleMenu = false;
                    _arg.arg = selectArg;
                    scene_.OnNextScene("Pvp.DefenseDevilSelect", _arg);
                };
                // Devil skill presses are ignored.
                view_.onClickDevilSkill = delegate (Http.DevilSkill.SCBD _sbd)
                {
                    return;
                };

                view_.onClickSummonerSkill = delegate (Http.SummonerSkill.SCBD _sbd)
                {
                    scene_.OnAddScene("SummonerSkillSimple", new SummonerSkillSimple.Argument(model_.Party.summoner.lineup, _sbd));
                };

                view_.onClickDefenseTest = () =>
                {

                    //エディット情報操作回数インクリメント.
                    model_.AddEditCount();
                    //変更差分情報を送信し、変更パーティを作成
                    SetDefenseParty(() =>
                    {
                        // After a successful save, a party fetch opens Briefing with the current
                        // defense party as the opponent. StartControl runs after the reply either
                        // way.
                        StopControl();

                        connect_.RequestParty(0, 0, (_res, _res_code) =>
                        {
                            if (_res != null)
                            {
                                Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);
                                var param = new Scenes.Pvp.Briefing.Argument.DefenseParty()
                                {
                                    devils = model_.Party.Devils,
                                    summoner = model_.Party.summoner,
                                    user_name = TALVORA.Text.Manager.GetText("pvp_defense_deck_name")
                                }; 
                                Sys.Scene.Attribute arg = Sys.Scene.Attribute.Backable;
                                arg.arg = new Scenes.Pvp.Briefing.Argument(model_.arg.player, _res, param);
                                //防衛デッキで挑戦
                                scene_.OnNextScene("Pvp.Briefing", arg);
                            }
                            StartControl();
                        });
                    });
                };

                //メインメニュー押下
                //　変更情報を送信、送信がエラーにならない場合は、 シーンチェンジ
                mainMenu.onBeginChangeScene = () =>
                {
                    //エディット情報操作回数インクリメント.
                    model_.AddEditCount();
                    //変更差分情報を送信し、変更パーティを作成
                    SetDefenseParty(() =>
                    {
                        // The menu changes scene only once the save has finished without error.
                        mainMenu.ExecClickScene();
                    });

                };
                mainMenu.EnableEventsCheck();

                Game.Chat.Control.EnableControl();

            }
        }

        /// <summary>
        /// 操作を停止する.
        /// </summary>
        public void StopControl()
        {
            // Clears the view callbacks and the menu hook. End calls this first, so input does
            // nothing while a save is in flight.
            btnBack_.onClick = null;
            view_.onClickSummoner = null;
            view_.onClickDefenseTest = null;
            view_.onLongPressSummoner = null;
            view_.onLongPressDevil = null;
            view_.onClickDevil = null;
            view_.onClickDevilSkill = null;
            view_.onClickSummonerSkill = null;
            mainMenu.onBeginChangeScene = null;
            Game.MainMenu.Control.Stop();
            Game.Chat.Control.DisableControl();
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// 防衛ミッション選択の決定
        /// </summary>
        /// <returns></returns>
        public bool CheckDefenseParty()
        {
            Model.CheckPartyResponse check;
            // Only the EmptyParty result is rejected, with a dialog; any other result passes.
            if ((check = model_.CheckParty()) == Model.CheckPartyResponse.EmptyParty)
            {
                Scenes.Dialog.Argument dlgArg = new Scenes.Dialog.Argument(null, TALVORA.Text.Manager.GetText("pvp_empty_party"), Common.UI.Dialog.Size.S, null, Common.UI.Dialog.Button.Ok);
                scene_.OnAddScene("Dialog", dlgArg);
                return false;
            }
            return true;

        }

        /// <summary>
        /// When the check fails, endAction never runs and control is left as it was.
        /// </summary>
        public void SetDefenseParty(Action endAction)
        {
            if (CheckDefenseParty())
            {
                StartCoroutine(End(() =>
                {
                    endAction?.Invoke();
                }
                ));
            }
        }

        /// <summary>
        /// If the party was not edited, endAction runs at once and control stays stopped. On a save
        /// error, control is restored and endAction is skipped.
        /// </summary>
        private IEnumerator End(Action endAction)
        {
            StopControl();

            bool done = false;
            bool error = false;
            //通信により編成内容が変更されている場合は、シーンチェンジ前に先に送信。
            if (model_.IsEditParty())
            {
                Game.Party.Model.Party party = model_.Party;
                // Empty slots stay 0, so each id keeps its slot position. For example, [A, null,
                // B] becomes [A.uniq, 0, B.uniq].
                var devils = new long[party.Devils.Length];
                for (int i = 0; i < party.Devils.Length; i++)
                {
                    if (party.Devils[i] != null)
                    {
                        devils[i] = party.Devils[i].uniq;
                    }
                }

                // Each of the three code ranges sets done, so the wait below ends once the
                // callback runs.
                connect_.RequestPvpDefensePartySet(party.summoner.uniq, devils, delegate (PvpDefensePartySetResponse res, int res_code)
                {
                    //サーバエラー
                    if (res_code > 0)
                    {
                        done = true;
                        error = true;
                    }
                    //送信成功。
                    else if (res_code == 0)
                    {
                        done = true;
                    }
                    else
                    {
                        done = true;
                        error = true;
                        //FORCE_LOGOUTエラー時はタイトルに戻る。
                        Peltevex.Common.Static.ReturnTitle();
                    }
                });

                //結果待ち
                while (!done)
                {
                    yield return null;
                }

                //エラーだった場合は、再度操作を有効化して終了。
                if (error)
                {
                    //操作を戻す。
                    StartControl();
                    yield break;
                }
            }
            endAction?.Invoke();
        }

        /// <summary>
        /// サマナーボタン押下時の処理.
        /// </summary>
        /// <param name="summoner">サマナー.</param>
        private void OnClickSummoner(SCSummoner summoner)
        {
            //クリック時に該当のサマナーがない場合はいたしません。
            if (summoner == null) return;
            // Even a summoner press is blocked while the party is empty. Otherwise the summoner
            // list opens with every summoner, the current uniq, the edit count and igt.
            if (CheckDefenseParty())
            {
                //エディット情報操作回数インクリメント.
                model_.AddEditCount();

                Sys.Scene.Attribute arg = Sys.Scene.Attribute.Backable;
                arg.arg = new DefenseSummonerList.Argument(model_.SCSummoners, summoner.uniq, model_.EditCount, model_.igt);
                scene_.OnNextScene("Pvp.DefenseSummonerList", arg);
            }
        }

        private void SetInGameTutorial()
        {
            // Without a tutorial in the model there is nothing to show.
            if (model_.igt == null) return;

            var id = model_.igt.id;

            switch (id)
            {
                case 462: // 防衛デッキ編成チュートリアル
                    // Before a summoner result is set, drama "002" runs and then opens the
                    // summoner list. Afterwards, "004" runs and then ends the tutorial. The shared
                    // suffix is set to 2 or 4 to match.
                    if (!model_.isResultSetSummoner)
                    {
                        view_.SetTutorialArenaDefenseFormation(true); // マスクかける
                        _ = ViewOnDrama.Create(model_.igt, "002", (is_skip) =>
                        {
                            Pvp.Model.igt_defense_party_suffix = 2;
                            view_.SetTutorialArenaDefenseFormation(false);
                            OnClickSummoner(model_.Party.summoner);
                        }, null, null, false, Layer.Overlay, false);
                    }
                    else
                    {
                        view_.SetTutorialDefenseTest(true);
                        _ = ViewOnDrama.Create(model_.igt, "004", (is_skip) =>
                        {
                            Pvp.Model.igt_defense_party_suffix = 4;
                            view_.SetTutorialDefenseTest(false);
                            TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, false, null, null, 0L);
                        }, null, null, false, Layer.Overlay, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// デストロイ.
        /// </summary>
        private void OnDestroy()
        {
            // The menu hook holds delegates into this control, so it is cleared when the control
            // is destroyed.
            mainMenu.onBeginChangeScene = null;
        }
    }
}
