/*
 * Runs the story map screen as a MonoBehaviour driven by a TALVORA.Common.Mode state machine.
 * Awake creates the machine and Update advances it every frame. OnStart builds or restores the
 * view and its overlays, and StartControl binds the view callbacks and picks a state: Init, then
 * Anim, which routes to a quest list, character quest list, focused story or panel, or Focus for a
 * dungeon given through SetFocus. Opening a sub-scene, dialog, drama or reward animation calls
 * StopControl, which clears the callbacks and parks the machine in Wait. Each such flow ends by
 * calling StartControl again. Most routing data and flags live on model_ and are read and cleared
 * as each flow runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Map
        {
            /// <summary>
            /// The state handlers lower down are named after State values plus Init, Proc or Term,
            /// and nothing in this class calls them directly. mode_ reaches them through this
            /// instance, which is passed to Mode.create in Awake.
            /// </summary>
            public class Control : MonoBehaviour
            {
                #region PrivateData

                /// <summary>
                /// Parent scene used to add sub-scenes (quest lists, panel, PlayerSimple) and to go
                /// back or forward.
                /// </summary>
                private Scene                   scene_ = null;
                /// <summary>
                /// Holds the routing requests (quest, dungeon, quick quest, story move), tutorial
                /// data and reward flags that the flows below read and clear.
                /// </summary>
                private Model                   model_ = null;
                /// <summary>
                /// State machine over the State enum. It is created in Awake, so Awake must run
                /// before any method here sets or tests a state.
                /// </summary>
                private TALVORA.Common.Mode        mode_ = null;
                /// <summary>
                /// Stays null until the first OnStart. OnStart tests it to tell a first entry from
                /// a return to the map.
                /// </summary>
                private View                    view_;
                /// <summary>
                /// Supplies the parent transform (ResourceRoot) under which resourceView is
                /// created.
                /// </summary>
                private ResourceView            resourceRootView_;
                /// <summary>
                /// Created lazily by MapSet and destroyed in OnEnd. Its onClick is cleared by
                /// StopControl and rebound by MapSet or by the end of CheckSmnDialog.
                /// </summary>
                private Peltevex.Common.UI.ButtonBack  btnBack_ = null;
                /// <summary>
                /// Makes only the first StartControl enter State.Init, so Init_Init and its
                /// openDungeonList fill run once per instance.
                /// </summary>
                private bool                    initialized = false;
                /// <summary>
                /// Set by SetFocus and consumed by Focus_Init, which nulls it so later StartControl
                /// calls do not enter Focus again.
                /// </summary>
                private Http.Map.SCDungeon      focusDungeon = null;

                /// <summary>
                /// Player symbol shown over the map. SetPlayerSymbol creates it once and then only
                /// reactivates it.
                /// </summary>
                private Game.PlayerInfo.SymbolView    symbolView = null;

                // 情報付きの資源表示
                private Game.PlayerInfo.ResourceView resourceView          = null;

                // 情報生成用
                private Common.UI.InfoView     infoView              = null;

                /// <summary>
                /// True after a first-entry OnStart and false after a return. StartControl calls
                /// MapSet and view_.Back only when it is false, and Anim_Init opens the panel only
                /// when it is true.
                /// </summary>
                bool isFirst;
                /// <summary>
                /// Set by every OnStart and cleared by the next StartControl, so OnReactionReward
                /// is checked once per entry and not on the StartControl calls made when dialogs,
                /// dramas or rewards end.
                /// </summary>
                private bool isFirstStartControl = false;

                /// <summary>
                /// Last dungeon found with is_cur by OpenPanel. It keeps its old value when a later
                /// search finds none.
                /// </summary>
                private Http.Map.SCDungeon storyDungeon = null;

                /// <summary>
                /// Dungeons flagged is_add, collected once by Init_Init. When it is not empty,
                /// Anim_Init focuses its first entry instead of the routed target.
                /// </summary>
                private List<Http.Map.SCDungeon> openDungeonList = new List<Http.Map.SCDungeon>();

                /// <summary>
                /// Guards StartBalloon and StopBalloon so each runs its work only when the balloon
                /// state actually changes.
                /// </summary>
                private bool isDispBalloon;

                //ゲームメインメニュー
                private Game.MainMenu.Control mainMenu = null;

                /// <summary>
                /// Set once by CheckOffer and not cleared in this class, so at most one offer
                /// controller is built per Control instance.
                /// </summary>
                private Peltevex.Game.Offer.Control ctrl_offer = null;
                /// <summary>
                /// Position in model_.opn_smn_mission and model_.opn_smn_quest as CheckSmnDialog
                /// walks them. CheckOffer resets both to 0.
                /// </summary>
                private int idx_smn_mission = 0;
                private int idx_smn_quest = 0;

                #endregion

                #region Application func

                /// <summary>
                /// 開始時に呼ばれるイベント
                /// </summary>
                public void OnInit()
                {
                }

                /// <summary>
                /// 開始時に引き渡された情報から、想定される動作を定義して、動作開始する
                /// </summary>
                public void OnStart()
                {
                    //メインメニューを開く
                    mainMenu = Peltevex.Game.MainMenu.Control.Open( Game.MainMenu.Scene.Story, model_.menu );

                    // In a tutorial the main menu is opened but frozen. TutorialDramaNext calls
                    // Control.Start later to unfreeze it.
                    if( model_.is_tutorial && mainMenu != null ){
                        //ボタンを触れないようにしておく
                        Peltevex.Game.MainMenu.Control.Stop();
                    }

                    // A null view means the map is being entered for the first time. Otherwise the
                    // existing view and overlays are restarted instead of rebuilt.
                    if (view_ == null)
                    {
                        // Copies the current and next gacha data into static fields on the in-app
                        // purchase control, making them available outside this scene.
                        Common.InAppPurchase.Control.ofr_gch = model_.gacha_data;
                        Common.InAppPurchase.Control.ofr_gch_next = model_.gacha_data_next;
                      
                        //view生成と準備
                        view_ = View.Create(model_.Dungeons,model_.ActivityList,model_.Clear_reward,()=>{ model_.Clear_reward=null;});
                        resourceRootView_ = ResourceView.Create();

                        isFirst = true;

                        // The resource bar is built on first entry only for a story move or a
                        // newly opened dungeon. Other first entries leave resourceView null until
                        // a later OnStart re-entry creates it.
                        if (model_.Is_move_story || model_.Is_open_dng)
                        {
                            resourceView = Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Map, resourceRootView_.ResourceRoot, TALVORA.uGUI.Layer.Overlay);
                            SetPlayerSymbol();
                        }
                        else if (model_.QuickQuest != null || model_.dungeonID!=0 || model_.questID != 0 || model_.Quest != null)
                        {
                            // Direct jumps to a quick quest, dungeon id, quest id or quest object
                            // also get the player symbol, but no resource bar.
                            SetPlayerSymbol();
                        }

                        if (!model_.is_tutorial)
                        {
                            // Chat is created only outside tutorials, while OnDestroy closes it
                            // unconditionally.
                            Game.Chat.Control.Create(Game.Chat.Scene.Normal);
                        }
                    }
                    else
                    {
                        // view情報の更新
                        view_.Restart();

                        // On re-entry the symbol is always restored. The resource bar is
                        // reactivated, or created if the first entry skipped it, which
                        // OnReactionReward depends on.
                        SetPlayerSymbol();

                        if (resourceView != null) {
                            resourceView.gameObject.SetActive(true);
                            resourceView.OnRestart();
                        } else {
                            resourceView = Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Map, resourceRootView_.ResourceRoot, TALVORA.uGUI.Layer.Overlay);
                        }

                        isFirst = false;
                    }
                    // Flags the next StartControl as the first one after this entry so it checks
                    // for a pending reaction reward.
                    isFirstStartControl = true;
                }
                /// <summary>
                /// Stores the dungeon that the next StartControl, once initialized, should open
                /// through State.Focus.
                /// </summary>
                public void SetFocus(Http.Map.SCDungeon dungeon)
                {
                    focusDungeon = dungeon;
                }

                /// <summary>
                /// メインループとなる動作を開始する
                /// </summary>
                public void StartControl()
                {
                    // ダンジョンクリック時にクエスト一覧に移行
                    view_.onDungeon = (dungeon => {
                        // A dungeon tap is ignored in tutorials, outside State.Control and while
                        // the view's animation is still running. This stops a second tap from
                        // opening a second quest list.
                        if( model_.is_tutorial ){
                            return;
                        }

                        if (!mode_.isState(State.Control)) return;
                        if (!view_.Is_anim_end) return;
                        view_.Focus(dungeon);

                        // When the map was entered for a newly opened dungeon, the clear reward is
                        // dropped before the quest list is built, so the quest list receives null.
                        if( model_.Is_open_dng ){
                            model_.Clear_reward = null;
                        }
                        scene_.OnAddScene("Map.QuestList", new QuestList.Argument(dungeon, dungeon.name, model_.questID, scene_.attr.arg as Argument, model_.QuickQuest, model_.igt, model_.igt_quest, model_.Clear_reward, model_.offer, model_.gacha_data, model_.gacha_data_next, false, null, null));
                        // The resource bar is hidden while the quest list is on top. OnStart's
                        // re-entry branch shows it again.
                        if (resourceView != null) {
                            resourceView.OnOut();
                            resourceView.gameObject.SetActive(false);
                        }
                        // Wait blocks further dungeon taps until onBackFinished sets State.Control
                        // again.
                        mode_.set(State.Wait);
                    });
                    // Works the same way as onDungeon, but opens the character quest list, which
                    // gets only the dungeon and the scene argument.
                    view_.onCharaQuest = (dungeon => {
                        if( model_.is_tutorial ){
                            return;
                        }

                        if (!mode_.isState(State.Control)) return;
                        if (!view_.Is_anim_end) return;
                        view_.Focus(dungeon);

                        if( model_.Is_open_dng ){
                            model_.Clear_reward = null;
                        }
                        scene_.OnAddScene("Map.CharaQuestList", new CharaQuestList.Argument(dungeon, scene_.attr.arg as Argument));
                        if (resourceView != null) {
                            resourceView.OnOut();
                            resourceView.gameObject.SetActive(false);
                        }
                        mode_.set(State.Wait);

                    });
                    // The view reports the end of its back animation, and only then is tapping
                    // re-enabled.
                    view_.onBackFinished = (() => {
                        mode_.set(State.Control);
                    });
                    // Quick list is opened without the state or animation guards that the dungeon
                    // taps use.
                    view_.onQuick = (() => {
                        if( model_.is_tutorial ){
                            return;
                        }
                        scene_.OnAddScene("Map.QuickList", new QuickList.Argument(model_.Quick));
                    });
                    // A tap on an activity entry opens PlayerSimple for that user. The index and
                    // activity are kept on the model so OnReactionReward can find the entry when
                    // the player comes back.
                    view_.onTriManClick = ( ( idx, activity ) => {
                        if( activity == null ){
                            return;
                        }

                        model_.triManIdx = idx;
                        model_.triManActivity = activity;
                        // Marks the trip to PlayerSimple, which makes IgnorePeople true until
                        // StartControl clears it. The old reward response is dropped so a stale
                        // one cannot trigger OnReactionReward.
                        model_.transitionPlayerSimple = true;
                        model_.activitySocialRewardSendResponse = null;

                        var args = new Scenes.PlayerSimple.Argument( activity.user_id, 2, null, null, true, true );
                        // Both operands are plain bools, so `&` gives the same result as `&&`.
                        // Reaction is enabled only if reactions remain and the activity still
                        // accepts one: with activity_remaining 0 it is false whatever is_rctn
                        // holds.
                        bool isReactionEnable = ( model_.activity_remaining > 0 & activity.is_rctn );
                        args.SetCurrentText(activity.stu, activity.uniq, activity.rctn, isReactionEnable, activity.is_rctn, model_.activity_remaining );
                        scene_.OnAddScene("PlayerSimple", args );

                        //SE再生
                        Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_OPEN);
                    });

                    // Exactly one end-of-order handler is chosen. The in-game tutorial checks for
                    // 430 and 491 come first, then the summoner notices, and the handler is
                    // cleared when none apply.
                    if (Game.Tutorial.Utility.IsPlay(model_.igt, 430)){
                        // ギルドIGT
                        view_.onEndOrder = StartIgtGuild;
                    } else if (Game.Tutorial.Utility.IsPlay(model_.igt, 491)){
                        // 黄昏IGT
                        view_.onEndOrder = StartIgtEclipse;
                    } else if (model_.opn_smn_mission != null || model_.opn_smn_quest != null) {
                        view_.onEndOrder = CheckSmnDialog;
                    } else {
                        view_.onEndOrder = null;
                    }

                    // The first call enters Init, which leads to Anim and the routing in
                    // Anim_Init. Later calls enter Focus only when SetFocus supplied a dungeon,
                    // and otherwise keep whatever state is current.
                    if (!initialized)
                    {
                        mode_.set(State.Init);
                        initialized = true;
                    }
                    else if (focusDungeon != null)
                    {
                        mode_.set(State.Focus);
                    }

                    // On a return to the map, the story view, back button and balloons are
                    // restored before the view plays its back movement. view_.SetIsBackX receives
                    // model_.isBackMove first.
                    if (!isFirst)
                    {
                        MapSet();
                        view_.SetIsBackX(model_.isBackMove);//ボタンが動かない様にする
                        view_.Back();
                    }
                    // The flag is cleared before OnReactionReward runs, so the StartControl in
                    // that reward's finish callback does not check again. OnReactionReward may
                    // call StopControl at once, clearing the callbacks bound above until that
                    // finish callback rebinds them.
                    if (isFirstStartControl)
                    {
                        isFirstStartControl = false;
                        OnReactionReward();
                        model_.transitionPlayerSimple = false;
                    }

                    // Opens the review prompt once and resets the flag, so later StartControl
                    // calls do not reopen it.
                    if (model_.is_review != false) {
                        Common.Review.Open();
                        model_.is_review = false;
                    }
                }

                /// <summary>
                /// メインループとなる動作を終了する
                /// </summary>
                public void StopControl()
                {
                    // Undoes every binding made by StartControl, MapSet and CheckSmnDialog, so
                    // taps are not handled while another flow is in control.
                    if (btnBack_ != null)
                    {
                        btnBack_.onClick = null;
                    }

                    view_.onDungeon    = null;
                    view_.onCharaQuest = null;
                    view_.onQuick      = null;
                    view_.onBackFinished = null;
                    view_.onTriManClick = null;
                    view_.onEndOrder = null;

                    // During an in-game activity tutorial the balloons stay up. SetInGameTutorial
                    // sets is_igt_activity just before it calls StopControl.
                    if ( !model_.is_igt_activity ) {
                        StopBalloon();
                    }

                    mode_.set(State.Wait);
                }
                /// <summary>
                /// Final teardown: balloons and the view are ended, and the back button is
                /// destroyed rather than hidden.
                /// </summary>
                public void OnEnd()
                {
                    view_.StopBalloon();

                    // 終端処理
                    view_.End();
                    // At the lowest graphics quality the quick display is also switched off.
                    if (Common.Context.Instance.GraphicsQuality == Utility.ShaderSet.GraphicsQualityLevel.Lowest) {
                        view_.SetQuick(false);
                    }

                    if (btnBack_ != null)
                    {
                        Destroy(btnBack_.gameObject);
                        btnBack_ = null;
                    }
                }

                /// <summary>
                /// 戻る動作に対して割り込みをかける
                /// </summary>
                public void OnBack()
                {
                    // When the map menu is not locked, back opens the panel instead of leaving.
                    // When it is locked, back goes to Home and clears the scene stack, except in a
                    // tutorial, where back does nothing.
                    if( ! Common.Context.IsLock( Server.Define.LockMenu.MAINMENU_MAP ) ){
                        OpenPanel();
                    }
                    else if( ! model_.is_tutorial ){
                        var attr_normal = Sys.Scene.Attribute.NoReturn;
                        attr_normal.clearStack = true;
                        Sys.Scene.Manager.Change( "Home", attr_normal );
                    }
                }
                #endregion

                #region Tutorial
                public void TutorialEnd()
                {
                    // Ends the in-game tutorial with the id of the current model_.igt.
                    Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id);
                }
                #endregion

                #region CheckSmnDialog
                /// <summary>
                /// Runs from StartBalloon's callback when no activity tutorial ran. The notice
                /// indices restart at 0, and an offer with packs takes control until its finish
                /// callback clears model_.offer and calls StartControl.
                /// </summary>
                private void CheckOffer() {
                    idx_smn_mission = 0;
                    idx_smn_quest = 0;
                    if( model_.offer != null && model_.offer.pcks != null && ctrl_offer == null ){
                        StopControl();
                        ctrl_offer = new Game.Offer.Control( model_.offer, true );
                        ctrl_offer.finish = delegate() {
                            model_.offer = null;
                            StartControl();
                        };
                    }
                }
                /// <summary>
                /// Shows one dialog per summoner notice and calls itself from the dialog callbacks
                /// to move on. Mission notices come first, then quest notices. An id that
                /// FindSummoner cannot resolve is skipped at once.
                /// </summary>
                private void CheckSmnDialog() {
                    if( model_.opn_smn_mission != null && idx_smn_mission < model_.opn_smn_mission.Length ){
                        // ミッション通知
                        Http.Summoner.SCBD smn = Common.Context.FindSummoner( model_.opn_smn_mission[idx_smn_mission] );
                        // Both the close callback and the button callback advance the index, so
                        // every way of closing the dialog moves to the next notice. For example,
                        // with missions [a, b] and b unknown: a is shown, closing it gives index
                        // 1, b is skipped to index 2, and 2 is not below length 2, so the list is
                        // finished.
                        if( smn != null ){
                            new Common.UI.Dialog.Control(
                                string.Empty,
                                TALVORA.Text.Manager.GetText( "summoner_opn_mission", smn.hn ),
                                delegate() {
                                    idx_smn_mission ++;
                                    CheckSmnDialog();
                                },
                                delegate( int id ) {
                                    idx_smn_mission ++;
                                    CheckSmnDialog();
                                },
                                Common.UI.Dialog.Size.Auto,
                                Common.UI.Dialog.Button.Close
                            );
                        }else{
                            idx_smn_mission ++;
                            CheckSmnDialog();
                        }
                    }else{
                        // Nulling the finished mission list means later calls go straight to the
                        // quest notices.
                        model_.opn_smn_mission = null;

                        if( model_.opn_smn_quest != null && idx_smn_quest < model_.opn_smn_quest.Length ){
                            // クエスト通知
                            Http.Summoner.SCBD smn = Common.Context.FindSummoner( model_.opn_smn_quest[idx_smn_quest] );
                            if( smn != null ){
                                new Common.UI.Dialog.Control(
                                    string.Empty,
                                    TALVORA.Text.Manager.GetText( "summoner_opn_quest", smn.hn ),
                                    delegate() {
                                        idx_smn_quest ++;
                                        CheckSmnDialog();
                                    },
                                    delegate( int id ) {
                                        idx_smn_quest ++;
                                        CheckSmnDialog();
                                    },
                                    Common.UI.Dialog.Size.Auto,
                                    Common.UI.Dialog.Button.Close
                                );
                            }else{
                                idx_smn_quest ++;
                                CheckSmnDialog();
                            }
                        }else{
                            // Both lists must be null before StartControl runs. Otherwise
                            // StartControl would bind CheckSmnDialog as onEndOrder again.
                            model_.opn_smn_quest = null;

                            //解放アニメ終了このタイミングでctrl有効
                            StartControl();

                            if (btnBack_ != null)
                            {
                                // StartControl does not bind the back button, so it is rebound
                                // here with the same rules as MapSet: a lock message when the map
                                // menu is locked, and a back-scene otherwise.
                                btnBack_.onClick = () => {
                                    if (Common.Context.IsLock(Server.Define.LockMenu.MAINMENU_MAP)) {
                                        Common.Context.DispLockMsg();
                                    } else {
                                        scene_.OnBackScene();
                                    }
                                };
                            }
                        }
                    }
                }
                #endregion

                #region Private Func
                /// <summary>
                /// igtをタップしたらパネルを開く
                /// </summary>
                private void OpenPanel(bool is_igt_eclipse = false) {
                    // Switches from the story display to the panel: the main menu plays its Map
                    // animation and the quick display is turned off.
                    mainMenu.ChangeAnimation(Game.MainMenu.Scene.Map);
                    view_.SetQuick(false);

                    // ストーリー用の情報を探す
                    for( int index = 0; index < model_.Dungeons.Length; ++index ){
                        // The first dungeon marked is_cur becomes the panel focus. If none is
                        // marked, storyDungeon keeps its previous value.
                        if( model_.Dungeons[index].is_cur ){
                            storyDungeon = model_.Dungeons[index];
                            break;
                        }
                    }

                    if (storyDungeon != null)
                    {
                        view_.FocusPanel(storyDungeon);
                    }

                    //サーバントとリソース情報を消す
                    if (infoView != null) { infoView.gameObject.SetActive(false); }
                    // Overlays are hidden while the panel is up. MapSet brings back the info view
                    // and back button, and SetPlayerSymbol and OnStart bring back the symbol and
                    // resource bar.
                    if (symbolView != null) { symbolView.OnOut(); symbolView.gameObject.SetActive(false); }
                    if (btnBack_ != null) { btnBack_.gameObject.SetActive(false); }
                    if (resourceView != null) { resourceView.OnOut(); resourceView.gameObject.SetActive(false); }

                    // is_igt must be set before CreatePanel, which copies it into the panel
                    // argument.
                    if( is_igt_eclipse ){
                        model_.is_igt = true;
                    }

                    CreatePanel();

                    // Clears the quest, quick and story-move requests on the scene argument, so
                    // the argument no longer carries these routing requests after the panel opens.
                    if (scene_.attr.arg is Argument) {
                        (scene_.attr.arg as Argument).quest     = null;
                        (scene_.attr.arg as Argument).quick     = null;
                        (scene_.attr.arg as Argument).is_move_story = false;
                    }

                }

                /// <summary>
                /// パネル開く
                /// </summary>
                private void CreatePanel() {
                    // Passes the model's current values to the panel scene. An eclipse request has
                    // to reach model_.is_igt before this call.
                    scene_.OnAddScene("Map.Panel", new Panel.Argument( model_.Quick, model_.GD, model_.Dungeons, null, model_.igt, model_.igt_dng, model_.pvp_end_ts, model_.pvp_season_end_ts, model_.park_end_ts, model_.is_pvp_beta, model_.Is_move_story, model_.is_igt, model_.offer, model_.is_secret_quest ));
                }

                /// <summary>
                /// プレイヤーのアイコン生成またはチップ復活
                /// </summary>
                private void SetPlayerSymbol() {
                    // An existing symbol is only re-entered when it is inactive, so repeated calls
                    // do not replay its entry. Otherwise a new one is built from the player's user
                    // data under the view.
                    if (symbolView != null)
                    {
                        if (!symbolView.gameObject.activeSelf)
                        {
                            symbolView.gameObject.SetActive(true);
                            symbolView.OnEntry();
                        }
                    }
                    else
                    {
                        Http.User.SCUser user = Peltevex.Game.PlayerInfo.Model.User;
                        symbolView = Game.PlayerInfo.SymbolView.Create(user.smn_id, user.rnk, user.nlv_exp, user.clv_exp, user.exp, user.lv, view_.transform);
                    }
                }

                /// <summary>
                /// Reverses OpenPanel: the main menu returns to the Story animation, the quick
                /// display comes back, and the info view and back button are restored or created.
                /// </summary>
                private void MapSet()
                {
                    mainMenu.ChangeAnimation(Game.MainMenu.Scene.Story);
                    view_.SetQuick(true);
                    //ストーリー一覧の体力とかの情報を復活
                    if (infoView != null) { infoView.gameObject.SetActive(true); }
                    else { infoView = Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("map_area_msg"), "map"); }
                    if (btnBack_ != null)
                    {
                        btnBack_.gameObject.SetActive(true);
                        // The button's lock look follows the map menu lock every time the map is
                        // set up, and its click handler checks the lock again when it fires.
                        btnBack_.SetLock(Common.Context.IsLock(Server.Define.LockMenu.MAINMENU_MAP));
                    }
                    else
                    {
                        btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
                        btnBack_.SetLock(Common.Context.IsLock(Server.Define.LockMenu.MAINMENU_MAP));
                    }
                    btnBack_.onClick = () => {
                        if (Common.Context.IsLock(Server.Define.LockMenu.MAINMENU_MAP)) {
                            Common.Context.DispLockMsg();
                        } else {
                            scene_.OnBackScene();
                        }
                    };

                    //吹き出し開始
                    StartBalloon();

                    // In the tutorial, the first completed focus tags the main menu Open button
                    // and plays drama 011. TutorialDramaNext continues the chain.
                    if (model_.is_tutorial)
                    {
                        view_.onFocusFinished = (() =>
                        {
                            if (mainMenu != null)
                            {
                                mainMenu.SetButtonTag( Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0" );
                            }
                            Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "011", TutorialDramaNext);
                        });
                    }
                }
                #endregion

                #region TutorialSimulate

                /// <summary>
                /// Second tutorial step: it unfreezes the main menu that OnStart stopped and moves
                /// the tag from Open to Facility. It then opens the menu and plays drama 012, which
                /// ends in tutorialDramaEnd.
                /// </summary>
                private void TutorialDramaNext(bool is_skip)
                {
                    Game.Drama.ViewOnDrama.End();

                    //ダイアログタグ後に進む
                    if (mainMenu != null)
                    {
                        Peltevex.Game.MainMenu.Control.Start();
                        mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Open );
                        mainMenu.SetButtonTag( Game.MainMenu.View.Type.Facility, "tutorial_tgt_node_0" );
                        mainMenu.View.onClickOpen( true );
                    }

                    Game.Drama.ViewOnDrama.Create(Common.Static.TutorialPrefix + "012", tutorialDramaEnd);
                }

                /// <summary>
                /// Final tutorial step: it removes the Facility tag and moves to the Facility scene
                /// with the scene stack cleared.
                /// </summary>
                private void tutorialDramaEnd(bool is_skip)
                {
                    if (mainMenu != null)
                    {
                        mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Facility );
                    }

                    var nextAttr = Sys.Scene.Attribute.NoReturn;
                    nextAttr.clearStack = true;
                    nextAttr.arg = new Facility.Argument(false,true,false);
                    scene_.OnNextScene("Facility", nextAttr);
                }

                #endregion

                #region SummonBalloon

                /// <summary>
                /// Runs only while balloons are off. Reactions are enabled when activity_remaining
                /// is above 0. The in-game activity tutorial check runs next, and the offer check
                /// runs only if that tutorial did not start.
                /// </summary>
                private void StartBalloon()
                {
                    if (!isDispBalloon)
                    {
                        isDispBalloon = true;
                        bool isReactionEnable = ( model_.activity_remaining > 0 );
                        view_.StartBalloon( IgnorePeople(), isReactionEnable );

                        StartCoroutine( SetInGameTutorial(
                            delegate( bool is_igt ) {
                                if( ! is_igt ) {
                                    CheckOffer();
                                }
                            }
                        ) );
                    }
                }
                /// <summary>
                /// Only when balloons are shown: they are stopped and deleted, with IgnorePeople
                /// passed through as in StartBalloon.
                /// </summary>
                private void StopBalloon()
                {
                    if (isDispBalloon)
                    {
                        isDispBalloon = false;
                        view_.StopBalloon();
                        view_.DeleteAllBalloon(IgnorePeople());
                    }
                }

                /// <summary>
                /// True while a PlayerSimple trip or a reaction reward is in progress, and passed
                /// to the view with each balloon start and delete.
                /// </summary>
                private bool IgnorePeople()
                {
                    return model_.transitionPlayerSimple
                    || model_.triManReward;
                }

                #endregion
                #region InGameTutorial

                /// <summary>
                /// Has no yield before its final yield break, so all of its work runs inside the
                /// StartCoroutine call. With an activity tutorial, control is suspended while the
                /// drama plays and finish(true) is reported at its end; without one, finish(false)
                /// is reported at once.
                /// </summary>
                IEnumerator SetInGameTutorial( Action<bool> finish )
                {
                    if( model_.igt_activity != null ){
                        model_.is_igt_activity = true;
                        StopControl();

                        // The tutorial data is copied to a local before the drama starts, so the
                        // end callback still has its id after model_.igt_activity is cleared.
                        var igt = model_.igt_activity;
                        Peltevex.Game.Drama.ViewOnDrama.Create( igt, "001", ( is_skip ) => {
                            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd( igt.id, is_skip, () => {
                                model_.is_igt_activity = false;
                                model_.igt_activity = null;
                                if( finish != null ){
                                    finish( true );
                                }
                                // StartControl runs after the flags are cleared, so any
                                // StopControl it later triggers will stop the balloons again.
                                StartControl();
                            });
                        });
                    }else{
                        if( finish != null ){
                            finish( false );
                        }
                    }
                    yield break;
                }

                #endregion

                #region Reaction
                /// <summary>
                /// Applies a reaction reward only when returning from PlayerSimple with a server
                /// reward response. resourceView must exist; OnStart's re-entry branch makes sure
                /// it does.
                /// </summary>
                private void OnReactionReward()
                {
                    if ( model_.isBackPlayerSimple && model_.activitySocialRewardSendResponse != null)
                    {
                        // The flags are updated before the animation: the activity can no longer
                        // be reacted to, triManReward makes IgnorePeople true, and one reaction is
                        // used. For example, activity_remaining 1 becomes 0, so the finish
                        // callback turns the reward effect off.
                        model_.isBackPlayerSimple = false;
                        model_.triManActivity.is_rctn = false;
                        model_.triManReward = true;
                        model_.activity_remaining--;
                        // Control is suspended while the reward flies to the fame counter. The
                        // FAME target root is the animation's destination.
                        StopControl();

                        Transform rtarget, lrslt;
                        resourceView.GetTargetRoot(Game.PlayerInfo.Model.ValueType.FAME, out rtarget, out lrslt);

                        var reward = new Peltevex.Game.Social.TriManView.RewardArg(){
                            index = model_.triManIdx,
                            prize = model_.activitySocialRewardSendResponse.reward,
                            iconTarget = null,
                            destTarget = rtarget,
                            finish = () => {
                                //SE再生
                                Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.MAP_FAME_GET );
                                // The new resource values are applied only when the animation
                                // ends, so the counter changes as the reward arrives.
                                Game.PlayerInfo.Model.SetResource( model_.activitySocialRewardSendResponse.resource );

                                bool isReactionEnable = ( model_.activity_remaining > 0 );
                                view_.UpdateRewordEffect( isReactionEnable );

                                // triManReward is reset only after StartControl, so any balloons
                                // started during that call still see IgnorePeople as true.
                                StartControl();
                                model_.triManReward = false;
                            }
                        };
                        // Starts the reward animation for the tapped entry's index. Its finish
                        // callback is the only thing that restarts control.
                        view_.CreateRewardItem( reward );
                    }
                }
                #endregion

                #region InGameTutorial
                /// <summary>
                /// Blocks taps on the tutorial dungeon while drama 001 plays. Skipping clears
                /// model_.igt and ends tutorial 491; watching it opens the panel with is_igt set.
                /// </summary>
                private void StartIgtEclipse()
                {
                    if( view_ != null ){
                        //igtのdngのタップをoff
                        view_.SetIgtEclipseTag( true );
                    }

                    Game.Drama.ViewOnDrama.Create( model_.igt, "001", (bool is_skip)=>{
                        if( view_ != null ){
                            view_.SetIgtEclipseTag( false );
                        }

                        if( is_skip ){
                            model_.igt = null;
                            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd( 491, is_skip );
                        }else{
                            OpenPanel( true );
                        }
                    });
                }

                /// <summary>
                /// Tags the main menu Open button and plays step 001. The tap reported by that step
                /// leads to OnIgtGuildTap.
                /// </summary>
                private void StartIgtGuild()
                {
                    if( mainMenu != null ){
                        mainMenu.SetButtonTag( Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0" );
                    }

                    Peltevex.Game.Tutorial.Utility.Play( model_.igt, model_.igt.id, "001", null, OnIgtGuildTap);
                }

                /// <summary>
                /// The tapped value is not used. The Guild button is tagged and drama 002 plays,
                /// and at its end the tag is removed and the Guild scene opens as backable,
                /// carrying the tutorial and step 003.
                /// </summary>
                private void OnIgtGuildTap( string value ){
                    OnIgtMainMenuTap( Game.MainMenu.View.Type.Guild, "002", ( _skip ) => {
                        mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Guild );

                        var nextAttr = Sys.Scene.Attribute.Backable;
                        nextAttr.arg = new Scenes.Guild.Argument( model_.igt, "003" );
                        Sys.Scene.Manager.Change( "Guild", nextAttr );

                    });
                }

                /// <summary>
                /// Shared step for menu tutorials: it ends the current drama, moves the tag from
                /// Open to the given button, opens the menu and plays the prg step, which calls end
                /// when it finishes.
                /// </summary>
                private void OnIgtMainMenuTap( Game.MainMenu.View.Type type, string prg, Action<bool> end  ){
                    Peltevex.Game.Drama.ViewOnDrama.End();

                    //ダイアログタグ後に進む
                    if( mainMenu != null ){
                        mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Open );
                        mainMenu.SetButtonTag( type, "tutorial_tgt_node_0" );
                        mainMenu.View.onClickOpen( true );
                    }

                    Peltevex.Game.Drama.ViewOnDrama.Create( model_.igt, prg, end );
                }
                #endregion
                #region StateMachine

                /// <summary>
                /// Initialize状態での初期化処理
                /// </summary>
                private void Init_Init()
                {
                    // Collects the dungeons flagged is_add in array order, then moves on to Anim.
                    // initialized keeps Init from being entered again, so the list is filled once.
                    for (int index = 0; index < model_.Dungeons.Length; ++index)
                    {
                        Http.Map.SCDungeon dungeon = model_.Dungeons[index];
                        if (!dungeon.is_add)
                        {
                            continue;
                        }
                        openDungeonList.Add(dungeon);
                    }
                    mode_.set(State.Anim);
                }

                /// <summary>
                /// Initialize状態での演出処理
                /// </summary>
                private void Anim_Init()
                {
                    // Routes the first display. The character quest index is checked first, then a
                    // quest object, then a story move or tutorial, then a quick quest, then a
                    // dungeon id. If none applies, the panel opens on first entry.
                    Http.Map.SCDungeon target = null;
                    //キャラクエからこっちに来たケース

                    if (model_.questID != 0) {
                        // A quest id inside a type 9 dungeon's character quest groups is turned
                        // into that group's index, stored on both the scene argument and the
                        // model. The break leaves only the innermost loop, so scanning goes on
                        // after a match.
                        for (int index = 0; index < model_.Dungeons.Length; ++index) {
                            if (model_.Dungeons[index].type == 9) {
                                for (int index2 = 0; index2 < model_.Dungeons[index].chara_quest.Length; ++index2) {
                                    for (int index3 = 0; index3 < model_.Dungeons[index].chara_quest[index2].qsts.Length;++index3) {
                                        if (model_.Dungeons[index].chara_quest[index2].qsts[index3].id == model_.questID) {
                                            (scene_.attr.arg as Argument).chara_quest_idx = model_.char_quest_idx = index2;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //キャラクエ
                    if (model_.char_quest_idx != -1)
                    {
                        // Any index other than -1 opens the character quest list for the first
                        // type 9 dungeon and parks the machine in Wait.
                        target = Array.Find(model_.Dungeons, d => d.type == 9);
                        if (resourceView != null)
                        {
                            resourceView.gameObject.SetActive(false);
                        }
                        view_.Focus(target);
                        scene_.OnAddScene("Map.CharaQuestList", new CharaQuestList.Argument(target, scene_.attr.arg as Argument));

                        mode_.set(State.Wait);
                        return;
                    }

                    //クエスト
                    if (model_.Quest != null)
                    {
                        // Finds the dungeon that holds the quest, either in its story quests or in
                        // one of its character quest groups. For a group match, the group's quests
                        // and open level are copied onto the dungeon so the quest list built below
                        // shows that group.
                        target = Array.Find(model_.Dungeons, d =>
                        {
                            //ストーリーの場合
                            if (d.qsts != null)
                            {
                                return Array.Exists(d.qsts, q => q.id == model_.Quest.id);
                            }

                            //キャラクエの場合
                            if(d.chara_quest != null)
                            {
                                for (int i = 0; i < d.chara_quest.Length; i++)
                                {
                                    if (!Array.Exists(d.chara_quest[i].qsts, q => q.id == model_.Quest.id))
                                    {
                                        continue;
                                    }
                                    d.qsts = d.chara_quest[i].qsts;
                                    d.opn_lv = d.chara_quest[i].opn_lv;
                                    return true;
                                }
                                return false;
                            }

                            return false;
                        });
                        model_.questID = model_.Quest.id;

                    }
                    //メインメニューから直接ストーリーに来たケース
                    else if ((model_.Is_move_story && !model_.GD.is_ply) || model_.is_tutorial)
                    {
                        // A given quest id selects the dungeon whose story quests contain it. The
                        // break leaves only the inner loop, so a later dungeon with the same id
                        // would replace the first.
                        if( model_.questID != 0 ){
                            //リザルトから飛んでくるケースはDungeonとQuestのid指定でやって来る。
                            for( int i=0;i<model_.Dungeons.Length;i++ ){
                                if(model_.Dungeons[i].qsts==null){continue;}
                                for( int j=0;j<model_.Dungeons[i].qsts.Length;j++ ){
                                    if(model_.Dungeons[i].qsts[j].id == model_.questID ){
                                        target = model_.Dungeons[i];
                                        break;
                                    }
                                }
                            }
                        }else{
                            //ダンジョンの最新情報と最新クエスト
                            for (int index = 0; index < model_.Dungeons.Length; ++index) {
                                // Without a quest id, the first current dungeon with quests is
                                // focused and questID becomes its first quest that is open but not
                                // cleared. The map then goes straight to Control without a quest
                                // list.
                                if (model_.Dungeons[index].is_cur && model_.Dungeons[index].qsts != null) {
                                    target = model_.Dungeons[index];
                                    for (int i = 0; i < target.qsts.Length; ++i) {
                                        if ((target.qsts[i].is_opn && !target.qsts[i].is_clr)) {
                                            model_.questID =  target.qsts[i].id;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
            
                            MapSet();

                            view_.FocusStory(target, false);
                            mode_.set(State.Control);
                            return;
                        }

                        // For example, Dungeons [A with 3 quests, B with none] gives target A and
                        // questID A.qsts[2].id. If no dungeon has quests, target stays null and
                        // target.qsts is then read.
                        if (target == null) {
                            // The fallback takes the last dungeon with quests, down to and
                            // including index 0; an empty quest list counts as none.
                            for( int index = model_.Dungeons.Length-1; index >= 0; --index ){
                                if( model_.Dungeons[index].qsts != null && model_.Dungeons[index].qsts.Length > 0 ){
                                    target = model_.Dungeons[index];
                                    break;
                                }
                            }
                            //StoryのLastのIDをセット
                            model_.questID = target.qsts[target.qsts.Length-1].id;
                        }
                        //クイックから来たケース
                    }
                    else if (model_.QuickQuest != null) {
                        // The dungeon is looked up by the quick quest's dungeon id or by the given
                        // dungeon id. Array.Find returns null when nothing matches, which leads to
                        // the panel branch.
                        target = Array.Find(model_.Dungeons, t => t.id == model_.QuickQuest.dng_id);
                    }
                    else if ( model_.dungeonID != 0 )
                    {
                        target = Array.Find( model_.Dungeons, t => t.id == model_.dungeonID );
                    }

                    if (target != null) {
                        // A newly added dungeon takes priority over the routed target, and the map
                        // focuses it instead of opening a quest list.
                        if( openDungeonList != null && openDungeonList.Count > 0 ){
                            MapSet();
                            view_.FocusStory( openDungeonList[0], true );
                            mode_.set(State.Control);
                        }else{
                            //遷移先が指定されてる時はそこへ移行
                            if (resourceView != null) {
                                // Otherwise the quest list opens with the pending summoner
                                // notices. Clearing them on the model afterwards means
                                // StartControl will not bind CheckSmnDialog as onEndOrder.
                                resourceView.gameObject.SetActive(false);
                            }
                            view_.Focus(target);
                            scene_.OnAddScene("Map.QuestList", new QuestList.Argument(target, target.name, model_.questID, scene_.attr.arg as Argument, model_.QuickQuest, model_.igt, model_.igt_quest, model_.Clear_reward, model_.offer, model_.gacha_data, model_.gacha_data_next, false, model_.opn_smn_mission, model_.opn_smn_quest, (scene_.attr.arg as Argument).force_level));
                            model_.opn_smn_mission = null;
                            model_.opn_smn_quest = null;
                            mode_.set(State.Wait);
                        }

                    } else {
                        // With no route on first entry, the panel opens and scrolling stays off.
                        // On a later entry nothing is done here and the state stays Anim.
                        if (isFirst)
                        {
                        //遷移指定がないので通常処理
                            OpenPanel();
                            view_.EnableScroll(false);
                        }

                    }
                }

                /// <summary>
                /// Anim状態での演出中処理
                /// </summary>
                private void Anim_Proc()
                {

                }

                /// <summary>
                /// Wait状態での初期化処理
                /// </summary>
                private void Wait_Init()
                {
                }

                /// <summary>
                /// Wait状態での定常処理
                /// </summary>
                private void Wait_Proc()
                {
                    //なし
                }

                /// <summary>
                /// Control状態での初期化処理
                /// </summary>
                private void Control_Init()
                {
                    // Scrolling is on only while in Control, and Control_Term turns it off on
                    // leaving.
                    view_.EnableScroll(true);
                }

                /// <summary>
                /// Control状態での定常処理
                /// </summary>
                private void Control_Proc()
                {
                    //なし
                }

                /// <summary>
                /// Control状態での終了処理
                /// </summary>
                private void Control_Term()
                {
                    view_.EnableScroll(false);
                }

                /// <summary>
                /// Focus状態での初期化処理
                /// </summary>
                private void Focus_Init()
                {
                    // Opens the quest list for the dungeon from SetFocus. It is nulled afterwards,
                    // and the machine parks in Wait until the view's back finishes.
                    view_.Focus( focusDungeon );
                    scene_.OnAddScene("Map.QuestList", new QuestList.Argument(focusDungeon, focusDungeon.name, model_.questID, scene_.attr.arg as Argument, model_.QuickQuest, model_.igt, model_.igt_quest, model_.Clear_reward, model_.offer, model_.gacha_data, model_.gacha_data_next, false, null, null));

                    focusDungeon = null;
                    mode_.set( State.Wait );
                }

                /// <summary>
                /// Focus状態での定常処理
                /// </summary>
                private void Focus_Proc()
                {
                    //なし
                }

                /// <summary>
                /// Term状態での初期化処理
                /// </summary>
                private void Term_Init()
                {
                    // Term goes straight back to None.
                    mode_.set(State.None);
                }

                /// <summary>
                /// States of the map controller. Wait is the idle state used whenever a sub-scene,
                /// dialog or drama has control.
                /// </summary>
                private enum State
                {
                    None,      //!< 未設定
                    Init,       //!< 制御権を得る
                    Anim,       //!< 演出中
                    Wait,       //!< 要求が来るまで無限待機
                    Control, //!< 独自制御中
                    Focus, //!< 項目にフォーカス指定
                    FocusPanel, //!< 項目にフォーカス指定(Panel使用時専用)
                    Term        //!< 終了処理
                }
                #endregion

                #region Unity System

                /// <summary>
                /// 起動時に呼ばれるイベント
                /// </summary>
                private void Awake()
                {
                    // The machine must exist before OnStart or StartControl runs, because both use
                    // mode_.
                    mode_ = TALVORA.Common.Mode.create<State>(this);
                    mode_.set(State.None);
                }

                private void Start()
                {
                }

                /// <summary>
                /// 定常的に呼ばれるイベント
                /// </summary>
                private void Update()
                {
                    // Moves the state machine forward once per frame.
                    mode_.proc();
                }

                /// <summary>
                /// 削除時に呼ばれるイベント
                /// </summary>
                private void OnDestroy()
                {
					// Closes chat whether or not OnStart created it.
					Game.Chat.Control.Close();
                }

                #endregion
            }
        }
    }
}
