/*
 * Runs the magatama-remove scene: it forwards lifecycle events to Control, copies the incoming
 * Argument into the Model, and performs the remove request. ConnectRemove sends the request, polls
 * each frame until the reply arrives, records the removed magatama and returned data in Result,
 * reports the code to the caller, and then merges the updated devil into the Model. OnNextScene
 * with no id goes back and hands Result to the previous scene.
 */
using System.Collections;
using System.Collections.Generic;
using Peltevex.Http.Devil;
using uGUI = TALVORA.uGUI;

namespace Peltevex.Scenes.Magatama.Remove
{
    //! シーン
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// Created once per scene instance and reused for every remove request.
        /// </summary>
        private Connect connect_ = new Connect();
        private Control control_;
        private Model model_;
        private Result result_;

        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            control_.OnStart();
        }

        public override void OnStartControl()
        {
            // Back is allowed only while control is active; OnStopControl turns it off again.
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        /// <summary>
        /// Destroys every view created under the "magatama_remove" group, including the one made by
        /// View.Create.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // 作成したビューをクリアする
            uGUI.Manager.ClearGroup("magatama_remove");
        }

        public override void OnBackScene()
        {
            control_.OnBack();
        }

        //! 次のシーンへ
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // Null or empty means return to the caller with result_, e.g. after a remove or when
            // closing; any other id replaces this scene.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
                return;
            }

            Sys.Scene.Manager.Change(sceneId, attr);
        }

        //! シーンを追加する
        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }
        
        //! 引数を受け取る
        void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Every field of Argument is copied, so later changes to the Argument object do not
            // reach the Model.
            model_.base_devil = arg.base_devil;
            model_.part = arg.part;
            model_.money = arg.money;
            model_.cost = arg.cost;
            model_.discount = arg.discount;
            model_.eventDiscount = arg.eventDiscount;
            model_.isTutorial = arg.isTutorial;
            model_.igt = arg.igt;
            model_.tutorialPrefix = arg.tutorialPrefix;
            model_.tutorialIdx = arg.tutorialIdx;
        }

        //! マガタマリムーブ通信
        public IEnumerator ConnectRemove(SCDevil devil, int part, System.Action<int> callback)
        {
            // The magatama is looked up before the request so the removed item can still be
            // recorded after the server strips it from the devil.
            var maga = devil.equippedMaga(part);

            // With nothing equipped the coroutine ends without a request and without calling
            // callback, so RemoveProc keeps its initial code of 0.
            if (maga == null)
                yield break;

            // The request reports through a callback, so these locals let the coroutine wait for
            // and read the reply.
            var req_done = false;
            var res_code = 0;

            connect_.RequestMagatamaRemove(devil.uniq, part,
                (res, res_code_) =>
                {
                    res_code = res_code_;

                    // Result is written only on code 0, so a failed request leaves earlier values
                    // untouched.
                    if (res_code == 0)
                    {
                        result_.removed = true;
                        result_.result_devil = res.result_devil;
                        result_.maga = maga;
                        result_.makka = res.makka;

                        // During the tutorial mgtms is not written at all, keeping whatever value
                        // Result already held.
                        if (!model_.isTutorial)
                        {
                            if (res.mgtms != null && res.mgtms.Length > 0)
                            {
                                // The returned array is copied into a new one; a null or empty
                                // list is stored as null.
                                result_.mgtms = new Http.Magatama.SCMagatama[res.mgtms.Length];
                                System.Array.Copy(res.mgtms, result_.mgtms, res.mgtms.Length);
                            }
                            else
                            {
                                result_.mgtms = null;
                            }
                        }
                    }

                    req_done = true;
                });

            // Polls once per frame until the request callback has run.
            while (!req_done)
            {
                yield return null;
            }

            // The caller gets the code before the error check, so it learns about failures too.
            if (callback != null)
                callback(res_code);

            // エラーがあったら終了
            if (res_code != 0)
                yield break;

            // リムーブがあったら結果を更新する
            if (result_.removed)
            {
                // The devil returned by the server replaces the matching entry in the Model's
                // devil list.
                model_.UpdateDevils(new SCDevil[] { result_.result_devil });
            }
        }
    }
}
