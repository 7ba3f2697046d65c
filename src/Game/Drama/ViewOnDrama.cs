/*
 * Runs one drama as a temporary GameObject under Common.Context. A State machine in drama_mode_
 * drives it, and Update advances it each frame. A Create overload builds the object, calls the
 * matching Setup, and enters Connect, or Init when the script data is already in hand. Connect
 * requests the script, Init prepares the DramaPlayer, Load waits for resources, Proc plays and
 * watches the player status, and Term tears down. The static instance field holds the drama in
 * progress, and the static Common.Static.onReturn hook lets outside code abort it. Terminate is
 * the common exit: it stops the player, restores chat, destroys the object, and either reports the
 * skip flag to the end callback or, on error, may return to the title.
 */
using UnityEngine;
using System;

/*
    * @file   Scripts/Game/Drama/ViewOnDrama.cs
    * @brief  ドラマ再生親クラス
*/
namespace Peltevex
{
    namespace Game
    {
        namespace Drama
        {
            public class ViewOnDrama : MonoBehaviour
            {
                /// <summary>
                /// Set by every Create overload and cleared by Terminate and DramaQuit, so End and
                /// GetInstance act on the most recently created drama.
                /// </summary>
                private static ViewOnDrama instance;    //自信のインスタンス
                /// <summary>
                /// Holds the flow built in Init_Init; Load_Proc runs it until it reports that it is
                /// done.
                /// </summary>
                private Common.Flow.Program drama_program_ = new Common.Flow.Program(); //ドラマ全体のフロー

                /// <summary>
                /// Created in Awake with the State enum. Each state has handlers named after it,
                /// such as Connect_Init or Proc_Proc. Nothing in this class calls them directly;
                /// they run as this mode enters or stays in that state.
                /// </summary>
                private TALVORA.Common.Mode drama_mode_;
                /// <summary>
                /// States in the order a normal run passes through them. None is idle, used before
                /// Setup and after a quit or a load failure.
                /// </summary>
                private enum State
                {
                    None = 0,
                    Connect = 1,
                    Init = 2,
                    Load = 3,
                    Proc = 4,
                    Term = 5,
                }
                /// <summary>
                /// Only read when is_error is set. The default true sends Terminate to the title,
                /// while the onReturn hook sets it false so an outside abort ends without that.
                /// </summary>
                private bool is_title = true;   //タイトルに戻るか(エラーの時かつ true ならチェックする)

                private DramaPlayer dramaPlayer_;
                private string dramaPath;

                /// <summary>
                /// These three flags connect the Loading coroutine with the request and resource
                /// callbacks; Connect_Init resets all of them.
                /// </summary>
                private bool isLoadFinished;
                private bool isLoadSuccess;
                private bool isConnectFinish;

                private Common.Flow.Process drama_process_;


                /// ドラマ終了時のイベントアクション
                private Action<bool> mDramaEndAction;
                /// ドラマプレイヤーがタップされた時のイベントアクション
                private Action<string> mDramaTapAction;
                /// ドラマロングプレスした時のイベントアクション
                private Action<string> mDramaLongPressAction;
                /// ドラマのイベントキャッチ時のイベントアクション
                private Action<string[]> mDramaEventAction;
                /// アクターの表示、非表示時のイベントアクション
                private Action<bool> mOnActorChange;

                /// <summary>
                /// Script data passed to DramaPlayer.Initialize. It is filled by the request
                /// callback, or built directly from an AR response.
                /// </summary>
                private Http.Drama.DramaResponse response;

                private bool is_black_bg_flag; ///< ブラックバックを表示するか

                /// <summary>
                /// Stays 0 except in the in-game tutorial overload; it is compared with 112
                /// wherever chat is closed or restored.
                /// </summary>
                private int igt_id; ///< igt_id

                private bool is_enable_chat = false; /// 現在のIGTを再生後にチャットログを有効にするか

                private bool is_menu; ///< 左下メニューを有効にするか

                /// <summary>
                /// Set by any failure path or by the onReturn hook; it makes Terminate skip the end
                /// callback.
                /// </summary>
                private bool is_error = false;

                private bool is_igt_skip = false; ///< IGのスキップを有効にするか
                /// <summary>
                /// Copied from the player in Terminate just before the player is torn down, then
                /// handed to the end callback.
                /// </summary>
                private bool is_skip = false; ///< スキップが行われたか

                /// 毎tutorialごとの生成
                /// @tag Instance
                public static ViewOnDrama Create(
                    Http.Tutorial.SCInGameTutorial igt,
                    string suffix,
                    Action<bool> endAction = null,
                    Action<string> tapAction = null,
                    Action<string[]> eventAction = null,
                    bool is_black_bg = false,
                    TALVORA.uGUI.Layer layer = TALVORA.uGUI.Layer.Overlay,
                    bool is_menu = false)
                {
                    // An id of 0 bypasses the list check. A non-zero id missing from the in-game
                    // tutorial list returns null and creates nothing, so callers must handle null.
                    if (igt.id != 0 && !Common.Context.IsInGameTutorialList(igt.id)) { return null; }
                    Game.AutoPlay.Control.Remove();
                    GameObject go = new GameObject("OnDrama");
                    instance = go.AddComponent<ViewOnDrama>();
                    go.transform.SetParent(Common.Context.Instance.transform);
                    instance.Setup(igt, suffix, endAction, tapAction, eventAction, is_black_bg, layer, is_menu);
                    // For any id other than 112, the chat log is closed and is_enable_chat is set,
                    // which later makes Terminate or DramaQuit re-enable chat control.
                    if (igt.id != 112) { ///< イベントチュートのみチャットを無効にしない
                        Chat.Control.CloseChatLog();
                        instance.is_enable_chat = true;
                    }
                    // Installs a one-shot abort hook. When it runs while this drama is live, it
                    // marks an error but clears is_title, so Terminate neither calls the end
                    // callback nor returns to the title. It then clears itself, and Terminate also
                    // clears it on a normal end.
                    Common.Static.onReturn = () =>
                    {
                        if (instance != null)
                        {
                            instance.is_error = true;
                            instance.is_title = false;
                            instance.DramaEnd();
                        }
                        Common.Static.onReturn = null;
                    };
                    return instance;
                }

                /// 毎tutorialごとの生成
                /// @tag Instance
                public static ViewOnDrama Create(
                    string path,
                    Action<bool> endAction = null,
                    Action<string> tapAction = null,
                    Action<string[]> eventAction = null,
                    bool is_black_bg = false,
                    TALVORA.uGUI.Layer layer = TALVORA.uGUI.Layer.Overlay,
                    bool is_menu = false)
                {
                    // This path-based overload skips the tutorial list check and leaves igt_id at
                    // 0, so chat is not closed unless IsEnableChat is set later.
                    Game.AutoPlay.Control.Remove();
                    GameObject go = new GameObject("OnDrama");
                    instance = go.AddComponent<ViewOnDrama>();
                    go.transform.SetParent(Common.Context.Instance.transform);
                    instance.Setup(path, endAction, tapAction, eventAction, is_black_bg, layer, is_menu);
                    Common.Static.onReturn = () =>
                    {
                        if (instance != null)
                        {
                            instance.is_error = true;
                            instance.is_title = false;
                            instance.DramaEnd();
                        }
                        Common.Static.onReturn = null;
                    };
                    return instance;
                }

                /// <summary>
                /// Unlike the other overloads, this one does not remove auto play, and its Setup
                /// skips the network request by entering Init directly.
                /// </summary>
                public static ViewOnDrama Create(
                Http.AR.ARTalkEventTutorialResponse res_,
                Action<bool> endAction = null,
                Action<string> tapAction = null,
                Action<string[]> eventAction = null,
                bool is_black_bg = false,
                TALVORA.uGUI.Layer layer = TALVORA.uGUI.Layer.Overlay,
                bool is_menu = false)
                {
                    GameObject go = new GameObject("OnDrama");
                    instance = go.AddComponent<ViewOnDrama>();
                    go.transform.SetParent(Common.Context.Instance.transform);
                    instance.Setup(res_, endAction, tapAction, eventAction, is_black_bg, layer, is_menu);
                    Common.Static.onReturn = () =>
                    {
                        if (instance != null)
                        {
                            instance.is_error = true;
                            instance.is_title = false;
                            instance.DramaEnd();
                        }
                        Common.Static.onReturn = null;
                    };
                    return instance;
                }

                /// 現在再生中のDramaを強制終了する
                /// @tag Instance
                public static void End()
                {
                    // Does nothing when no drama is live. Otherwise it ends the drama through
                    // DramaEnd, which also clears the "drama" UI group; whether the end callback
                    // runs depends on is_error at that moment.
                    if (instance != null)
                    {
                        instance.DramaEnd();
                    }
                }

                /// ドラマ再生中のView取得
                /// @tag Instance
                public static ViewOnDrama GetInstance()
                {
                    return instance;
                }

                public Action<bool> OnActorChange
                {
                    set { mOnActorChange = value; }
                }

                public Action<string> LongPressAction
                {
                    set { mDramaLongPressAction = value; }
                }


                /// <summary>
                /// Needs a player; dramaPlayer_ is null after Terminate or DramaQuit, or when
                /// View.Create returned null.
                /// </summary>
                public void SetWipeCamera(Camera camera)
                {
                    dramaPlayer_.WipeCamera = camera;
                }

                /// ドラマプレイヤーを取得する
                /// @tag Instance
                public DramaPlayer DramaPlayer
                {
                    get { return this.dramaPlayer_; }
                }

                /// ゲーム中にチャットログの機能を有効、無効にする
                /// @tag Instance
                public bool IsEnableChat
                {
                    set { is_enable_chat = value; }
                    get { return is_enable_chat; }
                }

                /// <summary>
                /// Returns 0 for dramas not created from an in-game tutorial.
                /// </summary>
                public int GetCurrentPlayIgtId()
                {
                    return igt_id;
                }

                /// チュートリアル中断時に呼ばれる
                /// @tag Instance
                public void DramaQuit()
                {
                    // Moving to None first leaves no state handler active for this object.
                    drama_mode_.set(State.None);

                    // Chat is re-enabled only if Create closed it or IsEnableChat set the flag.
                    if (igt_id != 112 && is_enable_chat)
                    {  ///< イベントチュートのみチャットを無効にしない
                        Game.Chat.Control.EnableControl();
                    }

                    if (dramaPlayer_ != null)
                    {
                        dramaPlayer_.Terminate();
                        dramaPlayer_ = null;
                    }

                    // Unlike Terminate, this destroys the object at once through the static
                    // instance. It invokes no end callback, does not clear Common.Static.onReturn
                    // and does not clear the "drama" UI group.
                    GameObject.DestroyImmediate(instance.gameObject);
                    instance = null;
                }

                /// 本チュートリアルを設定する
                /// @tag Instance
                private void Setup(Http.Tutorial.SCInGameTutorial igt, string suffix, Action<bool> endAction, Action<string> tapAction, Action<string[]> eventAction, bool is_black_bg, TALVORA.uGUI.Layer layer, bool is_menu)
                {
                    // The script path is the tutorial's prefix with the caller's suffix appended;
                    // Connect_Init sends it in its request.
                    dramaPath = igt.prfx + suffix;
                    igt_id = igt.id;
                    mDramaEndAction = endAction;
                    mDramaTapAction = tapAction;
                    mDramaEventAction = eventAction;
                    is_black_bg_flag = is_black_bg;
                    this.is_menu = is_menu;
                    // The tutorial's own skip setting is passed to Play in Proc_Init; the other
                    // overloads leave it false.
                    is_igt_skip = igt.is_skip;

                    // View.Create may return null, so the player is configured only when present;
                    // later states use dramaPlayer_ without a check.
                    dramaPlayer_ = View.Create(layer);
                    if (dramaPlayer_ != null)
                    {
                        dramaPlayer_.Layer = layer;
                        dramaPlayer_.SetSkipText(igt.skip_title, igt.skip_desc);
                    }
                    // Entering Connect starts the request in Connect_Init.
                    drama_mode_.set(State.Connect);
                }

                /// マスターチュートリアルを設定する
                /// @tag Instance
                private void Setup(string path, Action<bool> endAction, Action<string> tapAction, Action<string[]> eventAction, bool is_black_bg, TALVORA.uGUI.Layer layer, bool is_menu)
                {
                    dramaPath = path;

                    is_black_bg_flag = is_black_bg;
                    this.is_menu = is_menu;

                    mDramaEndAction = endAction;
                    mDramaTapAction = tapAction;
                    mDramaEventAction = eventAction;

                    dramaPlayer_ = View.Create(layer);
                    if (dramaPlayer_ != null)
                    {
                        dramaPlayer_.Layer = layer; ///< レイヤーを設定
                    }
                    drama_mode_.set(State.Connect);
                }

                private void Setup(Http.AR.ARTalkEventTutorialResponse res_, Action<bool> endAction, Action<string> tapAction, Action<string[]> eventAction, bool is_black_bg, TALVORA.uGUI.Layer layer, bool is_menu)
                {
                    // No path is needed because the script comes from the response, though
                    // Init_Init still passes this empty path to Initialize.
                    dramaPath = string.Empty;

                    // Builds a DramaResponse locally and copies the four script arrays from the AR
                    // response.
                    response = new Http.Drama.DramaResponse(null);
                    response.texts = res_.texts;
                    response.names = res_.names;
                    response.charas = res_.charas;
                    response.commands = res_.commands;

                    is_black_bg_flag = is_black_bg;
                    this.is_menu = is_menu;

                    mDramaEndAction = endAction;
                    mDramaTapAction = tapAction;
                    mDramaEventAction = eventAction;

                    dramaPlayer_ = View.Create(layer);
                    if (dramaPlayer_ != null)
                    {
                        dramaPlayer_.Layer = layer;
                    }
                    // Marked as connected and moved straight to Init, so Connect_Init, and with it
                    // the Loading indicator coroutine, never runs on this path.
                    isConnectFinish = true;
                    drama_mode_.set(State.Init);
                }


                /// <summary>
                /// Clears the "drama" UI group after Terminate. End and the onReturn hook use it,
                /// while the Term state calls Terminate alone.
                /// </summary>
                private void DramaEnd()
                {
                    this.Terminate();
                    TALVORA.uGUI.Manager.ClearGroup("drama");
                }

                /// 終了
                /// @brief アタッチされているGameObjectをDestroyする。
                /// ドラマの終了処理をして、呼び出し側に戻す
                private void Terminate()
                {
                    // The skip flag must be read before the player is terminated and released.
                    if (dramaPlayer_ != null)
                    {
                        is_skip = dramaPlayer_.is_use_igt_skip;
                        dramaPlayer_.Terminate();
                        dramaPlayer_ = null;
                    }

                    if (igt_id != 112 && is_enable_chat)
                    { ///< イベントチュートのみチャットを無効にしない
                        Game.Chat.Control.EnableControl();
                    }

                    // Destroy takes effect at frame end, so the code below still runs on this
                    // component. instance and onReturn are cleared before any callback, so a
                    // callback may start a new drama.
                    GameObject.Destroy(gameObject);
                    instance = null;
                    Common.Static.onReturn = null;

                    // On error the end callback is never called, and the title return happens only
                    // while is_title is still true. Otherwise the callback gets is_skip, which
                    // stays false if the player was already gone.
                    if (is_error)
                    {
                        if (is_title)
                        {
                            Common.Static.ReturnTitle();
                        }
                    }
                    else
                    {
                        if (!is_error && mDramaEndAction != null)
                        {
                            mDramaEndAction(is_skip);
                        }
                    }
                }

                private void Connect_Init()
                {
                    // Resets the flags that Loading and Load_Init use, so the wait starts over.
                    isLoadFinished = false;
                    isLoadSuccess = false;
                    isConnectFinish = false;
                    // The request sends the server language code along with dramaPath.
                    int code = Common.Static.LanguageServerCode;

                    // A null response aborts through End, which sends the player back to the
                    // title.
                    Game.Connect.Request(Http.Drama.DramaRequest.Create(lang: code, path: dramaPath), (TALVORA.Http.Response _res, int _res_code, string _err_msg) =>
                    {
                        if (_res != null)
                        {
                            this.response = _res as Http.Drama.DramaResponse;
                            isConnectFinish = true;
                            // Init is entered from the callback, so the state machine stays in
                            // Connect until the response arrives.
                            drama_mode_.set(State.Init);
                        }
                        else
                        {
                            is_error = true;
                            End();
                        }
                    });

                    // Started right after the request is sent; Loading first waits for
                    // isConnectFinish. On a failed request, End destroys the object, which stops
                    // the coroutine with it.
                    StartCoroutine("Loading");
                }

                private void Init_Init()
                {
                    int priority = 4; //! エフェクト以外は最低でも優先度4で行い、スキップした場合に必要な背景は優先度3で読み込む
                    // When instance is already null, the player is not initialized, but the flow
                    // is still built and the state moves on to Load.
                    if (instance != null)
                    {
                        // A false return is a hard failure: is_error with the default is_title
                        // sends the player to the title through Terminate.
                        if (!dramaPlayer_.Initialize(dramaPath, this.response, priority))
                        {
                            is_error = true;
                            Terminate();
                            return;
                        }
                    }

                    // The concurrent step gets no members here; Load_Proc runs the process built
                    // from it.
                    Common.Flow.Concurrent c = drama_program_.concurrent();

                    drama_process_ = drama_program_.build(c);

                    drama_mode_.set(State.Load);
                }

                private void Load_Init()
                {
                    // Resources are requested before the pending asset bundle count is checked.
                    dramaPlayer_.RequestResources();

                    // With nothing pending, both flags are set at once; otherwise AbInitLoader
                    // reports the outcome later.
                    if (TALVORA.Ab.Manager.LoadDataNum > 0)
                    {
                        Common.AbInitLoader.Setup((bool _success) =>
                        {
                            if (_success)
                            {
                                isLoadSuccess = true;
                            }
                            else
                            {
                                is_error = true;
                                drama_mode_.set(State.None);
                                End();
                            }
                            // Set on both outcomes, so Loading's wait ends after a success or a
                            // failure.
                            isLoadFinished = true;
                        });
                    }
                    else
                    {
                        isLoadFinished = true;
                        isLoadSuccess = true;
                    }
                }
                private void Load_Proc()
                {
                    // Waits until loading succeeded and the flow's run returns false, then clears
                    // the flow and starts playback. A failed load never sets isLoadSuccess, so
                    // this stays idle until End removes the object.
                    if (isLoadSuccess && !drama_process_.run())
                    {
                        drama_process_.clear();
                        drama_mode_.set(State.Proc);
                    }
                }

                /// <summary>
                /// Shows a loading indicator only for slow loads. After the request completes, it
                /// gives loading one second of real time, unaffected by time scale, and shows the
                /// indicator only if loading is still unfinished. For example, a load done 0.4 s
                /// after connect shows nothing, while one done after 3 s shows the indicator from
                /// the 1 s mark until it finishes.
                /// </summary>
                private System.Collections.IEnumerator Loading()
                {
                    while (!isConnectFinish)
                    {
                        yield return null;
                    }
                    float currentTime = Time.realtimeSinceStartup;
                    float waitTime = currentTime + 1.0f;

                    while (Time.realtimeSinceStartup < waitTime)
                    {
                        if (isLoadFinished) { yield break; }
                        yield return null;
                    }
                    bool isIndicator = false;

                    if (!isLoadFinished)
                    {
                        Common.UI.Indicator.Start(false);
                        isIndicator = true;
                    }

                    while (!isLoadFinished)
                    {
                        yield return null;
                    }

                    if (isIndicator)
                    {
                        Common.UI.Indicator.Stop();
                        isIndicator = false;
                    }
                }

                private void Proc_Init()
                {
                    // Each player callback reads the stored action when the event fires, so
                    // OnActorChange and LongPressAction can still be set after Create; a null
                    // action drops the event.
                    dramaPlayer_.onTap = (r, tag) =>
                    {
                        if (mDramaTapAction != null)
                        {
                            mDramaTapAction(tag);
                        }
                    };

                    dramaPlayer_.onLongPress = tag =>
                    {
                        if (mDramaLongPressAction != null)
                        {
                            mDramaLongPressAction(tag);
                        }
                    };

                    dramaPlayer_.onActorChange = enable =>
                    {
                        if (mOnActorChange != null)
                        {
                            mOnActorChange(enable);
                        }
                    };

                    dramaPlayer_.onEvent = strings =>
                    {
                        if (mDramaEventAction != null)
                        {
                            mDramaEventAction(strings);
                        }
                    };
                    // Playback starts with the menu flag and the tutorial skip setting, and the
                    // black background is applied afterwards.
                    dramaPlayer_.Play(is_menu, is_igt_skip);

                    dramaPlayer_.BlackBG(is_black_bg_flag);
                }

                private void Proc_Proc()
                {
                    // Status values 2 and -1 both end the drama through Term; any other value
                    // keeps it playing.
                    int status = dramaPlayer_.Status;

                    switch (status)
                    {
                        case 2:
                        case -1:
                            drama_mode_.set(State.Term);
                            break;
                    }
                }

                /// <summary>
                /// Reaching Term is the normal end, so is_error is usually false and the end
                /// callback receives the skip flag.
                /// </summary>
                private void Term_Init()
                {
                    Terminate();
                }

                // Use this for initialization
                new void Awake()
                {
                    // The mode must exist before Setup runs. Create calls Setup right after
                    // AddComponent, and Unity runs Awake during AddComponent, so that order holds.
                    drama_mode_ = TALVORA.Common.Mode.create<State>(this);
                    drama_mode_.set(State.None);
                }

                //! フレーム通過処理
                new void Update()
                {
                    // Advances the current state once per frame.
                    drama_mode_.proc();
                }
            }
        }
    }
}
