/*
 * Drives the challenge task panel. It builds the Model and View from the current task, opens the
 * task at creation, and uses Enable and Disable to attach or detach every view handler, so taps
 * are ignored while an animation or request is in flight. Receiving a reward sends a request,
 * updates the model and runs a clear sequence: close the task, show dialogs, then reopen. The
 * sequences are plain enumerators stepped by OnUpdate whenever the view raises onUpdate, with a
 * sub-enumerator for the step currently being waited on.
 */
using System;
using System.Collections;
using TALVORA.Text;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Order;
using Peltevex.Http.ChallengeTask;
using Peltevex.Http.Game;
using Peltevex.Http.Mission;
using Peltevex.Scenes.Help;
using Peltevex.Sys.Scene;

namespace Peltevex.Game.ChallengeTask
{
    public class Control
    {
        public Action onAddPresent;
        public Action onClickQuestList;
        public Action onClosed;
        private Connect connect_ = new Connect();
        private View view_;
        private ClearDialogView clearDialogView_;
        private Model model_;
        private SCChallengeTaskPrize prize_;
        /// <summary>
        /// Main clear sequence; set by StartClearSequence and cleared by its own finish wrapper.
        /// </summary>
        public IEnumerator enumeratorClearSequence;
        /// <summary>
        /// Step the main sequence is waiting on; OnUpdate advances it before
        /// enumeratorClearSequence and holds the main sequence until it ends.
        /// </summary>
        public IEnumerator enumeratorClearSequenceSub;
        /// <summary>
        /// Makes the first TaskOpen, the one from the constructor, skip CloseButton.
        /// </summary>
        private bool isFirstTaskOpen = true;

        public Control(SCChallengeTask task, int challenge_task_reward_num, Transform parent)
        {
            // With a null task, model_ and view_ stay null. Enable, Disable and SetInGameTutorial
            // return early in that case.
            if (task == null)
            {
                return;
            }

            model_ = new Model();
            model_.Initialize(task, challenge_task_reward_num);

            view_ = View.Create(model_, parent);
            // Without this hookup, the clear sequences would never advance.
            view_.onUpdate = () => { OnUpdate(); };
            view_.onClosedQuestList = () => { if (onClosed != null) { onClosed(); } };

            // Opens the task once at creation. Enable runs when the open finishes, so handlers
            // stay off until then.
            TaskOpen(true);
        }

        /// <summary>
        /// Reassigns every view handler that Disable clears. Any flow that calls Disable must end
        /// in Enable, or taps are no longer forwarded.
        /// </summary>
        public void Enable()
        {
            if (view_ == null)
            {
                return;
            }
            view_.onHelp = (url) => { OnHelp(url); };
            view_.onJump = (trns, isListView) => { OnJump(trns, isListView); };
            view_.onReceive = (id, isListView) => { OnReceive(id, isListView); };
            view_.onOpen = () => { TaskOpen(true); };
            view_.onClose = () => { TaskOpen(false); };
            // Opening the quest list first notifies onClickQuestList, disables input and fetches
            // the list. The list opens only after a successful response.
            view_.onOpenQuestList = (id) =>
            {
                if (onClickQuestList != null)
                {
                    onClickQuestList();
                }

                Disable();
                connect_.RequestChallengeTaskList(
                    (_res, res_code) =>
                    {
                        // A positive code means the request failed: input is restored and onClosed
                        // is raised as if the list had closed.
                        if (res_code > 0)
                        {
                            Enable();
                            if (onClosed != null) { onClosed(); }
                            return;
                        }

                        if (_res != null)
                        {
                            model_.UpdateCategory(_res.category);
                            // Input returns only after the list's open animation reports
                            // completion.
                            view_.OpenQuestList(() =>
                            {
                                Enable();
                            });
                            view_.RefreshBadgeNum();
                        }
                        else
                        {
                            Enable();
                            if (onClosed != null)
                            {
                                onClosed();
                            }
                        }
                    }
                );
            };
            view_.onCloseQuestList = () =>
            {
                // Input stays off while the list closes and returns in its finish callback.
                Disable();
                view_.CloseQuestList(() => {
                    Enable();
                });
            };
            view_.EnablePrizeIcon(true);
        }

        public void Disable()
        {
            if (view_ == null)
            {
                return;
            }
            view_.onHelp = null;
            view_.onJump = null;
            view_.onReceive = null;
            view_.onOpen = null;
            view_.onClose = null;
            view_.onOpenQuestList = null;
            view_.onCloseQuestList = null;
            view_.EnablePrizeIcon(false);
        }

        public void SetInGameTutorial(bool isSet = true)
        {
            if (view_ == null)
            {
                return;
            }
            view_.SetInGameTutorial(isSet);
        }

        /// <summary>
        /// タスク機能の開閉
        /// </summary>
        private void TaskOpen(bool isOpen)
        {
            // Input is off during the animation and returns in the open or close finish callback.
            Disable();
            if (isOpen)
            {
                // After the first call, the button is closed before the task opens; closing the
                // task opens the button again.
                if (!isFirstTaskOpen)
                {
                    view_.CloseButton();
                }
                else
                {
                    isFirstTaskOpen = false;
                }
                view_.OpenTask(
                    () =>
                    {
                        Enable();
                    }
                );
            }
            else
            {
                view_.OpenButton();
                view_.CloseTask(() =>
                    {
                        Enable();
                    }
                );
            }
        }

        /// <summary>
        /// ヘルプボタンタップ
        /// </summary>
        /// <param name="url">Url.</param>
        private void OnHelp(string url)
        {
            if (url != null)
            {
                // A null url means no help page, so nothing happens.
                Peltevex.Sys.Scene.Manager.Add("Help", new Argument(url));
            }
        }

        /// <summary>
        /// ジャンプボタンタップ
        /// </summary>
        private void OnJump(SCTransition trns, bool isListView)
        {
            if (trns == null)
            {
                return;
            }

            // From the list view, the list closes first and the transition runs in its finish
            // callback; from the task view, the scene changes at once.
            if (isListView)
            {
                Disable();
                view_.CloseQuestList(
                    () =>
                    {
                        Transition.Change(trns);
                        Enable();
                    }
                );
            }
            else
            {
                Transition.Change(trns);
            }
        }

        /// <summary>
        /// 受取ボタンタップ
        /// </summary>
        private void OnReceive(int id, bool isListView)
        {
            Disable();
            // The prize is looked up before the model is updated, and the task clear dialog reads
            // it from prize_ later.
            prize_ = model_.GetPrize(id);
            // is_list is always sent as 0 here, whichever view the tap came from.
            connect_.RequestChallengeTaskReceive(
                id,
                0,
                (_res, res_code) =>
                {
                    // Failed request: input comes back and nothing else changes.
                    if (res_code > 0)
                    {
                        Enable();
                        return;
                    }
                    if (_res != null)
                    {
                        model_.UpdateReceive(_res, id);
                        view_.RefreshBadgeNum();

                        // This only creates the sequence enumerator. It starts on later OnUpdate
                        // calls, so onAddPresent below fires before any step runs.
                        StartClearSequence(
                            isListView,
                            _res,
                            () =>
                            {
                                // After the sequence, orders queued in Order.Model are shown
                                // first. Input returns when they finish, or at once when there are
                                // none.
                                var orders = Order.Model.Pop();
                                if (orders != null)
                                {
                                    var order = Order.Control.Create(orders);
                                    order.onFinished = () =>
                                    {
                                        Enable();
                                    };
                                }
                                else
                                {
                                    Enable();
                                }
                            }
                        );

                        // 画面右上にプレゼントを飛ばす
                        if (onAddPresent != null)
                        {
                            onAddPresent();
                        }
                    }
                    else
                    {
                        // A success code with no response destroys the view and returns to the
                        // title screen.
                        view_.DestoryView();
                        Static.ReturnTitle();
                    }
                });
        }

        /// <summary>
        /// クリアシーケンス開始
        /// </summary>
        /// <param name="isListView">true: リスト表示  false: タスク表示</param>
        /// <param name="_res">レスポンス</param>
        /// <param name="finish">終了通知</param>
        private void StartClearSequence(bool isListView, ChallengeTaskReceiveResponse _res, Action finish)
        {
            if (isListView)
            {
                enumeratorClearSequence = ClearSequenceListView(
                    _res,
                    () =>
                    {
                        if (finish != null)
                        {
                            finish();
                        }
                        // Clearing the field in finish stops OnUpdate from stepping a finished
                        // sequence.
                        enumeratorClearSequence = null;
                    }
                );
            }
            else
            {
                enumeratorClearSequence = ClearSequenceTaskView(
                    _res,
                    () =>
                    {
                        if (finish != null)
                        {
                            finish();
                        }
                        enumeratorClearSequence = null;
                    }
                );
            }
        }

        /// <summary>
        /// クリアシーケンス_リスト表示
        /// </summary>
        /// <param name="finish">終了通知</param>
        private IEnumerator ClearSequenceListView(ChallengeTaskReceiveResponse _res, Action finish)
        {
            // 現在のタスクを閉じる
            yield return enumeratorClearSequenceSub = ClearSequenceCloseTask();

            // タスククリア演出
            yield return enumeratorClearSequenceSub = ClearSequenceTaskClearDialog(_res);

            // カテゴリークリア演出
            if (isCategoryClear(_res))
            {
                // 画面右上にプレゼントを飛ばす
                if (onAddPresent != null)
                {
                    // On a category clear, the list view raises onAddPresent here as well.
                    onAddPresent();
                }

                // クエスト一覧を閉じる
                yield return enumeratorClearSequenceSub = ClearSequenceCloseQuestList();

                // カテゴリークリアダイアログオープン
                yield return enumeratorClearSequenceSub = ClearSequenceCategoryOpenClearTask(_res);

                // カテゴリークリアダイアログクローズ
                yield return enumeratorClearSequenceSub = ClearSequenceCategoryCloseClearTask();
            }
            else
            {
                // Without a category clear, the list stays open and is reloaded instead of closed.
                view_.ReloadQuestList();
            }

            // 次のタスクを開く
            if (!isCategoryAllClear(_res))
            {
                // A null next task means the category set is finished, so no task reopens and the
                // sequence ends.
                yield return enumeratorClearSequenceSub = ClearSequenceOpenTask();
            }

            if (finish != null)
            {
                finish();
            }
        }

        /// <summary>
        /// クリアシーケンス_タスク表示
        /// </summary>
        private IEnumerator ClearSequenceTaskView(ChallengeTaskReceiveResponse _res, Action finish)
        {
            // 現在のタスクを閉じる
            yield return enumeratorClearSequenceSub = ClearSequenceCloseTask();

            // タスククリア演出
            yield return enumeratorClearSequenceSub = ClearSequenceTaskClearDialog(_res);

            // カテゴリークリア演出
            if (isCategoryClear(_res))
            {
                // カテゴリークリアダイアログオープン
                yield return enumeratorClearSequenceSub = ClearSequenceCategoryOpenClearTask(_res);

                // カテゴリークリアダイアログクローズ
                yield return enumeratorClearSequenceSub = ClearSequenceCategoryCloseClearTask();
            }

            // 次のタスクを開く
            if (!isCategoryAllClear(_res))
            {
                yield return enumeratorClearSequenceSub = ClearSequenceOpenTask();
            }

            if (finish != null)
            {
                finish();
            }
        }

        /// <summary>
        /// カテゴリークリアか
        /// </summary>
        private bool isCategoryClear(ChallengeTaskReceiveResponse _res)
        {
            // A non-empty clear text in the response marks that a whole category was cleared.
            return !string.IsNullOrEmpty(_res.txt_clear);
        }

        /// <summary>
        /// タスご終了か
        /// </summary>
        private bool isCategoryAllClear(ChallengeTaskReceiveResponse _res)
        {
            // No next task in the response means nothing is left to open.
            return _res.task == null;
        }

        /// <summary>
        /// カテゴリークリアシーケンス_閉じる処理
        /// </summary>
        private IEnumerator ClearSequenceCloseTask()
        {
            // Each wait helper starts a view animation and yields null until its finish callback
            // clears isLoop. Once it ends, OnUpdate resumes the main sequence in the same call.
            var isLoop = true;

            view_.CloseTask(() =>
            {
                isLoop = false;
            });

            while (isLoop)
            {
                yield return null;
            }
        }

        /// <summary>
        /// カテゴリークリアシーケンス_開く処理
        /// </summary>
        private IEnumerator ClearSequenceOpenTask()
        {
            var isLoop = true;

            view_.OpenTask(() =>
            {
                isLoop = false;
            });

            while (isLoop)
            {
                yield return null;
            }
        }

        /// <summary>
        /// カテゴリークリアシーケンス_クエストリストを閉じる処理
        /// </summary>
        private IEnumerator ClearSequenceCloseQuestList()
        {
            var isLoop = true;

            view_.CloseQuestList(() =>
            {
                isLoop = false;
            });

            while (isLoop)
            {
                yield return null;
            }
        }

        /// <summary>
        /// タスククリアダイアログシーケンス
        /// </summary>
        private IEnumerator ClearSequenceTaskClearDialog(ChallengeTaskReceiveResponse _res)
        {
            var isLoop = true;

            var text = string.Empty;
            var name = string.Empty;
            var img = string.Empty;
            var sub = string.Empty;
            // The text stays empty unless there is a stored prize and PrizeToString resolves it;
            // the prize name and prize_.num then fill the challenge_task_task_clear text.
            if (prize_ != null && Context.PrizeToString(prize_, out name, out img, out sub))
            {
                text = TALVORA.Text.Manager.GetText("challenge_task_task_clear", name, prize_.num);
            }

            // Closing the dialog ends the wait; the button index is ignored.
            new Common.UI.Dialog.Control(
                null,
                text,
                null,
                (idx) => { isLoop = false; },
                Common.UI.Dialog.Size.S,
                Common.UI.Dialog.Button.Close
            );

            while (isLoop)
            {
                yield return null;
            }
        }

        /// <summary>
        /// カテゴリークリアダイアログシーケンス_クリアダイアログ開く処理
        /// </summary>
        private IEnumerator ClearSequenceCategoryOpenClearTask(ChallengeTaskReceiveResponse _res)
        {
            var isLoop = true;

            clearDialogView_ = ClearDialogView.Create(_res.txt_clear, _res.img_clear);
            // Open completes immediately, so this step ends on its first MoveNext and the main
            // sequence moves on in the same OnUpdate.
            clearDialogView_.Open(() =>
            {
                isLoop = false;
            });

            while (isLoop)
            {
                yield return null;
            }
        }

        /// <summary>
        /// カテゴリークリアダイアログシーケンス_クリアダイアログ閉じる処理
        /// </summary>
        private IEnumerator ClearSequenceCategoryCloseClearTask()
        {
            var isLoop = true;

            // Waits for the player: onClose fires from the close button or the back key, and Close
            // then ends the wait and destroys the dialog.
            clearDialogView_.onClose = () =>
            {
                clearDialogView_.Close(() => { isLoop = false; });
            };

            while (isLoop)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void OnUpdate()
        {
            // Example: the main sequence yields CloseTask. The next OnUpdate steps it, which
            // starts the animation and returns early. Each later call steps it again until the
            // animation callback has fired. Then MoveNext returns false, the sub is dropped, and
            // the main sequence runs on to its next yield in the same call.
            if (enumeratorClearSequenceSub != null)
            {
                if (!enumeratorClearSequenceSub.MoveNext())
                {
                    enumeratorClearSequenceSub = null;
                }
                else
                {
                    return;
                }
            }

            if (enumeratorClearSequence != null)
            {
                // The result is ignored; the finish wrapper clears this field itself when the
                // sequence completes.
                enumeratorClearSequence.MoveNext();
            }
        }
    }
}
