/*
 * Runs the battle result scene. It takes the battle outcome from its argument, copies the server
 * response for the battle type into Control and Model, and then shows the result, sends the player
 * to the map or title, or finishes a gimmick dungeon. OnInitScene registers two progress entries,
 * starts DoConnect as a coroutine on Control and starts asset loading; each marks its own entry
 * done. DoConnect sets connect_.error, isReturnMap and isNextMap_, which every later lifecycle
 * call reads, skipping the Control start, stop and end calls on error or isNextMap_.
 * ReceiveArgument must run before OnInitScene, since DoConnect and LoadAB both read the battle
 * model it stores.
 */
using Peltevex.Game.AutoPlay;
using Peltevex.Http.Party;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common.Scene;
using TALVORA.Scene;
using System.Linq;
using Peltevex.Http.Result;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using SCDevil = Peltevex.Http.Devil.SCDevil;
using Peltevex.Scenes.Battle;
using Peltevex.Common;
using Peltevex.Http.Magatama;
using Peltevex.Game.DevilList;
using Peltevex.Http.Dungeon;
using Peltevex.Game.Summoner;
using Peltevex.Game.Dungeon;
using Peltevex.Game.Tutorial;
using Peltevex.Scenes.Map;
using Peltevex.Sys.Scene;
using Peltevex.Http.Quest;
using TALVORA.Ab;
using Ab = TALVORA.Ab;
using Text = TALVORA.Text;
using Peltevex.Http.Map;
using Peltevex.Common.Scene;
using Peltevex.Sys;
using Peltevex.Game.Chat;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Result
{
    /// <summary>
    /// リザルトのシーン制御クラス.
    /// </summary>
    public class Scene : Peltevex.Common.Scene.Base
    {
        /// <summary>
        /// Progress keys are hashed from fixed names so the connect step and the asset step are
        /// tracked as separate entries.
        /// </summary>
        private readonly uint ProgressID_Connect = calcHash("connect");
        private readonly uint ProgressID_Ab = calcHash("ab");

        private Control control_;
        private Model model_;
        private Connect connect_ = new Connect();
        private Result result_;
        private Battle.Model battleModel_; //バトル画面のセッティングを保つ.
        /// <summary>
        /// Set only when the dungeon server returns GATE_DUNGEON_PLAYING_FINISHED; it switches
        /// OnStartScene to the dungeon exit flow.
        /// </summary>
        private bool isNextMap_ = false;//次の期間マップへ飛ばされる用の処理
        /// <summary>
        /// Set by the quest and PvP branches of DoConnect; OnStartScene reads it only when
        /// connect_.error is true, to pick the map over the title.
        /// </summary>
        private bool isReturnMap = false;//押されたダンジョン・クエストへ戻された時の処理

        /// <summary>
        /// シーンが初期化された際のコール.
        /// </summary>
        public override void OnInitScene()
        {
            // The entry is added before the coroutine starts so DoConnect's setDoneProgress has an
            // entry to mark.
            this.addProgress(ProgressID_Connect);
            // Control is initialized before Connect because the coroutine is hosted on control_.
            control_.OnInit();
            this.Connect();
            LoadAB();
        }

        /// <summary>
        /// シーンが開始された際のコール.
        /// </summary>
        public override void OnStartScene()
        {
            // connect_.error is set in DoConnect from control_.IsConnectError, so this check
            // depends on DoConnect having finished; isReturnMap then chooses the map over the
            // title.
            if (connect_.error)
            {
                // 遷移
                if (isReturnMap)
                {
                    // The map change unloads this scene and clears the scene stack, so back cannot
                    // lead to the result again.
                    Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
                    attr.unload = true;
                    attr.clearStack = true;
                    attr.arg = new Peltevex.Scenes.Map.Argument();
                    Sys.Scene.Manager.Change("Map", attr);
                }
                else
                {
                    Static.ReturnTitle();
                }
                return;
            }

            // When the gimmick limit was reached, the server-side dungeon exit runs and the
            // dungeon reward view is shown instead of the normal result screen.
            if (isNextMap_)
            {
                //次のギミックステージへ飛ぶ用の処理
                connect_.RequestDungeonExit((GateDungeonResultResponse responce, int code) =>
                {
                    // A null response or any nonzero code returns to the title.
                    if (responce == null || code != 0)
                    {
                        // リクエスト失敗した場合
                        Static.ReturnTitle();
                    }
                    else
                    {
                        // responce.prizes may be null, and an empty list is passed in that case.
                        var prizeList = new System.Collections.Generic.List<Http.Prize.SCPrizeEx>();
                        if (responce.prizes != null)
                        {
                            prizeList.AddRange(responce.prizes);
                        }

                        // 報酬獲得ビューを開く
                        var view = Game.Dungeon.ResultView.Create(prizeList, responce.magnetite, responce.clearStart, responce.clearEnd, responce.duraration, responce.battleCount, responce.totalStep, responce.expPlayer, responce.exp, responce.macca);
                        // Closing the reward view changes to the map through OnNextScene, the same
                        // path the result buttons use.
                        view.onClosed = () =>
                        {
                            // ギミックを終えたのでマップシーンに戻る。
                            Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
                            attr.unload = true;
                            attr.clearStack = true;
                            attr.arg = new Peltevex.Scenes.Map.Argument();
                            this.OnNextScene("Map", attr);
                        };
                    }
                });
            }
            else
            {
                Sys.Sound.BGM.Player.DownloadAndPlay("bgm_result");

                //シーンの開始.
                this.control_.OnStart(this.connect_);
            }
        }

        /// <summary>
        /// シーンの操作開始時のコール.
        /// </summary>
        public override void OnStartControl()
        {
            // Back is enabled only after a successful connect; the error and gimmick cases leave
            // navigation to the redirects started in OnStartScene.
            if (connect_.error)
            {
                return;
            }

            if (isNextMap_)
            {
                return;
            }

            //ネット処理を通信成功したらリザルトの操作が可能になる.
            this.enableBack = true;
            this.control_.StartControl();
        }

        /// <summary>
        /// シーンの操作停止時のコール.
        /// </summary>
        public override void OnStopControl()
        {
            if (connect_.error)
            {
                return;
            }

            if (isNextMap_)
            {
                return;
            }

            this.enableBack = false;
            this.control_.StopControl();
        }

        /// <summary>
        /// シーンの終了時のコール.
        /// </summary>
        public override void OnEndScene()
        {
            if (connect_.error)
            {
                return;
            }

            if (isNextMap_)
            {
                return;
            }

            this.control_.OnEnd();
        }

        /// <summary>
        /// シーンが破棄される際のコール.
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Unlike OnEndScene, this cleanup runs even after an error or a gimmick exit.
            this.control_.OnOverrideDestroyScene();

            //吹き出しの破棄.
            Peltevex.Game.Chat.Control.Close();

            //結果画面に出ているパネル系.
            TALVORA.uGUI.Manager.ClearGroup("result");
        }

        /// <summary>
        /// シーンが戻された際のコール.
        /// </summary>
        public override void OnBackScene()
        {

        }

        /// <summary>
        /// もう一度ボタンタップ処理.
        /// </summary>
        public void OnAgain()
        {
            // Goes back to the previous scene with result_ as the value handed back.
            Sys.Scene.Manager.Back(this.result_);
        }

        /// <summary>
        /// 次へボタンタップ処理.
        /// </summary>
        /// <param name="sceneId">次のシーンID. 戻る場合はnull.</param>
        /// <param name="attr">シーンに渡すパラメータ.</param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // A null or empty id acts as back, the same as OnAgain.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // battleModel_ and control_.battleModel are set to the same model from the battle
            // scene's argument.
            this.battleModel_ = arg.model;

            this.control_.battleModel = arg.model ;
            this.control_.defeatedCount = arg.defeatedCount;
            this.control_.dungeonId = arg.dungeonId;
            this.control_.dungeonFloor = arg.dungeonFloor;
            this.control_.dungeonPos = arg.dungeonPos ;
            this.control_.dungeonDir = arg.dungeonDir ;
            this.control_.turn = arg.turn ;
            this.control_.p_act = arg.p_act ;
            this.control_.e_act = arg.e_act ;
            this.control_.mem_cnt = arg.mem_cnt ;
            this.control_.dtcr_err = arg.dtcr_err ;
            this.control_.Normal = arg.Normal;
            this.control_.GD = arg.GD;
            this.control_.Pvp = arg.Pvp;
            this.control_.Tutorial = arg.Tutorial;
            this.control_.IsConnectError = arg.IsConnectError;
            this.control_.ResCode = arg.ResCode;

        }
     
        private IEnumerator DoConnect()
        {
            // Waits one frame before reading the response data.
            yield return null;

            var result = (int)battleModel_.Result;

            //攻略結果コネクト前からエラーかどうか.
            this.connect_.error = control_.IsConnectError;
     
            switch (battleModel_.BattleType)
            {
                case Peltevex.Game.Battle.Type.Quest:
                    //クエスト/ストーリークエストは通常バトル.
                    if(control_.ResCode == Peltevex.Server.Define.ResCode.QUEST_END_ERROR
                            || control_.ResCode == Peltevex.Server.Define.ResCode.QUEST_START_CANNOT_TERM)
                    {
                        //ダンジョンの感覚と同じで戻される事として処理.
                        this.isReturnMap = true;
                    }
                    else if (control_.Normal.Responce != null)
                    {
                        var data = control_.Normal.Responce;

                        control_.resultInfo = data.reward;
                        control_.isDramaRead = data.is_read;
                        control_.dramaPath = data.drama;
                        control_.offer = data.offer;
                        control_.secretDungeonParam.is_secret_open = data.is_secret_open;
                        control_.secretDungeonParam.secret_name = data.secret_name;
                        control_.secretDungeonParam.secret_devil_id = data.secret_devil_id;
                        control_.is_quest_first = data.is_first;
                        control_.first_prize = data.first_prize;
                        control_.mission_prize = data.mission_prize;
                        control_.bonus_exp = data.bonus_exp;
                        control_.bonus_gold = data.bonus_gold;
                        control_.bonus_player_exp = data.bonus_player_exp;

                        //--- 売却処理で利用.
                        model_.is_magatama_max = data.is_magatama_max;
                        model_.is_card_max = data.is_card_max;
                        model_.reward = data.reward;
                        model_.user = data.usr;
                        model_.is_magatama_sell = data.is_magatama_sell;
                        if (data.igt != null)
                        {
                            control_.in_game_tutorial_data = data.igt;
                        }
                        //---↑

                        //------
                        //■マイリストの方にある悪魔データを更新.
                        var devilArray = new System.Collections.Generic.List<SCDevil>();

                        // Copies every player unit's pre-battle data, group by group, so the
                        // own-devil list can be refreshed.
                        for (int i = 0; i < battleModel_.PlayerGroups.Length; i++)
                        {
                            for (int j = 0; j < battleModel_.PlayerGroups[i].Length; j++)
                            {
                                SCDevil own_data = new SCDevil();

                                battleModel_.PlayerGroups[i][j].InitData.copyTo(own_data);

                                devilArray.Add(own_data);
                            }
                        }

                        // Modelではなく、リザルトの返信値から取得
                        if (data.reward != null && data.reward.dvl != null)
                        {
                            // A devil found in reward.dvl is replaced by the server copy; others
                            // keep pre-battle data plus the flat battle exp, e.g. exp 100 with
                            // dbl_exp_plus 30 becomes 130. Without reward or dvl, the copies are
                            // passed on unchanged.
                            for (int i = 0; i < devilArray.Count; i++)
                            {
                                var r_indx = System.Array.FindIndex(data.reward.dvl, (T) => { return T.uniq == devilArray[i].uniq; });
                                if (r_indx >= 0)
                                {
                                    devilArray[i] = data.reward.dvl[r_indx];
                                }
                                else
                                {
                                    // 悪魔強化後に戦闘してくると不具合が発生するのを防止
                                    devilArray[i].exp += data.reward.dbl_exp_plus;
                                }
                            }
                        }

                        Peltevex.Game.DevilList.Model.UpdateOwnDevils(devilArray.ToArray());
                        //------

                        if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
                        {
                            // During auto play, this battle's AP, exp, macca and items are added
                            // to the running AutoPlay totals, and full-inventory warnings are
                            // queued.
                            var reward = data.reward;
                            Peltevex.Game.AutoPlay.Model.AddConsumeAp(data.consume_ap);
                            Peltevex.Game.AutoPlay.Model.AddExp(reward.dbl_exp_plus);
                            Peltevex.Game.AutoPlay.Model.AddExpPlayer(reward.usr_exp_plus);
                            Peltevex.Game.AutoPlay.Model.AddMacca(reward.get_money);
                            Peltevex.Game.AutoPlay.Model.AddPrizes(reward.item);
                            if (data.is_card_max)
                            {
                                Peltevex.Game.AutoPlay.Control.AddWarning(Text.Manager.GetText("autoplay_devil_full"));
                            }
                            if (data.is_magatama_max)
                            {
                                Peltevex.Game.AutoPlay.Control.AddWarning(Text.Manager.GetText("autoplay_magatama_full"));
                            }
                        }

                    }
                    else
                    {
                        Static.ReturnTitle();
                    }
                    // Marked done on every quest path, including the title return.
                    setDoneProgress(ProgressID_Connect, true);
                    break;
                case Peltevex.Game.Battle.Type.Dungeon:
                    if (control_.GD.Responce != null)
                    {
                        var data = control_.GD.Responce;

                        //--- 売却処理で利用.
                        control_.resultInfo = data.reward;
                        // floorCtx is the server's floor context; when its party or devils are
                        // missing they are rebuilt from the battle model below.
                        control_.floorCtx = data.ctx;
                        control_.bonus_exp = data.bonus_exp;
                        control_.bonus_gold = data.bonus_gold;
                        control_.bonus_player_exp = data.bonus_player_exp;
                        control_.floor_reward = data.floor_reward;
                        control_.add_dp = data.add_dp;
                        control_.updateStepNum = data.update_step_num;
                        model_.is_magatama_max = data.is_magatama_max;
                        model_.is_card_max = data.is_card_max;
                        model_.reward = data.reward;
                        model_.user = data.usr;
                        model_.playing_id = data.playing_id;
                        model_.is_magatama_sell = data.is_magatama_sell;
                        if (data.igt != null)
                        {
                            control_.in_game_tutorial_data = data.igt;
                        }
                        //---↑

                        if (control_.floorCtx.party == null || control_.floorCtx.devils == null)
                        {
                            //パーティーデータをダンジョン用に再利用する為 

                            Http.Party.SCParty[] parties = null;
                            SCDevil[] devils = null;

                            //パーティとダンジョン悪魔を作る.
                            int partyCount = this.battleModel_.getModelGroupNum();
                            // One party is built for each battle group.
                            parties = new Http.Party.SCParty[partyCount];

                            int partyDevil = 0;
                            //*1パーティ *分回す
                            for (int i = 0; i < parties.Length; i++)
                            {
                                parties[i] = new Http.Party.SCParty();

                                //*デフォルトパーティの1番目を使う
                                parties[i].current = 1;

                                //パーティ内の悪魔.
                                ModelGroup partyGroup = this.battleModel_.getModelGroup(i);

                                parties[i].data = new SCPartyData[1];
                                SCPartyData scpd = new SCPartyData();
                                // Each party has a single data entry with idx 1, the one current =
                                // 1 selects, listing the group's unit uniqs in order.
                                scpd.idx = 1;
                                scpd.devils = new long[partyGroup.Length];
                                for (int j = 0; j < scpd.devils.Length; j++)
                                {
                                    scpd.devils[j] = partyGroup.getUnitByIndex(j).Uniq;
                                }
                                parties[i].data[0] = scpd;
                                // Group 0 takes the main summoner and every other group the sub
                                // summoner.
                                parties[i].summoner = (int)((i == 0) ? this.battleModel_.MainSummoner : this.battleModel_.SubSummoner);

                                // The running total sizes the devils array, e.g. groups of 4 and 3
                                // units give 7.
                                partyDevil += partyGroup.Length;
                            }

                            //ダンジョンの悪魔.
                            devils = new SCDevil[partyDevil];

                            // devilIndex runs across all groups, so devils is one flat array in
                            // group order.
                            int devilIndex = 0;
                            for (var i = 0; i < parties.Length; i++)
                            {
                                ModelGroup group = this.battleModel_.getModelGroup(i);

                                for (var j = 0; j < parties[i].currentDevils.Length; j++)
                                {
                                    ModelDevil devil = group.getUnitByIndex(j);

                                    // This lookup assumes data.reward is present; a missing dvl
                                    // array counts as not found.
                                    var find = data.reward.dvl != null ? System.Array.Find(data.reward.dvl, (T) => { return T.uniq == devil.Uniq; }) : null;
                                    // A devil in the reward takes the server copy; otherwise its
                                    // battle data is copied, and max HP and the four attack and
                                    // defense values from the battle unit are written over it,
                                    // cast to int.
                                    if (find != null)
                                    {
                                        devils[devilIndex] = find;
                                    }
                                    else
                                    {

                                        SCDevil own_devil = new SCDevil();

                                        devil.Data.copyTo(own_devil);
                                        
                                        devils[devilIndex] = own_devil;

                                        // 抽出ダンジョンでの計算
                                        devils[devilIndex].hptotal = devil.HPMax;
                                        devils[devilIndex].patk = (int)devil.PhysicalAttackPower;
                                        devils[devilIndex].pdef = (int)devil.PhysicalDefensePower;
                                        devils[devilIndex].matk = (int)devil.MagicalAttackPower;
                                        devils[devilIndex].mdef = (int)devil.MagicalDefensePower;

                                        // レベルアップした際に以下の処理を使わないように判定を入れている.
                                        var level_up = System.Array.Find(data.reward.dvl_lv, (T) => { return T.id == devil.Uniq; });
                                        // A level-up entry gives the post-level-up exp directly;
                                        // without one, the flat battle exp is added as in the
                                        // quest branch.
                                        if (level_up != null)
                                        {
                                            // レベルアップ後の経験値を格納
                                            devils[devilIndex].exp = level_up.exp_new;
                                        }
                                        else
                                        {
                                            // 悪魔強化後に戦闘してくると不具合が発生するのを防止
                                            devils[devilIndex].exp += data.reward.dbl_exp_plus;
                                        }
                                    }

                                    devilIndex++;
                                }

                            }

                            // The rebuilt parties are converted to the dungeon party type before
                            // being stored in the floor context.
                            control_.floorCtx.party = Http.Dungeon.SCParty.Transfer(parties);
                            control_.floorCtx.devils = devils;
                        }

                        control_.socBattleInfo = battleModel_.SocialBattleInfo;
                        setDoneProgress(ProgressID_Connect, true);
                    }
                    else
                    {
                        // Without a dungeon response, only GATE_DUNGEON_PLAYING_FINISHED
                        // continues, into the gimmick exit flow of OnStartScene; any other code
                        // returns to the title.
                        switch (control_.ResCode)
                        {
                            case Peltevex.Server.Define.ResCode.GATE_DUNGEON_PLAYING_FINISHED:
                                //ギミック制限.
                                this.isNextMap_ = true;
                                connect_.error = false;//表示的には通信エラーではない.
                                setDoneProgress(ProgressID_Connect, true);
                                break;
                            default:
                                Static.ReturnTitle();
                                setDoneProgress(ProgressID_Connect, true);
                                break;
                        }
                    }
                    break;
                case Peltevex.Game.Battle.Type.Pvp:
                    //ランキングバトル.
                    if (Game.Pvp.Utility.IsTransToMap(control_.ResCode))
                    {
                        // Codes the PvP utility maps to a map transition set isReturnMap, which
                        // OnStartScene uses when connect_.error is set.
                        this.isReturnMap=true;
                    }
                    else if (control_.Pvp != null && control_.Pvp.Responce != null)
                    {
                        // The PvP branch copies only the reward, the pvp data and the user, and
                        // leaves the Model's magatama and card flags as they were.
                        var data = control_.Pvp.Responce;

                        control_.resultInfo = data.reward;
                        control_.pvp = data.pvp;

                        //--- 売却処理で利用.
                        model_.reward = data.reward;
                        model_.user = data.usr;
                        //---↑
                    }
                    else
                    {
                        Static.ReturnTitle();
                    }
                    setDoneProgress(ProgressID_Connect, true);
                    break;
                case Peltevex.Game.Battle.Type.Tutorial:
                    //チュートリアル.
                    if (control_.Tutorial.Responce != null)
                    {
                        // The tutorial branch copies only the reward, the first-clear prize and
                        // the user.
                        var data = control_.Tutorial.Responce;

                        control_.resultInfo = data.reward;
                        control_.first_prize = data.first_prize;

                        //--- 売却処理で利用.
                        model_.reward = data.reward;
                        model_.user = data.usr;
                        //---↑
                    }
                    else
                    {
                        Static.ReturnTitle();
                    }
                    setDoneProgress(ProgressID_Connect, true);
                    break;
            }
        }

        /// <summary>
        /// 通信.
        /// </summary>
        private void Connect()
        {
            // The coroutine is hosted by control_, so control_ must be active for DoConnect to
            // run.
            this.control_.StartCoroutine(this.DoConnect());
        }

        private void LoadAB()
        {
            addProgress(ProgressID_Ab);

            // The voice asset is named after the first player group's summoner image and
            // downloaded without a completion callback.
            string voice_name = control_.battleModel.PlayerGroups[0].Summoner.BD.img;

            TALVORA.Ab.Manager.Download(Voice.GetData(voice_name), null);

            // _success is ignored, so the asset entry is marked done on failure as well.
            AbInitLoader.Setup((_success) =>
            {
                setDoneProgress(ProgressID_Ab, true);
            });
        }
    }
}
