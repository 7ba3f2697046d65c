/*
 * Runs the game-over flow as a state machine: it asks whether to continue, spends cp through a
 * server request, falls back to a gem shop when cp is short, and ends with either a revive or the
 * game-over animation. Each state has methods named State_Init and State_Proc. Nothing in this
 * class calls them directly; they are reached through mode_, which is built from this object and
 * advanced by mode_.proc() in Update. The StartDesc, Short, Retry and GameOver states each build a
 * coroutine sequence with program_, and their Proc polls process_.run() until it returns false
 * before switching state. Term_Init reports isContinue_ through the Argument's onResult and leaves
 * the scene.
 */
using System;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Utility;
using Peltevex.Common.Flow;
using Peltevex.Game.Drama;
using TALVORA;
using Peltevex.Sys.UI;
using Peltevex.Http.User;
using Peltevex.Http.Battle;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class Control : MonoBehaviour
        {
            /// <summary>
            /// The flow starts at Init and moves to StartDesc once the view's entry ends. OK leads
            /// to ContinueRequest, which goes on to Retry, Short or back to StartDesc; Cancel leads
            /// to GameOver. Short leads to GemShop and then back to StartDesc, and both Retry and
            /// GameOver end in Term.
            /// </summary>
            private enum State : int
            {
                None            = 0,
                Init            ,
                StartDesc       ,
                ContinueRequest ,
                GameOver        ,
                Retry           ,
                Short           ,
                GemShop         ,
                Term            ,
            }

            private Connect connect_    = new Connect();

            private Peltevex.Scenes.Battle.GameOver.Scene scene_;
            private Model                               model_;
            private View                                view_;

            private TALVORA.Common.Mode                   mode_;
            private Peltevex.Common.Flow.Program          program_ = new Peltevex.Common.Flow.Program();
            private Peltevex.Common.Flow.Process          process_;

            /// <summary>
            /// The cp display is created on the first entry to StartDesc and kept across repeated
            /// questions; RemoveResView destroys it on a revive or a game over.
            /// </summary>
            private Peltevex.Game.PlayerInfo.ResourceView resView_;
            // ジェムショップが正しくお終わってくれなかったので用意
            private bool                                isGemShopEnd_;
            // やっぱやめるをちゃんと出来たか
            private bool                                isContinue_;
            // ジェム足りない分岐かどうか
            private bool                                icContinueShort_;

            public void OnInit()
            {

            }

            /// <summary>
            /// Only the first call creates the view. The callback passed to View.Create moves to
            /// StartDesc once the view's entry animation reaches its stay state.
            /// </summary>
            public void OnStart()
            {
                if (view_ == null)
                {
                    mode_ = TALVORA.Common.Mode.create<State>(this);
                    mode_.set(State.Init);
                    view_ = View.Create(() =>
                    {
                        mode_.set(State.StartDesc);
                    });
                }
            }

            public void StartControl()
            {

            }

            public void StopControl()
            {

            }

            public void OnEnd()
            {

            }

            public void SetArg(Argument arg)
            {
                model_.SceneArg = arg;
            }

            /// <summary>
            /// Creates the drama text box used by every Description step. In light mode it also
            /// enables the light render change, which Retry_Proc disables again.
            /// </summary>
            private void Init_Init()
            {
                view_.Event.Setup();

                if (GameManager.IsLightMode)
                {
                    EventManager.SafeTrigger(EventChangeLightRedner.CreateEnable());
                }
            }

            // 説明開始=================================
            private void StartDesc_Init()
            {
                // チュートリアル：GameOverは新規ユーザーは一度見る仕様
                CreateTutorial();

                // The sequence runs the optional descriptions, creates the cp display, asks the
                // OK/Cancel question and hides the wall. It then hides the unselected button at
                // once and all buttons after Const.SelectWaitTime.
                var seq = program_.sequence();

                // 飛んできた情報によって処理が変わるぜ
                if (!icContinueShort_)
                {
                    // 復活しますか？
                    seq.Add(view_.Event.Description(Const.ContinueDescText01));
                    // 足元でプレイヤーが倒れ始める
                    seq.Add(view_.Event.Description(Const.ContinueDescText02));

                    seq.Add(view_.Event.EndNextArrow());
                }

                // The null check keeps a single cp display when StartDesc is entered again after
                // the gem shop or a failed request.
                seq.Add(Peltevex.Scenes.Battle.BattleCommon.WaitActionWithFunc(() =>
                {
                    if (resView_ == null)
                    {
                        // 魔石ビュー
                        resView_ = Game.PlayerInfo.ResourceView.Create(
                            Game.PlayerInfo.ResourceView.TrsType.Continue,
                            view_.transform,
                            TALVORA.uGUI.Layer.Overlay,
                            true
                        );
                    }
                    return true;
                }));

                // The first string is the "no" text and the second the "yes" text with the
                // continue cost; which BtnType a tap reports comes from each button's configured
                // type_.
                seq.Add(view_.Event.Question(
                    new string[] {
                        TALVORA.Text.Manager.GetText("battle_continue_no"),
                        TALVORA.Text.Manager.GetText("battle_continue_yes", Context.consts.battle_continue_cost)
                    }
                ));

                seq.Add(view_.Event.EndDescription());

                // やめる選択時消す処理
                seq.Add(Peltevex.Scenes.Battle.BattleCommon.WaitActionWithParam(0, () =>
                {
                    view_.Event.DeleteUnselectedQuetions();
                }));

                // やめるを選んだ場合はゲームオーバー
                seq.Add(Peltevex.Scenes.Battle.BattleCommon.WaitActionWithParam(Const.SelectWaitTime, () =>
                {
                    view_.Event.DeleteAllQuestions();
                }));

                process_ = program_.build(seq);
                // Reset after building, so only the one StartDesc entry right after the gem shop
                // skips the two descriptions; a failed request later shows them again.
                icContinueShort_ = false;
            }

            /// <summary>
            /// When the sequence finishes, ClickBtnType holds the tapped button: Ok goes to the
            /// server request, anything else to the game-over ending.
            /// </summary>
            private void StartDesc_Proc()
            {
                if (process_.run() == false)
                {
                    // クリックされたのがOK（復活する）であれば継続
                    if (view_.Event.ClickBtnType == EventView.BtnType.Ok)
                    {
                        mode_.set(State.ContinueRequest);
                    }
                    // クリックされたのがCancel（復活しない）であればゲームオーバー連出
                    else
                    {
                        mode_.set(State.GameOver);
                    }
                }
            }


            // CP：REQUEST=================================
            private void ContinueRequest_Init()
            {
                RequestContinue();
            }

            // CP：足りず====================
            private void Short_Init()
            {
                // Shows the ContinueShort line and waits for a tap before Short_Proc opens the gem
                // shop.
                var seq = program_.sequence();
                seq.Add(view_.Event.Description(Const.ContinueShort));
                seq.Add(view_.Event.EndDescription());
                process_ = program_.build(seq);
            }

            private void Short_Proc()
            {
                if (process_.run() == false)
                {
                    mode_.set(State.GemShop);
                }
            }

            // CP：OK====================
            private void Retry_Init()
            {
                // The battle side is notified of the retry before the revive text is shown.
                model_.SceneArg.onRetryBegin();

                var seq = program_.sequence();
                // プレイヤー復活
                seq.Add(view_.Event.Description(Const.ContinueOK));
                seq.Add(view_.Event.EndDescription());

                seq.Add(Peltevex.Scenes.Battle.BattleCommon.WaitActionWithFunc(() =>
                {
                    // 魔石ビューあったら削除
                    RemoveResView();
                    return true;
                }));

                seq.Add(view_.OnContinue());
                process_ = program_.build(seq);
            }

            /// <summary>
            /// Stops the BGM and marks the continue, so Term_Init reports true through onResult.
            /// </summary>
            private void Retry_Proc()
            {
                if (process_.run() == false)
                {
                    Sys.Sound.BGM.Player.Stop();
                    isContinue_ = true;
                    if (GameManager.IsLightMode)
                    {
                        EventManager.SafeTrigger(EventChangeLightRedner.CreateDisable());
                    }
                    mode_.init(State.Term);
                }
            }

            // CP = 足りない：ContinueRequest 
            private void GemShop_Init()
            {
                // Cleared before the recover screen opens, so a finish from an earlier visit is
                // not taken for this one.
                isGemShopEnd_ = false;
                var recover = Peltevex.Game.Recover.Control.Create(
                    Peltevex.Game.Recover.Control.State.CpBuySelect,
                    Peltevex.Game.Recover.View.Type.None
                );
                recover.onFinished = () =>
                {
                    isGemShopEnd_ = true;
                };
            }

            private void GemShop_Proc()
            {
                if (isGemShopEnd_ == false)
                {
                    return;
                }

                // Returns to StartDesc with the flag set, so the descriptions are skipped and the
                // question is asked again at once; choosing OK repeats the cp check.
                icContinueShort_ = true;
                mode_.init(State.StartDesc);
            }

            // CP：NG = GameOver ==（ゲームオーバーズ：メインテキスト用）
            private void GameOver_Init()
            {
                // The BGM stops and the cp display is removed while this sequence is built, so
                // both happen before the death text appears. isContinue_ stays false here, so Term
                // reports false.
                var seq = program_.sequence();
                // プレイヤー死
                seq.Add(view_.Event.Description(Const.ContinueDead));
                seq.Add(view_.Event.EndDescription());

                //メイン演出
                seq.Add(view_.OnGameOver(model_.SceneArg.advice_));

                process_ = program_.build(seq);

                Sys.Sound.BGM.Player.Stop();

                RemoveResView();
            }

            private void GameOver_Proc()
            {
                if (process_.run() == false)
                {
                    mode_.init(State.Term);
                }
            }

            // 終了行き
            private void Term_Init()
            {
                // onResult receives true only after a finished revive. With no scene id,
                // OnNextScene goes back to the previous scene.
                model_.SceneArg.onResult(isContinue_);
                scene_.OnNextScene();
            }

            /// <summary>
            /// Destroys the cp display if one exists and clears the field, so later calls do
            /// nothing and StartDesc would create a new one.
            /// </summary>
            private void RemoveResView()
            {
                if (resView_ != null)
                {
                    Destroy(resView_.gameObject);
                    resView_ = null;
                }
            }

            /// <summary>
            /// Checks the cost locally first: when cp is below battle_continue_cost, no request is
            /// made and Short follows. Otherwise the server is asked. A BattleContinueResponse
            /// updates cp and leads to Retry; a null or other response returns to StartDesc with
            /// the full descriptions. For example, with a cost of 10, a cp of 9 goes to Short and a
            /// cp of 10 sends the request.
            /// </summary>
            private void RequestContinue()
            {
                var user = Peltevex.Game.PlayerInfo.Model.User;
                if (user.cp >= Peltevex.Common.Context.consts.battle_continue_cost)
                {
                    connect_.RequestContinue(
                        0,
                        (_response, response_code, error_message) =>
                        {
                            if (_response != null)
                            {
                                var response = _response as Peltevex.Http.Battle.BattleContinueResponse;
                                if (response != null)
                                {
                                    // 魔石更新
                                    Game.PlayerInfo.Model.SetCp(response.cp_num);
                                    mode_.set(State.Retry);
                                    return;
                                }
                            }

                            mode_.set(State.StartDesc);
                        }
                    );
                }
                else
                {
                    mode_.set(State.Short);
                }
            }

            /// <summary>
            /// Tries to create the first-death tutorial for the battle control only when the
            /// tutorial manager reports nothing for -1 and battleType_ is 1; returns whether one
            /// was created. StartDesc_Init ignores the result.
            /// </summary>
            private bool CreateTutorial()
            {
                if (!Peltevex.Scenes.Battle.BattleCommon.Singleton< Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.IsExist(
                    -1
                ))
                {
                    // ノーマルだけはいいや
                    if (model_.SceneArg.battleType_ != 1)
                    {
                        return false;
                    }

                    // 初ゲームオーバー
                    if (Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.CreateWithCheck<Peltevex.Scenes.Battle.Tutorial.GDFirstDead>(
                        model_.SceneArg.control_,
                        (instance) =>
                        {
                        }
                    ))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// mode_ is created in OnStart, so this relies on OnStart having run first.
            /// </summary>
            void Update()
            {
                mode_.proc();
            }
        }
    }
}
