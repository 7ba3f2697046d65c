/*
 * Runs the briefing scene's lifecycle around Control and Model. At init it requests the player's
 * parties when the model is not yet initialized, then the briefing data for the target. Each
 * request is tracked as a progress entry that is marked done on every reply. After a connection
 * error, the start, control and end hooks return early, so the view and input are never set up. It
 * changes scenes on Control's behalf, copies type and position into Result on return, and takes
 * back results from the party and devil pickers.
 */
using System;
using UnityEngine;
using TALVORA.Http;

namespace Peltevex.Scenes.Pvp.Briefing
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        public enum Type {
		    Opponent,
		    Rival,
		    Log,
            DefenseTest,
        }

        private Control control_;
        private Model   model_;
        private Result  result_;


        /// <summary>
        /// Progress ids are hashes of fixed names; the same id pairs addProgress with
        /// setDoneProgress.
        /// </summary>
        private readonly uint ProgressID_Connect      = TALVORA.Scene.Base.calcHash("connect");
        private readonly uint ProgressID_ConnectEnemy = TALVORA.Scene.Base.calcHash("connect_enemy");

        private Connect connectBf_ = new Connect();

        //
        public override void OnInitScene()
        {
            control_.OnInit();

            if (!model_.IsInitialized)
            {
                Connect();
            }

            // The enemy request is skipped once connectBf_.error is set; for a defense test,
            // ConnectEnemy itself returns.
            if (!connectBf_.error)
            {
                ConnectEnemy();
            }
        }

        public override void OnStartScene()
        {
            if (connectBf_.error)
            {
                return;
            }

            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_danger", false);
            control_.OnStart();
        }

        //
        public override void OnStartControl()
        {
            if (connectBf_.error)
            {
                return;
            }

            // enableBack follows the input state: true while handlers are wired, false while they
            // are stopped.
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (connectBf_.error)
            {
                return;
            }

            enableBack = false;
            control_.StopControl();
        }

        //
        public override void OnEndScene()
        {
            if (connectBf_.error)
            {
                return;
            }

            control_.OnEnd();
        }

        //
        protected override void OnOverrideDestroyScene()
        {
            // Clears the "pvp_briefing" group the info view was created in, removes the background
            // made in Control.OnStart and closes the chat it opened.
            TALVORA.uGUI.Manager.ClearGroup("pvp_briefing");

            Game.Party.BG.Remove();

            Game.Chat.Control.Close();
        }

        public override void OnBackScene()
        {
            result_.type = model_.type;
            result_.normalizePos = model_.normalizePos;
            Sys.Scene.Manager.Back(result_);
        }

        /// <summary>
        /// A null or empty id goes back with result_, as Control's Term step does; any other id
        /// changes scene with attr.
        /// </summary>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr, null);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // Both branches load parties and target data. Only normal briefings set the win bonus
            // and normalizePos; a defense test stores the defense party instead.
            if (arg.type != Type.DefenseTest)
            {
                // パーティ情報の初期化
                model_.Initialize(arg.parties.parties, arg.parties.summoners);

                // 対象となるユーザーの情報
                model_.Initialize(arg.type, arg.player, arg.opponent, arg.rival, arg.log, arg.igt);
                // 勝利数
                model_.SetWinBonus(arg.win, arg.win_bonus_end_ts);
                // 遷移位置
                model_.normalizePos = arg.normalizePos;
            }
            else
            {
                model_.Initialize(arg.parties.parties, arg.parties.summoners);
                model_.Initialize(arg.type, arg.player, arg.opponent, arg.rival, arg.log, arg.igt);
                model_.defenseParty = arg.defenseParty;
            }
        }
        /// <summary>
        /// パーティセレクトからメインパーティを更新する
        /// </summary>
        private void ReceiveResult (string  prevSceneId, string resultSceneId, Scenes.BattlePartySelect.Result res)
        {
            // Reloads parties from the picker, then saves the chosen summoner and its index under
            // the keys Control.OnStart reads, so the next OnStart selects that party.
            model_.Initialize(res.parties, res.summoners);
            var party = model_.GetParty(res.summoner);
            PlayerPrefs.SetInt(string.Format("{0}{1}_{2}", "PvpDefParty", 1, 1), party.summoner.id);
            PlayerPrefs.SetInt(string.Format("{0}{1}_{2}", "PvpDefPartyIdx", 1, 1), party.Current);
        }

        /// <summary>
        /// デビルセレクトの結果を反映させる
        /// </summary>
        private void ReceiveResult (string prevSceneId, string resultSceneId, Scenes.DevilSelect.Result res)
        {
            // The model is updated only when the picker returns a party.
            if (res.party != null)
            {
                model_.Update(res.party);
            }
        }

        private void Connect()
        {
            addProgress(ProgressID_Connect);

            // On success, the owned devils and the devil cap are stored in the devil list model
            // and the parties go into this model. A null response leaves the model as it was, but
            // the progress entry is still marked done.
            connectBf_.RequestParty(0, 0, (_res, _res_code) =>
            {
                if (Game.Pvp.Utility.IsTransToMap(_res_code))
                {
                    setDoneProgress(ProgressID_Connect, true);
                    return;
                }
                if (_res != null)
                {
                    Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);
                    model_.Initialize(_res.parties, _res.summoners);
                }

                setDoneProgress(ProgressID_Connect, true);
            });
        }

        private void ConnectEnemy()
        {
            // A defense test has no target to fetch, so no progress entry is added.
            if (model_.type == Type.DefenseTest)
            {
                return;
            }

            addProgress(ProgressID_ConnectEnemy);

            // Only the present target contributes an id and the others go as 0: a rival briefing
            // sends user_id 0, log_id 0 and the rival's user id.
            int user_id  = model_.Opponent != null ? model_.Opponent.user.usr_id : 0;
            long log_id  = model_.Log      != null ? model_.Log.uniq_id         : 0;
            int rivalId  = model_.Rival    != null ? model_.Rival.user.id       : 0;

            connectBf_.RequestPvpBriefing(user_id, log_id, rivalId, (_res, _res_code) =>
            {
                if (Game.Pvp.Utility.IsTransToMap(_res_code))
                {
                    setDoneProgress(ProgressID_ConnectEnemy, true);
                    return;
                }
                if (_res != null)
                {
                    model_.UpdateParty(_res.opponent, _res.rival, _res.log);
                }

                setDoneProgress(ProgressID_ConnectEnemy, true);
            });
        }
    }
}
