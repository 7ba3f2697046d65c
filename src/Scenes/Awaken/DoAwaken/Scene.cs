/*
 * Hosts the awakening step as a scene tracked by two progress entries: the awaken request and
 * asset loading. OnInitScene registers both, sends the request, starts loading the devil's model
 * prefab, and runs Loading. Loading waits for the request and shows an indicator only if
 * everything is not done within one second. Each lifecycle override returns early when
 * connect_.error is set, and asset setup failure also sets it. On destroy the same prefab path is
 * rebuilt and unloaded.
 */
using System.Collections;
using Http = Peltevex.Http;
using uGUI = TALVORA.uGUI;
using UnityEngine;
using Peltevex.Game.Chat;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http;
using Peltevex.Http.Awaken;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Awaken.AwakenResult;
using Peltevex.Sys;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;
using Peltevex.Common.Scene;
using Peltevex.Common;
using TALVORA;
using TALVORA.Ab;

namespace Peltevex.Scenes.Awaken.DoAwaken
{
    //シーンクラス
    public class Scene : Base
    {
        // IDD
        private readonly uint ProgressID_Connect = calcHash("connect");
        /// <summary>
        /// Progress keys are hashes of fixed names; addProgress, setDoneProgress and the checks
        /// must all use these same fields.
        /// </summary>
        private readonly uint ProgressID_Ab = calcHash("ab");

        // 接続
        private Connect connect_ = new Connect();

        public Argument argument;

        public AwakenExecResponse awakenResult;

        Control control_;

        public override void OnInitScene()
        {

            // Back navigation stays off for the whole step, and OnStopControl sets it false again.
            enableBack = false;

            addProgress(ProgressID_Connect);
            addProgress(ProgressID_Ab);

            control_.OnInit();

            // Connect and LoadAB both read argument.devil, so ReceiveArgument must have run before
            // this point.
            Connect();

            LoadAB();

            startCoroutine("Loading", Loading());
        }

        public override void OnStartScene()
        {
            if (connect_.error)
            {
                return;
            }

            control_.OnStart();

            Sys.Sound.BGM.Player.Stop(true);
        }

        public override void OnStartControl()
        {
            if (connect_.error)
            {
                return;
            }

            control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (connect_.error)
            {
                return;
            }

            enableBack = false;

            control_.StopControl();
        }

        public override void OnEndScene()
        {
            if (connect_.error)
            {
                return;
            }

            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            uGUI.Manager.ClearGroup("awaken_do_awaken");
            uGUI.Manager.ClearGroup("awaken_release_skill");

            //Prefabの解放
            var bd = Common.Context.FindDevil(argument.devil.id);

            // Must match the path built in LoadAB, so that the prefab loaded there is the one
            // released.
            var path = "dvl_mdl_" + bd.img + ".prefab";
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(path), false);
        }

        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        public void OnNextScene(string sceneId, object arg)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        //前シーンからの受け取り
        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            base.ReceiveArgument(prevSceneId, arg);
            // Any argument that is not a DoAwaken.Argument makes this cast throw
            // InvalidCastException.
            argument = (Argument)arg;
        }

        private void OnConnectError()
        {
            OnBackScene();
        }

        private void Connect()
        {
            connect_.RequestAwakenExec(argument.devil.uniq, argument.useScroll
                                     , (AwakenExecResponse _res, int res_code) =>
            {
                // A non-zero result code leaves awakenResult unset and goes back. The connect
                // progress is marked done in both cases so that Loading stops waiting.
                if (res_code == 0)
                {
                    awakenResult = _res;
                }
                else
                {
                    OnConnectError();
                }
                setDoneProgress(ProgressID_Connect, true);
            });
        }

        private void LoadAB()
        {
            //使用するデビルのプレハブをロードする
            SCBD bd = Common.Context.FindDevil(argument.devil.id);

            var devilPath = "dvl_mdl_" + bd.img + ".prefab";

            TALVORA.Ab.Data data = TALVORA.Ab.Manager.GetData(devilPath);
            TALVORA.Ab.Manager.Load(data, null, false);

            Common.AbInitLoader.Setup((bool _success) =>
            {
                setDoneProgress(ProgressID_Ab, true);
                // Asset setup failure is folded into connect_.error, so the lifecycle overrides
                // skip their work just as they do after a failed request.
                connect_.error |= !_success;
            });
        }

        private IEnumerator Loading()
        {
            while (!checkDoneProgress(ProgressID_Connect))
            {
                yield return null;
            }

            // After a failed request no indicator is ever shown.
            if (connect_.error)
            {
                yield break;
            }

            //1秒待つ
            float currentTime = Time.realtimeSinceStartup;
            float waitTime = currentTime + 1.0f;
            while (Time.realtimeSinceStartup < waitTime)
            {
                if(isDoneProgressAll())
                {
                    yield break;
                }
                yield return null;
            }

            //ロード画面
            bool isIndicator = false;
            if (!isDoneProgressAll())
            {
                //ロードインジケータ
                Indicator.Start();
                isIndicator = true;
            }

            //残りをまつ
            while (!isDoneProgressAll())
            {
                yield return null;
            }

            if (isIndicator)
            {
                Indicator.Stop();
            }
        }
    }

}
