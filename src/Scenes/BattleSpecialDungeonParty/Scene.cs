/*
 * Scene wrapper for the special-dungeon party screen: it takes the quest argument, loads party and
 * notification data from the server, and forwards each lifecycle step to Control. Connect sends
 * both requests at once and tracks each with its own progress id. Once the party request has
 * flagged an error, the start, control and end steps return early. Results from the party, devil
 * and boost screens are folded back into the model and PlayerPrefs, and on destroy the limits and
 * notifications are written back into the argument object.
 */
using Peltevex.Game.Drama;
using Peltevex.Game.Notifications;
using Peltevex.Game.Party;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Notification;
using Peltevex.Http.Party;
using Peltevex.Scenes.BattleDevilSelect;
using Peltevex.Scenes.BattlePartySelect;
using Peltevex.Scenes.Boost;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Manager = Peltevex.Sys.Scene.Manager;

namespace Peltevex.Scenes.BattleSpecialDungeonParty
{
    /// <summary>
    /// シーン.
    /// </summary>
    public class Scene : Peltevex.Common.Scene.Base
    {
        private Control control_ = null;
        private Model model_ = null;
        // 結果
        private Result result_ = null;
        /// <summary>
        /// The argument received on entry, kept so that destroy and the boost result can write
        /// state back into it.
        /// </summary>
        private Argument arg;

        // メンバ
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
        /// <summary>
        /// Connect registers both progress ids, and each request's callback marks its own id done.
        /// </summary>
        private readonly uint ProgressID_ConnectNotice = TALVORA.Scene.Base.calcHash("connect_notice");
        // パーティ通信
        Game.Party.Connect connect_ = new Game.Party.Connect();

        /// <summary>コンストラクタ.</summary>
        public Scene()
        {
        }

        /// <summary>初期化.</summary>
        public override void OnInitScene()
        {
            // コントローラの初期化.
            control_.OnInit();
            // 未初期化の場合のみ問い合わせをします。
            if (!this.model_.IsInitialized)
            {
                // The server is queried only when the model is not yet initialized.
                Connect();
            }
        }

        /// <summary>開始.</summary>
        public override void OnStartScene()
        {
            // After a failed party request, the start, control and end steps all return without
            // reaching Control.
            if (connect_.error)
            {
                return;
            }

            Player.DownloadAndPlay("bgm_drama_danger", false);
            // コントローラに処理を委譲.
            control_.OnStart();
        }

        /// <summary>操作開始.</summary>
        public override void OnStartControl()
        {
            if (connect_.error)
            {
                return;
            }

            // Back is enabled only while control is active and is disabled again in OnStopControl.
            this.enableBack = true;
            // コントローラに処理を委譲.
            control_.StartControl();
        }

        /// <summary>操作終了.</summary>
        public override void OnStopControl()
        {
            if (connect_.error)
            {
                return;
            }

            // Backスキップされないようにする
            this.enableBack = false;

            // コントローラに処理を委譲.
            control_.StopControl();
        }

        /// <summary>終了.</summary>
        public override void OnEndScene()
        {
            if (connect_.error)
            {
                return;
            }

            // コントローラに処理を委譲.
            control_.OnEnd();
        }

        /// <summary>シーン廃棄.</summary>
        protected override void OnOverrideDestroyScene()
        {
            // Removes the background and closes chat before clearing this screen's UI group.
            BG.Remove();

            Game.Chat.Control.Close();

            // Copies the current limits and notifications into the stored argument, so that object
            // holds the latest values after this scene is destroyed.
            if (this.arg != null)
            {
                this.arg.limit_grade = this.model_.LimitGrade;
                this.arg.limit_races = this.model_.LimitRaces;
                this.arg.notification_list = this.model_.Notification_list;
            }

            TALVORA.uGUI.Manager.ClearGroup("battle_special_dungeon_party");
        }

        /// <summary>バック.</summary>
        public override void OnBackScene()
        {
            // The current helper is stored in the result before going back.
            result_.helper = this.model_.Helper;
            Manager.Back(this.result_, null);
        }

        /// <summary>Scene遷移.</summary>
        public void OnNextScene(string sceneId = null, Attribute attr = null)
        {
            // 指定無しはBack扱い
            if (string.IsNullOrEmpty(sceneId))
            {
                // An empty id goes back with result_ as it stands, without the helper refresh that
                // OnBackScene does.
                Manager.Back(result_, null);
            }
            else
            {
                Manager.Change(sceneId, attr, null);
            }
        }

        /// <summary>Scena追加.</summary>
        public void OnAddScene(string sceneId, object arg = null)
        {
            Manager.Add(sceneId, arg, null);
        }

        /// <summary>
        /// Boost result: new notifications are merged through AddNotification's per-type dedup, and
        /// the stored argument receives the merged list.
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Boost.Result res)
        {

            if (res.add_notification_list != null && res.add_notification_list.Count > 0)
            {
                for (int i = 0; i < res.add_notification_list.Count; ++i)
                {
                    this.model_.AddNotification(res.add_notification_list[i]);
                }
                this.arg.notification_list = this.model_.Notification_list;
            }
        }

        /// <summary>
        /// Copies the entry argument into the model; the notification setter appends to the list
        /// rather than replacing it.
        /// </summary>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {

            this.arg = arg;
            this.model_.Dungeon = arg.dungeon;
            this.model_.Quest = arg.quest;
            this.model_.AreaName = arg.areaName;
            this.model_.Helper = arg.helper;
            this.model_.igt = arg.igt;

            this.model_.LimitGrade = arg.limit_grade;
            this.model_.LimitRaces = arg.limit_races;

            this.model_.Notification_list = arg.notification_list;
        }

        /// <summary>
        /// Party selection result: the model is rebuilt from the returned parties and the limit
        /// flags are then set from the result. After that, the chosen summoner and slot are saved
        /// under the keys of the slot being edited.
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.BattlePartySelect.Result res)
        {
            model_.Initialize(res.parties, res.summoners, false, false, 0, null, 0, null);
            model_.InitializeLimit(res.is_magatama_max, res.is_card_max);
            string p1 = null;
            string p2 = null;
            string i1 = null;
            string i2 = null;
            string[] partyKey = model_.GetPrefKeySummoner(model_.Quest.pty, model_.Quest.ctgr);
            string[] indexKey = model_.GetPrefKeyIndex(model_.Quest.pty, model_.Quest.ctgr);
            // For two parties, selectIdx decides which key pair is edited (p1 and i1) and which
            // belongs to the other slot (p2 and i2).
            if (model_.Quest.pty == 1)
            {
                p1 = partyKey[0];
                i1 = indexKey[0];
            }
            else if (res.selectIdx == 0)
            {
                p1 = partyKey[0];
                p2 = partyKey[1];
                i1 = indexKey[0];
                i2 = indexKey[1];
            }
            else
            {
                p1 = partyKey[1];
                p2 = partyKey[0];
                i1 = indexKey[1];
                i2 = indexKey[0];
            }
            Game.Party.Model.Party party = model_.GetParty(res.summoner);
            PlayerPrefs.SetInt(p1, party.summoner.id);
            PlayerPrefs.SetInt(i1, party.Current);

            // If the chosen summoner was already stored in the other slot, that slot takes the
            // previous summoner. For example, with 2_1 holding A and 2_2 holding B, picking B for
            // slot 0 with prevSummoner A stores B in 2_1 and A in 2_2.
            if (model_.Quest.pty == 2)
            {
                int mainSummoner = PlayerPrefs.GetInt(p2, 0);
                if (party.summoner.id == mainSummoner)
                {
                    Game.Party.Model.Party subParty = model_.GetParty(res.prevSummoner);
                    PlayerPrefs.SetInt(p2, subParty.summoner.id);
                    PlayerPrefs.SetInt(i2, subParty.Current);
                }
            }
        }

        /// <summary>
        /// Devil selection result: the model is rebuilt from the returned data, then the edited
        /// party is applied.
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.BattleDevilSelect.Result res)
        {
            model_.Initialize(res.parties, res.summoners, res.is_magatama_max, res.is_card_max, 0, null, 0, null);
            model_.Update(res.party);
        }

        /// <summary>接続.</summary>
        private void Connect()
        {
            this.addProgress(ProgressID_Connect);
            this.addProgress(ProgressID_ConnectNotice);
            // パーティ情報
            connect_.RequestParty(this.model_.Quest.id,
                                  101,
                                  0,
                                  (PartyResponse _res) =>
                                  {
                                      // A null party response returns to the title; in both cases
                                      // the connect progress is marked done.
                                      if (_res != null)
                                      {
                                          Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);
                                          model_.Initialize(_res.parties, _res.summoners, _res.is_magatama_max, _res.is_card_max, _res.limit_type, _res.limit_smn_ids, _res.limit_grade, _res.limit_race_ids);

                                          // An igt from the argument takes priority over the one
                                          // the server sends.
                                          if (this.model_.igt == null && _res.igt != null)
                                          {
                                              this.model_.igt = _res.igt;
                                          }
                                      }
                                      else
                                      {
                                          Common.Static.ReturnTitle();
                                      }

                                      setDoneProgress(ProgressID_Connect, true);
                                  });

            //通知情報の取得
            Game.Notifications.Connect connect_noti = new Game.Notifications.Connect();
            // Server notifications are appended to any that the argument brought, deduplicated by
            // type, and the notice progress is marked done even when the response is null.
            connect_noti.RequestNotification(2, (NotificationResponse _res, int _res_code) =>
            {
                if (_res != null)
                {
                    this.model_.Notification_list = _res.notifications;
                }
                setDoneProgress(ProgressID_ConnectNotice, true);
            });

        }

    }
}
