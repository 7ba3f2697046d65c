/*
 * Runs the Buildup menu for Scene, which calls OnInit, then OnStart after loading, StartControl
 * and StopControl around input, and OnEnd on leaving. OnStart builds the View on first entry, or
 * shows and refreshes it on return, then plays at most one pending tutorial drama from Model data
 * in a fixed priority, or else opens the main menu and chat. View callbacks lead to
 * Scene.OnAddScene for sub-screens, to the upgrade window, or to help. Tutorial data is handed
 * from Model to a drama view and nulled once played.
 */
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using Peltevex.Http.Notification;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Dialog;
using Peltevex.Scenes.Buildup.UI;
using System;
using System.Collections.Generic;
using TALVORA.Text;
using Peltevex.Http.Facility;
using Peltevex.Game.Drama;
using System.Collections;
using Peltevex.Game.Upgrade;
using Peltevex.Game.Facility;
using Peltevex.Game.Tutorial;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Chat;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Magatama;
using Text = TALVORA.Text.Manager;

namespace Peltevex.Scenes.Buildup
{
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Finished tutorial ids copied from the buildup response in Scene.Connect; null until that
        /// succeeds, in which case CharacterTalkText falls back to the top line.
        /// </summary>
        public int [] finishedTutorials_ = null;

        /// <summary>
        /// Scene.ReceiveResult sets Learn after a skill point tutorial clears. While Learn, OnStart
        /// replays the skill drama, OnClickBtn hands the skill data to the Learn scene, and
        /// Scene.Connect skips its requests. OnDestroy resets it to None.
        /// </summary>
        public TutorialState tutorialState_ = TutorialState.None;

        /// <summary>
        /// Set by OnDramaStart and sent with every drama tap; Scene.OnBackScene forwards the back
        /// key only while this is None.
        /// </summary>
        public TutorialType tutorialType_ = TutorialType.None;

        /// <summary>
        /// Facility data from the buildup response; decides whether upgrading is offered and is
        /// passed to every upgrade window.
        /// </summary>
        public Peltevex.Http.Facility.SCFacility facility_ = null;

        Scene scene_ = null;

        Model model_ = null;

        View view_ = null;

        Mode mode_ = null;

        //ミニコインMVP
        ResourceView miniResource = null;

        /// <summary>
        /// Set by TutorialStart but read only when OnStart first creates the view, so it takes
        /// effect only if TutorialStart ran before that.
        /// </summary>
        bool isFirstTutorial = false;

        public static Transform SceneObject = null;

        public enum TutorialState
        {
            None,
            Learn,
        }

        public enum TutorialType
        {
            None,
            SkillPoint,
            Learn,
            Maga,
            Enhance,
            Evo,
        }

        enum State
        {
            None,
            Init,
            Wait,
            Term,
        }

        public void OnInit()
        {
            Singleton<Peltevex.Common.Context>.Instance.SetEnableClearCamera(false);
        }

        public void OnStart()
        {
            string param = null;
            if (view_ == null)
            {
                // First entry only: while tutorial 301 is playing, the model's sort filter is
                // reset before the view is built.
                if (Peltevex.Game.Tutorial.Utility.IsPlay(model_.igt, 301)) 
                {
                    model_.ClearSortFilter(); //直前がintro.unityだと保存されずにくる
                }
                
                // When an object tagged "scene" exists, it is moved under this component, so it is
                // destroyed with it, and exposed through SceneObject.
                GameObject scene = GameObject.FindGameObjectWithTag("scene");

                if (scene != null)
                {
                    scene.transform.SetParent(transform);
                    SceneObject = scene.transform;
                }


                {
                    // Open flags arrive in BuildupType order. The notification list is copied to
                    // an array, so later additions reach the view only through Restart.
                    view_ = View.Create(model_.GetOpenFlags(),
                                        param,
                                        facility_.CanUpgrade(),
                                        isFirstTutorial,
                                        model_.notification_list.ToArray());
                    view_.InfoCreate(Text.GetText("buildup_info_msg"));

                    mode_.set(State.Wait);
                }
            }
            else
            {
                //戻って来た時に非表示になっているのを戻す
                view_.gameObject.SetActive(true);
                // Return from a sub-scene: the view that OnEnd hid is shown again, with current
                // open flags and notifications, which Boost results may have added to.
                view_.Restart(model_.GetOpenFlags(), param, model_.notification_list.ToArray());
            }

            //ミニコインMVP
            if (miniResource == null)
            {
                // Created once under the view and only restarted on later entries, so the gold
                // display is not duplicated.
                miniResource = ResourceView.CreateSingle(
                    Peltevex.Game.PlayerInfo.ResourceType.Gold,
                    view_.transform,
                    Layer.Overlay);
            }
            else
            {
                miniResource.OnRestart();
            }


            // First match wins. With tutorial 301 data present nothing runs, because Scene.Connect
            // already started it and OnTutorialEnd chains the enhance drama. Next come the Learn
            // state, then pending enhance, evolve and upgrade dramas. Only when none apply are the
            // main menu and chat opened.
            if (model_.igt != null)
            {
            }
            else if (tutorialState_ == TutorialState.Learn)
            {
                // ドラマを進めるとキャラが退場する首輪付きです
                view_.RemoveCharaView();
                // 1個目のボタン
                view_.OnClickNext(Model.BuildupType.Learn);
                // The view first moves into the Learn submenu, then the skill drama is created
                // with key "007". Its end callback does nothing, because OnClickBtn clears the
                // data later.
                OnDramaStart(TutorialType.Learn);
                ViewOnDrama.Create(model_.SkillTutorialData, "007",
                    (is_skip) => { },
                    OnTutorialTap);
            }
            else if (model_.EnhanceTutorialData != null)
            {
                // ドラマを進めるとキャラが退場する首輪付きです
                view_.RemoveCharaView();
                OnDramaStart(TutorialType.Enhance);
                // Nulling the data at drama end keeps the next OnStart from playing it again.
                ViewOnDrama.Create(model_.EnhanceTutorialData, "001",
                    (is_skip) => { model_.EnhanceTutorialData = null; view_.OnDramaEnd(); },
                    OnTutorialTap);
            }
            else if (model_.EvoTutorialData != null)
            {
                // ドラマを進めるとキャラが退場する首輪付きです
                view_.RemoveCharaView();
                OnDramaStart(TutorialType.Evo);
                ViewOnDrama.Create(model_.EvoTutorialData, "001",
                    (is_skip) => { model_.EvoTutorialData = null; view_.OnDramaEnd(); },
                    OnTutorialTap);
            }
            else if (model_.UGTutorialData != null)
            {
                // The upgrade button is marked first. At drama end OnTutorialClickUpgrade must run
                // before UGTutorialData is nulled, because it reads that data.
                view_.TutorialUgSet(true);
                ViewOnDrama.Create(model_.UGTutorialData, "002",
                    (is_skip) =>
                    {
                        OnTutorialClickUpgrade();
                        view_.TutorialUgSet(false);
                        model_.UGTutorialData = null;
                    },
                    null);
            }
            else
            {
                Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.Facility, null);
                Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);
            }
           
            view_.onLock = OnLockProc;

        }

        /// <summary>
        /// Called from Scene.Connect. At drama end it runs the caller's callback first, then
        /// OnTutorialEnd.
        /// </summary>
        public void TutorialStart(Peltevex.Http.Tutorial.SCInGameTutorial tut, Action onTutorialEnd)
        {
            ViewOnDrama.Create(tut, "001",
                (is_skip) => { onTutorialEnd(); OnTutorialEnd(); },
                null);
            //スキル覚え時に昇格演出をするかどうかの判別に使います
            isFirstTutorial = true;
        }

        void OnDramaStart(TutorialType type)
        {
            tutorialType_ = type;
            view_.OnDramaStart(type);
        }

        /// <summary>
        /// Runs each time Scene hands over input. The book and help handlers reset the view's
        /// pressed state before adding Boost or BuildupHelp.
        /// </summary>
        public void StartControl()
        {
            view_.onClickBack = OnClickBack;
            view_.onClick = OnClickBtn;
            view_.onClickLearn = OnClickLearn;
            view_.onClickMaga = OnClickMaga;
            view_.onClickUpgrade = OnClickUpgrade;

            view_.onClickBook = () =>
            {
                view_.ResetPressType();
                scene_.OnAddScene("Boost",
                                    new Peltevex.Scenes.Boost.Argument(
                                        false, false));
            };
            
            view_.onClickHelp = () =>
            {
                view_.ResetPressType();
                OnClickHelp();
            };

            Peltevex.Game.Chat.Control.EnableControl();
        }

        /// <summary>
        /// Adds the sub-scene for the pressed button on top of Buildup. Example: Magatama opens
        /// "Magatama.SelectDevil" while DevilMagatama opens "Magatama.List". A value outside the
        /// switch falls back to its enum name.
        /// </summary>
        void OnClickBtn(Model.BuildupType type)
        {
            object argv = null;
            // In the Learn state the pending skill tutorial becomes the Learn scene's argument and
            // is cleared here, so it is handed over once.
            if (tutorialState_ == TutorialState.Learn)
            {
                argv = new Peltevex.Scenes.Learn.Argument(0, model_.SkillTutorialData);
                model_.SkillTutorialData = null;
            }

            string sceneId = string.Empty;

            switch (type)
            {
                case Model.BuildupType.Enhance:       sceneId = "Enhance"; break;
                case Model.BuildupType.Awaken:        sceneId = "Awaken"; break;
                case Model.BuildupType.Learn:         sceneId = "Learn"; break;
                case Model.BuildupType.Evolve:        sceneId = "Evolve"; break;
                case Model.BuildupType.Magatama:      sceneId = "Magatama.SelectDevil"; break;
                case Model.BuildupType.DevilSale:     sceneId = "DevilSale"; break;
                case Model.BuildupType.SkillPoint:    sceneId = "SkillPoint"; break;
                case Model.BuildupType.DevilMagatama: sceneId = "Magatama.List"; break;
                default:
                    sceneId = type.ToString();
                    break;
            }

            scene_.OnAddScene(sceneId, argv);

            //ヘルプの多重呼び出し対策
            view_.HelpBtn.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Detaches the back, menu, upgrade and book callbacks and disables chat input until
        /// StartControl runs again.
        /// </summary>
        public void StopControl()
        {
            view_.onClickBack = null;
            view_.onClick = null;
            view_.onClickUpgrade = null;
            view_.onClickBook = null;
            Peltevex.Game.Chat.Control.DisableControl();
        }

        /// <summary>
        /// nextScene from Scene is non-empty only while OnAddScene is adding a scene. A Dialog is
        /// layered over the menu, so the view stays. Any other value ends and hides the view and
        /// turns the clear camera back on, undoing OnInit.
        /// </summary>
        public void OnEnd(string nextscene)
        {
            switch (nextscene)
            {
              default:
                view_.End();
                view_.gameObject.SetActive(false);
                Singleton<Peltevex.Common.Context>.Instance.SetEnableClearCamera(true);
                break;
              case "Dialog":
                break;
            }
        }

        public void NextScene(string scene)
        {
        }

        public void SetTutorialState(TutorialState state)
        {
            tutorialState_ = state;
        }

        public void OnClickBackKey()
        {
            view_.OnClickBack();
        }

        /// <summary>
        /// learn is true when backing out of the Learn submenu: the view returns to the top menu
        /// with current open flags and the top info text. Otherwise Buildup itself is left through
        /// Scene.
        /// </summary>
        void OnClickBack(bool learn)
        {
            view_.SetActiveBookUI(false);

            if (learn)
            {
                view_.BackFromLearnMenu(model_.GetOpenFlags());
                view_.InfoCreate(Text.GetText("buildup_info_msg"));
            }
            else
            {
                scene_.OnBackSceneBuildup();
            }
        }

        /// <summary>
        /// The menu canvas and view are hidden while the upgrade window is open. Each upgrade
        /// refreshes the badge. On close, any upgrade reloads the whole Buildup scene so facility
        /// data is fetched again; otherwise the menu is just shown.
        /// </summary>
        void OnClickUpgrade()
        {
            view_.GetComponent<Canvas>().enabled = false;
            view_.Hide();
            Peltevex.Game.Upgrade.Control c = new Peltevex.Game.Upgrade.Control(facility_, null);
            c.onUpgrade = (ugFac) =>
            {
                view_.SetUpgradeBadge(ugFac);
            };
            c.onClose = (upgraded) =>
            {
                if(upgraded)
                {
                    scene_.Reload();
                }
                view_.GetComponent<Canvas>().enabled = true;
                view_.Show();
            };
        }

        void OnTutorialClickUpgrade()
        {
            view_.GetComponent<Canvas>().enabled = false;
            view_.Hide();
            // Same flow as OnClickUpgrade, except the window receives the upgrade tutorial data
            // and the badge is not updated.
            Peltevex.Game.Upgrade.Control.InitParam params_ = new Peltevex.Game.Upgrade.Control.InitParam(model_.UGTutorialData);
            Peltevex.Game.Upgrade.Control c = new Peltevex.Game.Upgrade.Control(facility_, params_);
            c.onUpgrade = (ugFac) =>
            {
            };
            c.onClose = (upgraded) =>
            {
                if (upgraded)
                {
                    scene_.Reload();
                }
                view_.GetComponent<Canvas>().enabled = true;
                view_.Show();
            };
        }

        void OnClickHelp()
        {
            scene_.OnAddScene("BuildupHelp", null);
        }

        void OnTutorialTap(string tag)
        {
            view_.InvokeDramaTap(tutorialType_, tag);
        }

        /// <summary>
        /// Reports tutorial 301 as ended and clears it from the model. OnStart started no other
        /// drama while it was set, so a pending enhance drama starts here instead.
        /// </summary>
        void OnTutorialEnd()
        {
            TutorialDramaConnect.InGameTutorialEnd(301, false, null, null, 0);
            model_.igt = null;

            if (model_.EnhanceTutorialData != null)
            {
                // ドラマを進めるとキャラが退場する首輪付きです
                view_.RemoveCharaView();
                OnDramaStart(TutorialType.Enhance);
                ViewOnDrama.Create(model_.EnhanceTutorialData, "001",
                    (is_skip) => { model_.EnhanceTutorialData = null; view_.OnDramaEnd(); },
                    OnTutorialTap);
            }
        }

        /// <summary>
        /// The skill drama plays only outside the Learn state while skill data is pending. Its data
        /// is not cleared here, and its close callback removes the character view. The info text
        /// changes in every case.
        /// </summary>
        void OnClickLearn()
        {
            if (tutorialState_ == TutorialState.None)
            {
                if (model_.SkillTutorialData != null)
                {
                    OnDramaStart(TutorialType.SkillPoint);
                    Action<string[]> closeFunc = (param) => { view_.RemoveCharaView(); };
                    ViewOnDrama.Create(model_.SkillTutorialData, "001",
                        (is_skip) => { view_.OnDramaEnd(); },
                        OnTutorialTap,
                        closeFunc);
                }
            }

            view_.InfoCreate(Text.GetText("buildup_learn_info_msg"));
        }

        /// <summary>
        /// The pending magatama drama plays once, with its data cleared at drama end. The book UI
        /// shown here is hidden again by OnClickBack.
        /// </summary>
        void OnClickMaga()
        {
            if (model_.MagaTutorialData != null)
            {
                OnDramaStart(TutorialType.Maga);
                ViewOnDrama.Create(model_.MagaTutorialData, "001",
                    (is_skip) => { model_.MagaTutorialData = null; },
                    OnTutorialTap);
            }

            view_.InfoCreate(Text.GetText("buildup_maga_info_msg"));

            view_.SetActiveBookUI(true);
        }

        /// <summary>
        /// Returns an unlock line for the first of evolve, awaken, learn, magatama and devil sale
        /// whose menu is open while its paired tutorial (303, 304, 305, 306, 317) is unfinished.
        /// The line is prefix, newline, then suffix with the menu name inserted. Example: finished
        /// {303} with evolve and awaken open skips evolve and returns the awaken line. Otherwise
        /// the top line is returned.
        /// </summary>
        string CharacterTalkText()
        {
            if (finishedTutorials_ == null)
            {
                return Text.GetText("buildup_talk_top");
            }

            HashSet<int> finishedTutorials = new HashSet<int>(finishedTutorials_);

            string unlockTalkKeyPrefix = "buildup_talk_unlock_";

            if (!finishedTutorials.Contains(303) &&
                model_.IsOpen(Model.BuildupType.Evolve))
            {
                return Text.GetText(unlockTalkKeyPrefix + "prefix") + '\n' +
                    Text.GetText(unlockTalkKeyPrefix + "suffix",
                                 Text.GetText(unlockTalkKeyPrefix + "evolve"));
            }
            else if (!finishedTutorials.Contains(304) &&
                     model_.IsOpen(Model.BuildupType.Awaken))
            {
                return Text.GetText(unlockTalkKeyPrefix + "prefix") + '\n' +
                    Text.GetText(unlockTalkKeyPrefix + "suffix",
                                 Text.GetText(unlockTalkKeyPrefix + "awaken"));
            }
            else if (!finishedTutorials.Contains(305) &&
                     model_.IsOpen(Model.BuildupType.Learn))
            {
                return Text.GetText(unlockTalkKeyPrefix + "prefix") + '\n' +
                    Text.GetText(unlockTalkKeyPrefix + "suffix",
                                 Text.GetText(unlockTalkKeyPrefix + "learn"));
            }
	        else if (!finishedTutorials.Contains(306) &&
                     model_.IsOpen(Model.BuildupType.Magatama))
            {
                return Text.GetText(unlockTalkKeyPrefix + "prefix") + '\n' +
                    Text.GetText(unlockTalkKeyPrefix + "suffix",
                                 Text.GetText(unlockTalkKeyPrefix + "magatama"));
            }
            else if (!finishedTutorials.Contains(317) &&
                     model_.IsOpen(Model.BuildupType.DevilSale))
            {
                return Text.GetText(unlockTalkKeyPrefix + "prefix") + '\n' +
                    Text.GetText(unlockTalkKeyPrefix + "suffix",
                                 Text.GetText(unlockTalkKeyPrefix + "devilsale"));
            }

            return Text.GetText("buildup_talk_top");
        }

        /// <summary>
        /// Lock handler coroutine for the view. It shows an OK dialog whose text key ends in num (3
        /// gives "buildup_lock_3") and yields each frame until the dialog's button index replaces
        /// the -1 sentinel.
        /// </summary>
        IEnumerator OnLockProc(int num)
        {
            int rep = -1;
            var arg = new Peltevex.Scenes.Dialog.Argument(
                null,
                Text.GetText("buildup_lock_" + num),
                Peltevex.Common.UI.Dialog.Size.Auto,
                (idx) => rep = idx,
                Peltevex.Common.UI.Dialog.Button.Ok);
            scene_.OnAddScene("Dialog", arg);
            while (rep == -1) { yield return null; }
        }
        
        #region state

        /// <summary>
        /// State handlers are named after State members with Init and Proc suffixes; only Term_Init
        /// does work, returning the machine to None.
        /// </summary>
        void Init_Init() { }
        void Wait_Init() { }
        void Wait_Proc() { }
        void Term_Init()
        {
            mode_.set(State.None);
        }

        #endregion

        #region Unity
        void Awake()
        {
            // OnStart calls mode_.set, so the state machine is built here and started in None;
            // Update advances it every frame.
            mode_ = Mode.create<State>(this);

	        mode_.set(State.None);
        }

        void Update()
        {
            mode_.proc();
        }

        void OnDestroy()
        {
            // Clears the Learn state and the static scene reference so they do not carry over to a
            // later Buildup instance.
            SetTutorialState(TutorialState.None);
            SceneObject = null;
        }
        #endregion
    }
}
