/*
 * Drives the magatama-set scene. Lifecycle entry points from the scene base are forwarded to
 * control_, and two coroutines talk to the server through connect_ and store what comes back in
 * result_. ConnectSet sends the set request and yields each frame until its callback fires. On
 * success it then pushes the returned devil into model_. ConnectMagatama refreshes only the
 * magatama list and leaves the scene on error. result_ is what OnNextScene hands back to the
 * previous scene, and IsSet reports from it.
 */
namespace Peltevex.Scenes.Magatama.Set
{
    using System;
    using System.Collections;

    /// <summary>
    /// Magatama Managerメインシーンシーン.
    /// </summary>
    public class Scene : Common.Scene.Base
    {
        ///////////////////////////////////
        // 外部参照用.
        ///////////////////////////////////
        /// <summary>
        /// 制御オブジェクト.
        /// </summary>
        private Control control_;

        /// <summary>
        /// データモデルオブジェクト.
        /// </summary>
        private Model model_;

        /// <summary>
        /// 結果.
        /// </summary>
        private Result result_;

        /// <summary>
        /// 通信コネクト.
        /// </summary>
        private Connect connect_ = new Connect();
        
        /// <summary>
        /// 錬金が行われた.
        /// </summary>
        public bool IsSet {
            get {
                // Stays false until result_ exists. After a set request it mirrors whether the
                // server answered with code 0.
                return result_ != null && result_.is_set;
            }
        }

        /// <summary>
        /// シーン初期化入口.
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();
        }

        /// <summary>
        /// シーン開始入口.
        /// </summary>
        public override void OnStartScene()
        {
            control_.OnStart();
        }

        /// <summary>
        /// 制御開始入口.
        /// </summary>
        public override void OnStartControl()
        {
            // enableBack is raised before control starts and cleared in OnStopControl, so back
            // input is accepted only while this scene has control.
            enableBack = true;
            control_.StartControl();
        }

        /// <summary>
        /// 制御終了入口.
        /// </summary>
        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// シーン終了入口.
        /// </summary>
        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        /// <summary>
        /// シーン破棄時オーバーライド用.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Removes the UI objects registered under the "magatama_set" group. View.Create places
            // its prefab in that group, so the view goes away together with the scene.
            TALVORA.uGUI.Manager.ClearGroup("magatama_set");
        }

        /// <summary>
        /// シーンPrev時に戻るボタンが押された場合の入口.
        /// </summary>
        public override void OnBackScene()
        {
            control_.OnBack();
        }

        /// <summary>
        /// 別のシーン（コンテキスト）へ移動.
        /// </summary>
        /// <param name="sceneId">コンテキストID.</param>
        /// <param name="attr">Attribute.</param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // With no target this returns to the previous scene and passes result_, so the caller
            // can read is_set, result_devil and mgtms. Otherwise it switches to sceneId with attr.
            if (string.IsNullOrEmpty(sceneId)) {
                Sys.Scene.Manager.Back(result_);
            } else {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// 別のシーン（コンテキスト）へ移動して戻って来るための移動.
        /// </summary>
        /// <param name="sceneId">コンテキストID.</param>
        /// <param name="arg">引数.</param>
        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// シーンへの情報を受け取る.
        /// </summary>
        /// <param name="prevSceneId">前のシーンID.</param>
        /// <param name="arg">引数.</param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.base_devil = arg.devil;
            model_.maga = arg.maga;
            model_.isTutorial = arg.isTutorial;
            model_.igt = arg.igt;
            model_.tutorialPrefix = arg.tutorialPrefix;
            model_.tutorialIdx = arg.tutorialIdx;
        }

        /// <summary>
        /// 錬金を実行する.
        /// </summary>
        /// <returns>通信終了待ち制御用.</returns>
        /// <param name="devil">対象の悪魔の情報.</param>
        /// <param name="maga">対象のマガタマの情報.</param>
        public IEnumerator ConnectSet(Http.Devil.SCDevil devil, Http.Magatama.SCMagatama maga)
        {
            // リクエストを送る.
            var req_done = false;
            // The callback fills result_ and sets req_done. The loop below yields once per frame
            // until that happens, so code after the loop sees the finished result.
            connect_.RequestMagatamaSet(devil, maga, (Http.Magatama.MagatamaSetResponse res, int res_code) => {
                if (res_code == 0) {
                    result_.is_set = true;
                    result_.result_devil = res.result_devil;
                    result_.maga_uniq = maga.uniq;
                    // The response array is copied into a new array of the same length. An absent
                    // or empty list leaves result_.mgtms null rather than an empty array.
                    if (res.mgtms != null && 0 < res.mgtms.Length) {
                        result_.mgtms = new Http.Magatama.SCMagatama[res.mgtms.Length];
                        Array.Copy (res.mgtms, result_.mgtms, res.mgtms.Length);
                    } else {
                        result_.mgtms = null;
                    }
                } else {
                    // On a non-zero code only is_set is cleared. result_devil, maga_uniq and mgtms
                    // keep whatever an earlier request left there.
                    result_.is_set = false;
                }
                req_done = true;
            });
            while (req_done == false)
            {
                yield return null;
            }

            // The model is updated only after the wait and only on success, using a one-element
            // array that holds the returned devil.
            if (result_.is_set) {
                // データ保存しておく.
                model_.UpdateDevils(new Http.Devil.SCDevil[] { result_.result_devil });
            }
        }
        
        /// <summary>
        /// マガタマ取得.
        /// </summary>
        /// <returns>通信終了待ち制御用.</returns>
        public IEnumerator ConnectMagatama()
        {
            // リクエストを送る.
            var req_done = false;
            // Uses the same polling pattern as ConnectSet, and the trailing false is passed to
            // RequestMagatama unchanged. On a non-zero code mgtms is left untouched and the scene
            // goes back through control_.OnBack.
            connect_.RequestMagatama((Http.Magatama.MagatamaResponse res, int res_code) => {
                if(res_code == 0) {
                    if (res.mgtms != null && 0 < res.mgtms.Length) {
                        result_.mgtms = new Http.Magatama.SCMagatama[res.mgtms.Length];
                        Array.Copy (res.mgtms, result_.mgtms, res.mgtms.Length);
                    } else {
                        result_.mgtms = null;
                    }
                } else {
                    // エラー時は前のシーンへ戻る.
                    OnBackScene();
                }
                req_done = true;
            }, false);
            while(req_done == false)
            {
                yield return null;
            }
        }
    }
}
