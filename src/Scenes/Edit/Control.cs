/*
 * Drives the party edit screen. OnStart opens the main menu on the party tab and creates chat; on
 * the first run it also builds the background, edit view, info banner and back button, then starts
 * the party edit tutorial. StartControl connects every view callback to model changes or scene
 * changes, and StopControl clears them, so view input does nothing between the two calls. Sliding
 * between parties uses this pair to block input until the slide finishes. The drama suffix that
 * Scene sets decides whether a tutorial tap opens devil selection ("002") or the drama's end
 * reports completion ("004").
 */
using System;
using UnityEngine;

using Http = Peltevex.Http;
using Peltevex.Sys.Sound;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Party;
using Peltevex.Game.Edit;
using Peltevex.Game.MainMenu;
using Peltevex.Scenes;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;
using Peltevex.Http.Party;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.SummonerSkill;
using Peltevex.Sys.Scene;
using Peltevex.Game.Drama;
using Peltevex.Http.Mission;

namespace Peltevex.Scenes.Edit
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private Model model_;

        private Game.Edit.View view_;
        private ButtonBack btnBack_;

        //初期化
        public void OnInit()
        {
            TALVORA.Common.Singleton<Context>.Instance.SetEnableClearCamera(true);
        } //開始

        public void OnStart()
        {
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party);

            //Chat の作成
            var ccInstance = Game.Chat.Control.Create(Game.Chat.Scene.Normal);

            //初回もタップしたら画面を遷移するように。
            if (this.view_ == null)
            {
                // Everything in this block runs only while view_ is null, so a later OnStart with
                // the view already built skips both the rebuild and the tutorial start.
                Game.Party.BG.Create();

                this.view_ = Game.Edit.View.Create(this.model_.Parties, this.model_.PartyIndex);
                Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("edit_msg"), "edit");

                this.btnBack_ = ButtonBack.Create(view_.transform);

                // パーティ変更が出来ないならば
                bool isNone = Common.Context.IsLock(Common.ContextInfo.Lock.Features.PARTY_INDEX);
                // The party number selector is usable only when the PARTY_INDEX feature is not
                // locked.
                this.view_.SetActivePartyIndex(!isNone);

                //チュートリアル
                if (Game.Tutorial.Utility.IsPlay(this.model_.igt, Server.Define.Tutorial.INGAME_PARTY_EDIT) == true)
                {
                    //ドラマで会話してる時はChatを非表示
                    Game.Chat.Control.SetActive(false);
                }

                Action<bool> tutorialEndCB = null;
                Action<string> tutorialTapCB = null;

                // Suffix "002" registers only the tap callback and "004" only the end callback;
                // any other suffix passes both as null.
                if (this.model_.igtDramaSuffix == "002")
                {
                    tutorialTapCB = this.OnTutorialTap; // チュートリアルのタップ時のコールバック
                }
                else if (this.model_.igtDramaSuffix == "004")
                {
                    tutorialEndCB = this.OnTutorialEnd; // チュートリアルが終わった時のコールバック
                }

                Game.Tutorial.Utility.Play(this.model_.igt, Server.Define.Tutorial.INGAME_PARTY_EDIT, this.model_.igtDramaSuffix, tutorialEndCB, tutorialTapCB);
            }

        }

        //コントロール開始
        public void StartControl()
        {
            //戻る
            this.btnBack_.onClick = () =>
            {
				scene_.OnBackScene();
            };

            //左にスライド(パーティ切り替え
            this.view_.onShiftBack = (int idx) =>
            {
                // Sliding back from the first party (idx -1) wraps around to the last one.
                if (idx < 0) idx = this.model_.Parties.Length - 1;

                this.model_.PartyIndex = idx;

                // Control stops before the slide so input is ignored while it animates; onSlided
                // restores control and then clears itself, so it fires once per slide.
                this.StopControl();
                this.view_.onSlided = () =>
                {
                    this.StartControl();
                    this.view_.onSlided = null;
                };
                this.view_.Change(this.model_.Parties, idx);
            }; // this.view_.onShiftBack

            //右にスライド(パーティ切り替え
            this.view_.onShiftNext = (int idx) =>
            {
                // Sliding forward past the last party wraps around to index 0.
                if (idx >= this.model_.Parties.Length) idx = 0;

                this.model_.PartyIndex = idx;

                this.StopControl();
                this.view_.onSlided = () =>
                {
                    this.StartControl();
                    this.view_.onSlided = null;
                };
                this.view_.Change(this.model_.Parties, idx);
            }; // this.view_.onShiftNext

            // 長押しで召喚士の簡易ステータス
            this.view_.onLongPressSummoner = (Http.Summoner.SCSummoner summoner) =>
            {
                if (summoner == null) return;
                scene_.OnAddScene("SummonerSimple", new Scenes.SummonerSimple.Argument(summoner, string.Empty));
            };

            // 悪魔長押しでステータス画面
            this.view_.onLongPressDevil = (Http.Devil.SCDevil devil, Game.Party.Model.Party party) =>
            {
                if (devil == null)
                {
                    return;
                }

                var attr = Sys.Scene.Attribute.Backable;
                // Only the party's non-null devils are passed, so the Devil screen receives their
                // unique ids together with the current party index.
                Http.Devil.SCDevil[] malls = Array.FindAll(party.Devils, (Http.Devil.SCDevil t) => t != null);
                attr.arg = new Scenes.Devil.Argument(devil.uniq, Game.DevilList.Model.GetUniqIds(malls), model_.PartyIndex, true);
                this.scene_.OnNextScene("Devil", attr);
            };

            // 悪魔押下
            this.view_.onClickDevil = (int idx, Http.Devil.SCDevil devil) =>
            {
                // An empty slot is sent as uniq 0.
                long uniq = 0;
                if (devil != null)
                {
                    uniq = devil.uniq;
                }

                SCParty party = this.model_.SCParties[this.model_.PartyIndex];
                var attr = Sys.Scene.Attribute.Backable;

                attr.arg = new Scenes.DevilSelect.Argument(idx, party, uniq, TALVORA.Text.Manager.GetText("devil_select_msg"), this.model_.igt, 0, 0);
                this.scene_.OnNextScene("DevilSelect", attr);
            }; // this.view_.onClickDevil

            // 悪魔スキル押下
            this.view_.onClickDevilSkill = (Http.DevilSkill.SCBD _sbd) =>
            {
            };

            // 召喚士スキル押下
            this.view_.onClickSummonerSkill = (Http.Summoner.SCSummoner summoner, Http.SummonerSkill.SCBD _sbd) =>
            {
                // Expects a non-null summoner, because its lineup is read directly.
                this.scene_.OnAddScene("SummonerSkillSimple", new Scenes.SummonerSkillSimple.Argument(summoner.lineup, _sbd));
            }; // this.view_.onClickSummonerSkill

            // パーティ番号押下
            this.view_.onClickPartyIndex = (int _idx) =>
            {
                // Changing the party number only sets Current on the shown party and redraws its
                // devils; it does not change scene.
                Game.Party.Model.Party party = this.model_.Parties[this.model_.PartyIndex];

                //現在のパーティ番号を更新
                party.Current = _idx;

                //表示更新
                this.view_.RefreshDevils(party);
            };

            //Chatコントロール開始
            Game.Chat.Control.EnableControl();
        } //コントロール停止

        public void StopControl()
        {
            // Clears every view and back-button callback that StartControl assigns.
            this.btnBack_.onClick = null;
            this.view_.onShiftBack = null;
            this.view_.onShiftNext = null;
            this.view_.onLongPressSummoner = null;
            this.view_.onLongPressDevil = null;
            this.view_.onClickDevil = null;
            this.view_.onClickDevilSkill = null;
            this.view_.onClickSummonerSkill = null;
            this.view_.onClickPartyIndex = null;

            //Chatコントロール終了
            Game.Chat.Control.DisableControl();
        } //終了

        public void OnEnd()
        {
        }

        // チュートリアルのタップ時のコールバック
        private void OnTutorialTap(string tag)
        {
            // The tutorial tap closes the drama and opens devil selection for slot 3, with the
            // tutorial's party devil preset.
            ViewOnDrama.End();

            // 悪魔選択画面へ
            SCParty party = this.model_.SCParties[this.model_.PartyIndex];
            var attr = Sys.Scene.Attribute.Backable;
            attr.arg = new Scenes.DevilSelect.Argument(3, party, 0, TALVORA.Text.Manager.GetText("devil_select_msg"), this.model_.igt, this.model_.tutorialPartyDevil, 0);
            this.scene_.OnNextScene("DevilSelect", attr);
        }

        // チュートリアルが終わった時のコールバック
        private void OnTutorialEnd(bool is_skip)
        {
            // Input stays off while completion is reported. On success, any pending orders are
            // shown, chat comes back and control restarts; on failure, the game returns to the
            // title.
            this.StopControl();

            TutorialDramaConnect.InGameTutorialEnd(this.model_.igt.id, false,
                () =>
                {
                    // A null result means there are no pending orders to show.
                    SCOrder[] orders = Game.Order.Model.Pop();
                    if (orders != null)
                    {
                        Game.Order.Control.Create(orders);
                    }

                    //Chatを出現演出しSEを再生
                    Game.Chat.Control.SetActive(true);

                    this.StartControl();

                },
                (_) =>
                {
                    Common.Static.ReturnTitle();
                }
            );
        }
    }
} // namespace Peltevex.Scenes.Edit
