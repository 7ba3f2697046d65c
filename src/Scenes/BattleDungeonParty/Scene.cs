/*
 * Drives the gate dungeon party screen: it seeds a model from the incoming argument, forwards
 * lifecycle calls to a control, and folds results from child scenes back into the model. On first
 * init it starts two server requests, parties and notifications, and registers a progress id for
 * each. Each callback marks its own id done. Party select, creature select and creature detail
 * results clear igt. Notifications gathered in the model are copied back into the received
 * argument object.
 */
using Peltevex.Common.Scene;
using Peltevex.Game.Party;
using Peltevex.Http.Party;

namespace Peltevex
{
    namespace Scenes
    {
        namespace BattleDungeonParty
        {
            /// <summary>
            /// Scene entry for the gate dungeon party screen; loads parties and boost notifications
            /// before starting.
            /// </summary>
            public class Scene : Common.Scene.Base
            {
                /// <summary>
                /// Both ids are registered together in Connect, and each response callback marks
                /// only its own id done.
                /// </summary>
                readonly uint ProgressID_Connect = calcHash("connect");
                readonly uint ProgressID_ConnectNotice = calcHash("connect_notice");

                Control control_;

                Model model_;

                Result result_;
                /// <summary>
                /// Kept so notification lists can be written back into the same argument object
                /// later, both after boost results and at destroy.
                /// </summary>
                Argument arg;

                /// <summary>
                /// Its error flag gates every lifecycle step below except init, back and destroy.
                /// </summary>
                Game.Party.Connect connect_ = new Game.Party.Connect();

                public override void OnInitScene()
                {
                    // Runs before the initialization check, so control setup happens whether or
                    // not the requests are sent.
                    control_.OnInit();

                    // Skips the server requests when the model already holds parties, e.g. after
                    // returning from a sub-scene.
                    if (!model_.IsInitialized)
                        Connect();
                }

                public override void OnStartScene()
                {
                    // After a connection error every lifecycle step is skipped, as control is not
                    // set up.
                    if (connect_.error)
                        return;

                    Sys.Sound.BGM.Player.DownloadAndPlay("bgm_gd", false);
                    control_.OnStart();
                }

                public override void OnStartControl()
                {
                    if (connect_.error)
                        return;

                    // Back input is enabled only while control runs and is cleared again in
                    // OnStopControl.
                    enableBack = true;
                    control_.StartControl();
                }

                public override void OnStopControl()
                {
                    if (connect_.error)
                        return;

                    enableBack = false;
                    control_.StopControl();
                }

                public override void OnEndScene()
                {
                    if (connect_.error)
                        return;

                    control_.OnEnd();
                }

                protected override void OnOverrideDestroyScene()
                {
                    BG.Remove();
                    // Writes the collected notifications back to the argument so they survive this
                    // scene being rebuilt.
                    arg.notification_list = model_.Notification_list;
                    Game.Chat.Control.Close();
                    // Removes every uGUI element registered under this screen's group name.
                    TALVORA.uGUI.Manager.ClearGroup("battle_dungeon_party");
                }

                public override void OnBackScene()
                {
                    Sys.Scene.Manager.Back(result_);
                }

                /// <summary>
                /// A null or empty id goes back with result_, the same as OnBackScene; any other id
                /// replaces this scene using attr, which may be null.
                /// </summary>
                public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
                {
                    if (string.IsNullOrEmpty(sceneId))
                        Sys.Scene.Manager.Back(result_);
                    else
                        Sys.Scene.Manager.Change(sceneId, attr);
                }

                public void OnAddScene(string sceneId, object arg = null)
                {
                    Sys.Scene.Manager.Add(sceneId, arg);
                }

                void ReceiveArgument(string prevSceneId, Argument arg)
                {
                    this.arg = arg;

                    // Dungeon may be null here; Connect then requests with dungeon id 0.
                    model_.AreaID = arg.areaID;
                    model_.Dungeon = arg.dungeon;
                    model_.Moon = arg.moon;
                    model_.StageIdx = arg.stage_idx;
                    model_.FloorNum = arg.floor;

                    // Connect later keeps this igt instead of the server's when it is not null.
                    model_.igt = arg.igt;
                    model_.Notification_list = arg.notification_list;
                }

                void ReceiveResult(string prevSceneId, string resultSceneId, BattlePartySelect.Result res)
                {
                    // The magatama and card max flags are passed as false here rather than taken
                    // from a response.
                    model_.Initialize(res.parties, res.summoners, false, false);

                    model_.igt = null;

                    string[] prefKeysSummoner = model_.GetPrefKeySummoner();
                    string[] prefKeysIndex = model_.GetPrefKeyIndex();
                    // Pref keys are picked by the MAIN and SUB entries of the party enum, and the
                    // other team's keys are kept for the clash check below.
                    string prefKeySummoner = prefKeysSummoner[(int)BattlePartySelect.Scene.PARTY.MAIN];
                    string prefKeyOtherSummoner = prefKeysSummoner[(int)BattlePartySelect.Scene.PARTY.SUB];
                    string prefKeyIndex = prefKeysIndex[(int)BattlePartySelect.Scene.PARTY.MAIN];
                    string prefKeyOtherIndex = prefKeysIndex[(int)BattlePartySelect.Scene.PARTY.SUB];
                    // selectIdx 1 means the sub team was edited, so the main and other keys swap
                    // roles.
                    if (res.selectIdx == 1)
                    {
                        prefKeySummoner = prefKeysSummoner[(int)BattlePartySelect.Scene.PARTY.SUB];
                        prefKeyOtherSummoner = prefKeysSummoner[(int)BattlePartySelect.Scene.PARTY.MAIN];
                        prefKeyIndex = prefKeysIndex[(int)BattlePartySelect.Scene.PARTY.SUB];
                        prefKeyOtherIndex = prefKeysIndex[(int)BattlePartySelect.Scene.PARTY.MAIN];
                    }

                    var party = model_.GetParty(res.summoner);

                    UnityEngine.PlayerPrefs.SetInt(prefKeySummoner, party.summoner.id);
                    UnityEngine.PlayerPrefs.SetInt(prefKeyIndex, party.Current);

                    // Defaults to 0 when nothing has been saved for the other slot yet.
                    var id_otherSummoner = UnityEngine.PlayerPrefs.GetInt(prefKeyOtherSummoner, 0);
                    // If the newly picked summoner was already saved for the other slot, the other
                    // slot gets the previous summoner, so both slots never share one.
                    if (party.summoner.id == id_otherSummoner)
                    {
                        // Example: main holds summoner 5 and sub holds 7; picking 7 for main saves
                        // 7 to main, sees the match, and saves the previous summoner 5 with its
                        // current index to sub.
                        var otherParty = model_.GetParty(res.prevSummoner);
                        UnityEngine.PlayerPrefs.SetInt(prefKeyOtherSummoner, otherParty.summoner.id);
                        UnityEngine.PlayerPrefs.SetInt(prefKeyOtherIndex, otherParty.Current);
                    }
                }

                void ReceiveResult(string prevSceneId, string resultSceneId, BattleDevilSelect.Result res)
                {
                    model_.Initialize(res.parties, res.summoners, false, false);

                    model_.igt = null;

                    // Applies the edited party on top of the freshly initialized parties.
                    model_.Update(res.party);
                }

                void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Devil.Result res)
                {
                    // Returning from creature detail changes no party data and only clears igt.
                    model_.igt = null;
                }

				void ReceiveResult(string prevSceneId, string resultSceneId, Boost.Result res)
				{
					// A null list leaves both the model and the argument untouched.
					if (null != res.add_notification_list)
					{
						for (int i = 0; i < res.add_notification_list.Count; ++i)
							model_.AddNotification(res.add_notification_list[i]);
						// Copied at once, so the argument matches the model even before the scene
						// is destroyed.
						arg.notification_list = model_.Notification_list;
					}
                }

                void Connect()
                {
                    addProgress(ProgressID_Connect);
                    addProgress(ProgressID_ConnectNotice);

                    // Stays 0 when no dungeon was passed in the argument.
                    int dungeonId = 0;
                    if(null != model_.Dungeon)
                    {
                        dungeonId = model_.Dungeon.id;
                    }

                    connect_.RequestParty(0, 
                    Server.Define.Menu.GATE_DUNGEON, 
                    dungeonId, 
                    (_res) =>
                    {
                        if (null != _res)
                        {
                            // The owned creature list is stored globally before the model is built
                            // from the same response.
                            Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);
                            model_.Initialize(_res.parties, _res.summoners, _res.is_magatama_max, _res.is_card_max);
                            // An igt carried in by the argument takes precedence over the
                            // server's.
                            if( model_.igt == null )
                            {
                                model_.igt = _res.igt;
                            }
                        }
                        else
                        {
                            // A null response sends the player back to the title, yet progress is
                            // still marked done.
                            Common.Static.ReturnTitle();
                        }
                        setDoneProgress(ProgressID_Connect);
                    });
                    // A fresh connect object is made per call, separate from connect_, whose error
                    // flag this request does not affect.
                    Game.Notifications.Connect notice = new Game.Notifications.Connect();
                    // Runs in parallel with the party request; the scene waits on both progress
                    // ids.
                    notice.RequestNotification(Server.Define.Game.NOTIFICATION_DISP_BATTLE, (_res, _res_code) =>
                    {
                        if (null != _res)
                        {
                            // On a null response the list taken from the argument stays in place.
                            model_.Notification_list = _res.notifications;
                        }
                        // Marked done whether or not a response arrived, so the scene never waits
                        // forever on this request.
                        setDoneProgress(ProgressID_ConnectNotice);
                    });
                }
            }
        }
    }
}
