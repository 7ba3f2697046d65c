/*
 * Shows the screen that runs a skill learn and waits for it to finish. OnInitScene registers two
 * progress entries, sends the learn request, starts the asset load, and then runs the Loading
 * coroutine. The request callback stores result_devil and backs out if the code is not zero. The
 * asset callback records a failure in connect_.error, and the later lifecycle hooks check that
 * flag and return early when it is set. Connect and LoadAB read model_, which only ReceiveArgument
 * assigns, so the argument has to arrive before OnInitScene runs.
 */
using TALVORA.uGUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Peltevex.Sound;
using Peltevex.Sys;
using Peltevex.Sys.Scene;

// 学習実行シーン.
namespace Peltevex.Scenes.Learn.DoLearn
{
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// Progress keys are hashed from fixed names. Loading waits on ProgressID_Connect first,
        /// and then until every registered entry is done.
        /// </summary>
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");           // 通信状況.
        private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");           // Ab.

        // パラメーターリスト.

        public Peltevex.Scenes.Learn.DoLearn.Argument argument;

        private Control control_;
        private Model model_;

        /// <summary>
        /// Both the request and the asset loader callback write to the error flag of this shared
        /// instance.
        /// </summary>
        private Connect connect_ = new Connect();

        // constructor.
        public Scene() { }

        // 初期化.
        public override void OnInitScene()
        {
            // 戻る無効.
            enableBack = false;

            // プログレス作成.
            addProgress(this.ProgressID_Connect);           // 通信完了.
            // Both entries are registered before Connect and LoadAB start, so each callback has an
            // entry to mark done.
            addProgress(this.ProgressID_Ab);           // Ab.
   

            // 初期化.
            control_.OnInit();

            // The request is sent before the model asset load. The two run independently and
            // report through their own progress entries.
            Connect();

            this.LoadAB();

            // ローディングコルーチン.
            startCoroutine("Loading", this.Loading());
        }

        // 開始.
        public override void OnStartScene()
        {

            // Once an error is recorded, this hook and the three that follow do nothing, so
            // control_ never starts on a failed learn.
            if (this.connect_.error)
            {
                return;
            }

            control_.OnStart();

            // BGM停止.
            Peltevex.Sys.Sound.BGM.Player.Stop(true, 1f);
        }

        // コントロール開始.
        public override void OnStartControl()
        {
            if (this.connect_.error)
            {
                return;
            }

            control_.StartControl();
        }

        // コントロール終了.
        public override void OnStopControl()
        {
            if (this.connect_.error)
            {
                return;
            }

            // Back stays disabled here too, as it was set in OnInitScene.
            this.enableBack = false;
            control_.StopControl();
        }

        // 終了.
        public override void OnEndScene()
        {
            if (this.connect_.error)
            {
                return;
            }

            control_.OnEnd();
        }

        // シーン削除時.
        protected override void OnOverrideDestroyScene()
        {
            // Removes the UI made under the "learn_do_learn" group, which DoLearn.View.Create
            // uses.
            TALVORA.uGUI.Manager.ClearGroup("learn_do_learn");

            // Rebuilds the same prefab name that LoadAB loaded, so model_.base_devil must still be
            // set when the scene is destroyed.
            TALVORA.Ab.Manager.Unload(
                TALVORA.Ab.Manager.GetData(
                    "dvl_mdl_" + Common.Context.FindDevil(model_.base_devil.id).img + ".prefab"
                ), false);
        }

        // 戻るボタン.
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        // 次のシーン.
        public void OnNextScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        // 追加する.
        public void OnAddScene(string sceneId, System.Object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        // 引数受け取り.
        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            base.ReceiveArgument(prevSceneId, arg);

            // A plain cast throws InvalidCastException if arg is not a DoLearn.Argument. A null
            // arg makes the next line throw.
            argument = (Argument)arg;
            control_.model_ = argument.model;
            model_ = argument.model;
        }

        /// <summary>
        /// 通信処理.
        /// </summary>
        private void Connect()
        {
            // Exactly one kind of ingredient is sent and the others stay zero or false. For
            // example, if isItem is true, ingredient_item holds the item, devilUniq is 0 and
            // is_skill_card is false. isItem is checked before isSkillCard.
            long devilUniq = 0;
            int ingredient_item = 0;
            bool is_skill_card = false;
            if (this.model_.isItem) {
                ingredient_item = this.model_.ingredient_devil_item;
            } else if (this.model_.isSkillCard) {
                is_skill_card = true;
            } else {
                devilUniq = this.model_.ingredient_devil;
            }

            // 確認開始API関数.
            connect_.RequestLearnExec(
                model_.base_devil.uniq,
                devilUniq, ingredient_item, is_skill_card,
                model_.base_skill_idx,
                model_.learn_skill.id,
                (Http.Learn.LearnExecResponse res, int res_code) =>
                {
                    // 成功.
                    if (res_code == 0)
                    {
                        // 受け取り.
                        this.model_.result_devil = res.result_devil;
                    }
                    else
                    {
                        // On failure the scene backs out, but the next line still marks the
                        // progress done so that Loading does not spin forever.
                        OnBackScene();
                    }
                    
                    // プロセス終了.
                    setDoneProgress(this.ProgressID_Connect, true);
                });
        }


        // Ab.
        private void LoadAB()
        {
            // D.img names the model prefab. OnOverrideDestroyScene builds the same name to unload
            // it.
            var D = Peltevex.Common.Context.FindDevil(model_.base_devil.id);

            // gmdl.
            TALVORA.Ab.Manager.Load(
                TALVORA.Ab.Manager.GetData("dvl_mdl_" + D.img + ".prefab"),
                null, false);

            // The failure is OR-ed in, so a later success cannot clear an error that was already
            // recorded.
            Peltevex.Common.AbInitLoader.Setup((bool _success) =>
            {
                this.connect_.error |= !_success;
                this.setDoneProgress(this.ProgressID_Ab, true);
            });
        }

        /// <summary>
        /// ロード.
        /// </summary>
        /// <returns></returns>
        private IEnumerator Loading()
        {

            // 管理プロセス終了まで.
            while (!checkDoneProgress(ProgressID_Connect))
            {
                // Checks once per frame until the request callback marks its progress done.
                yield return null;

            }

            // エラーなら終了.
            if (this.connect_.error)
            {
                // When an error is set, the coroutine ends before any indicator is shown.
                yield break;
            }

            // とりあえず１秒は待つ.
            var currentTime = Time.realtimeSinceStartup;
            // The grace window is one second of real time. If it starts at 10.0 it lasts until
            // 11.0, and the coroutine leaves at once if everything finishes before then.
            var waitTime = currentTime + 1.0f;
            while (Time.realtimeSinceStartup < waitTime)
            {
                if (isDoneProgressAll())
                {
                    yield break;
                }

                yield return null;
            }

            bool isIndicator = false;
            if (!this.isDoneProgressAll())
            {
                // The loading indicator appears only when work is still pending after the grace
                // second.
                Peltevex.Common.UI.Indicator.Start(false);
                isIndicator = true;
            }

            while(!isDoneProgressAll())
            {
                yield return null;
            }

            // Stop is called only if Start was called, which keeps the two calls paired.
            if (isIndicator)
            {
                Peltevex.Common.UI.Indicator.Stop();
            }
        }
    }
}
