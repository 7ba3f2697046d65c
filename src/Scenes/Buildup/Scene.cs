/*
 * Hosts the Buildup scene lifecycle. OnInitScene starts the buildup and notification requests,
 * asset bundle loading and the Loading coroutine; the stage load starts later in
 * OnDestroyedPrevScene. Each task owns a progress id that is marked done when it ends. Lifecycle
 * overrides return early after a request or asset error and otherwise forward to Control. Control
 * navigates back through OnAddScene, Reload and OnBackSceneBuildup. Argument and result handlers
 * copy data from other scenes into Model and Control.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using UnityEngine.SceneManagement;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Buildup;
using Peltevex.Http.Devil;
using Peltevex.Http.Notification;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.SkillPoint.SkillPointResult;
using Peltevex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using Peltevex.Game.Facility;
using Peltevex.Game.Notifications;
using Peltevex.Game.Tutorial;

namespace Peltevex.Scenes.Buildup
{
    public class Scene : Common.Scene.Base
    {
        Control control_ = null;

        Model model_ = null;

        Result result_ = null;

        #region スレッド
        /// <summary>
        /// Set by the asset bundle callback whether or not loading succeeded; LoadBuildup waits on
        /// it.
        /// </summary>
        bool loadedStage = false;

        /// <summary>
        /// Non-null once the stage load started; OnDestroyedPrevScene checks it so the load is not
        /// started twice, and OnOverrideDestroyScene clears it.
        /// </summary>
        UnityEngine.AsyncOperation asyncStage = null;

        readonly uint ProgressID_Connect = calcHash("connect");

        /// <summary>
        /// Initialized here so the error checks in the overrides have an object to read; Connect
        /// replaces it.
        /// </summary>
        Connect connect_ = new Connect();

        readonly uint ProgressID_Ab = calcHash("ab");

        readonly uint ProgressID_Buildup = calcHash("buildup");

        readonly uint ProgressID_ConnectNotice = calcHash("connect_notice");

        bool abError = false;
        #endregion

        public Scene()
        {

        }

        /// <summary>
        /// 生成時
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();

            Connect();

            LoadAB();

            startCoroutine("Loading", Loading());
        }

        /// <summary>
        /// 前シーンと入れ替わるタイミング
        /// </summary>
        public override void OnDestroyedPrevScene()
        {
            //ステージ読み込みはResourcesが消えた後じゃないと出来ないので、Destroyのタイミングで読み込む
            if (asyncStage == null)
                startCoroutine("buildup", LoadBuildup());
        }

        /// <summary>
        /// 読み込み後のシーン開始時
        /// </summary>
        public override void OnStartScene()
        {
            if (connect_.error == true || abError == true) return;

            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
            Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Serif.CueSheetName);
            control_.OnStart();
        }

        /// <summary>
        /// シーン開始時制御命令
        /// </summary>
        public override void OnStartControl()
        {
            if (connect_.error == true || abError == true) return;
            enableBack = true;
        
            control_.StartControl();
        }
	
        /// <summary>
        /// シーン終了時制御命令
        /// </summary>
        public override void OnStopControl()
        {
            if (connect_.error == true || abError == true) return;
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// シーン終了時
        /// </summary>
        public override void OnEndScene()
        {
            if (connect_.error == true || abError == true) return;
            control_.OnEnd(nextScene);

            Peltevex.Common.UI.FlyText.View.Clear();
        }
        
        /// <summary>
        /// 消される時
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Swapping to "empty" removes the loaded stage before its bundle is unloaded; clearing
            // asyncStage lets the next instance load the stage again.
            UnityEngine.SceneManagement.SceneManager.LoadScene("empty");
            TALVORA.Ab.Manager.Unload("buildup.unity");
            TALVORA.uGUI.Manager.ClearGroup("buildup");
            Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(Serif.CueSheetName);
            Peltevex.Game.Chat.Control.Close();
            asyncStage = null;
        }

        /// <summary>
        /// 戻るキー押下時
        /// </summary>
        public override void OnBackScene()
        {
            // The back key is ignored while a tutorial drama type is set.
            if (control_.tutorialType_ == Control.TutorialType.None)
                control_.OnClickBackKey();
        }

        public void OnBackSceneBuildup()
        {
            // nextScene is empty here, so Control.OnEnd takes its default branch and hides the
            // view.
            Peltevex.Sys.Scene.Manager.Back(result_);
            control_.OnEnd(nextScene);
        }

        string nextScene = string.Empty;

        public void OnAddScene(string sceneId, object arg = null)
        {
            // nextScene is set only for the duration of the Add call, so only callbacks made
            // during it see the new scene id.
            nextScene = sceneId;
            Sys.Scene.Manager.Add(sceneId, arg);
            control_.NextScene(sceneId);
            nextScene = string.Empty;
        }

        public void Reload()
        {
            // Changing to Buildup itself reruns the whole setup, including fresh server requests.
            Sys.Scene.Manager.Change("Buildup", Sys.Scene.Attribute.NoReturnFade);
        }

        void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Takes the upgrade tutorial from the argument and empties old notifications before
            // new requests add to them.
            model_.UGTutorialData = arg.igt;
            model_.notification_list.Clear();
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SkillPoint.SkillPointResult.Result res)
        {
            // Enters the Learn state only when facility data is already present.
            if (res.tutorialClear == Peltevex.Scenes.SkillPoint.SkillPointResult.Result.Tutorial.Learn &&
                control_.facility_ != null)
            {
                // intro 経由でfacilityを設定してないから、
                // flavor と dialogが消されたbuildupになる。
                control_.SetTutorialState(Control.TutorialState.Learn);
            }
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Boost.Result res)
        {
            if (res.add_notification_list != null && res.add_notification_list.Count > 0)
            {
                model_.AddNotification(res.add_notification_list);
            }
        }


        #region connect
        void Connect()
        {
            addProgress(ProgressID_Connect);
            connect_ = new Connect();

            if (control_.tutorialState_ != Control.TutorialState.Learn)
            {
                // On success copies facility and finished ids to Control and, for tutorial 301,
                // stores and starts it. On failure it returns to the title. The connect progress
                // is marked done either way.
                connect_.RequestBuildup((_res, res_code) =>
                {
                    if (_res != null && res_code == 0)
                    {
                        control_.facility_ = _res.facility;
                        control_.finishedTutorials_ = _res.finished_tutorial_id;
                        if (_res.igt != null && _res.igt.id == 301)
                        {
                            model_.igt = _res.igt;
                            System.Action onTutorialEnd = () =>
                            {
                                setDoneProgress(ProgressID_Connect);
                            };

                            control_.TutorialStart(_res.igt, onTutorialEnd);
                        }
                        // Pending tutorials are taken only when no upgrade tutorial was passed in,
                        // each only if its id is unfinished. Example: finished [302, 305] sets
                        // Maga and Evo data only.
                        if (model_.UGTutorialData == null)
                        {
                            // チュートリアルが終了されてなかったら持ってくるという意味らしい?
                            if (!Array.Exists(_res.finished_tutorial_id, T => T == 305))
                            {
                                model_.SkillTutorialData = _res.igt_skill;
                            }
                            if (!Array.Exists(_res.finished_tutorial_id, T => T == 306))
                            {
                                model_.MagaTutorialData = _res.igt_maga;
                            }
                            if (!Array.Exists(_res.finished_tutorial_id, T => T == 302))
                            {
                                model_.EnhanceTutorialData = _res.igt_enhance;
                            }
                            if (!Array.Exists(_res.finished_tutorial_id, T => T == 303))
                            {
                                model_.EvoTutorialData = _res.igt_evo;
                            }
                        }
                    }
                    else
                    {
                        Peltevex.Common.Static.ReturnTitle();
                    }
                    setDoneProgress(ProgressID_Connect);
                });

                // NOTE: この前の通信の中にnotificationの情報がないので、別にする。
                addProgress(ProgressID_ConnectNotice);
                Peltevex.Game.Notifications.Connect conn = new Peltevex.Game.Notifications.Connect();
                conn.RequestNotification(3,
                    (_res, _res_code) =>
                {
                    if (_res != null && _res.notifications != null)
                    {
                        model_.notification_list.AddRange(_res.notifications);
                    }
                    setDoneProgress(ProgressID_ConnectNotice);
                });
            }
            else
            {
                // In the Learn state no request is made and the connect progress is marked done at
                // once.
                setDoneProgress(ProgressID_Connect);
            }
        }
        #endregion

        #region ab
        void LoadAB()
        {
            // The buildup progress is registered here, while its load starts only in
            // OnDestroyedPrevScene.
            addProgress(ProgressID_Ab);
            addProgress(ProgressID_Buildup);

            TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"));
            TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData());

            AbInitLoader.Setup((_success) => 
            {
                loadedStage = true;

                abError = !_success;
                setDoneProgress(ProgressID_Ab);
                if (abError == true)
                {
                    TALVORA.Common.Singleton<Common.Context>.Instance.SetEnableClearCamera(true);
                    // On failure LoadBuildup stops without marking the buildup progress done, so
                    // it is removed to keep Loading from waiting on it.
                    removeProgress(ProgressID_Buildup);
                }
            });
        }
        #endregion

        IEnumerator LoadBuildup()
        {
            while (loadedStage == false)
            {
                yield return null;
            }

            if (abError == true) yield break;

            // A null operation means no stage was loaded, and the buildup progress stays open.
            asyncStage = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("buildup");
            if (asyncStage == null) yield break;

            while (!asyncStage.isDone)
            {
                yield return null;
            }

            setDoneProgress(ProgressID_Buildup);
        }

        /// <summary>
        /// Waits for connect, then for up to one second of real time. If all progress ends in that
        /// window, no indicator is shown. Example: done at 0.4 s shows none; done at 3 s shows the
        /// indicator from 1 s to 3 s.
        /// </summary>
        IEnumerator Loading()
        {
            while (checkDoneProgress(ProgressID_Connect) == false)
            {
                yield return null;
            }

            // After an error nothing more is awaited and no indicator is started.
            if (connect_.error || abError) yield break;

	        {
                //最低でも1秒のインディケータを出して強制的にウェイトをいれます
                float time = UnityEngine.Time.realtimeSinceStartup;
                float wtime = time + 1f;
                while (UnityEngine.Time.realtimeSinceStartup < wtime)
                {
                    if (isDoneProgressAll() == true)
                    {
                        yield break;
                    }
                    yield return null;
                }
            }

            bool is_indicator = false;
            if (isDoneProgressAll() == false)
            {
                Indicator.Start(false);
                is_indicator = true;
            }

            while (isDoneProgressAll() == false)
            {
                yield return null;
            }
            if (is_indicator)
            {
                Indicator.Stop();
            }
        }
    }
}
