/*
 * Sends a finished battle's result to the server and fills the result scene's argument from the
 * reply. ResConnect chooses a request by battle type and builds it from the model and the extra
 * stats in Argument. Each callback stores the response code and, when usable, the response in
 * resArg, closes the progress step and calls actFinish through a wrapper that also copies error_.
 * The four Request methods share error_: each resets it, then sets it when the result code is
 * nonzero.
 */
using System;
using Peltevex.Http.Battle;

using SCItem = Peltevex.Http.Item.SCItem;
using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Scenes.Result;
using Peltevex.Game;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Battle.Result
{
	/// <summary>
	/// 通信用メソッド
	/// </summary>
	public class Connect
	{
		/// <summary>
		/// Only model, id and defeatedCount are set by the constructor. The remaining fields keep
		/// their defaults unless the caller assigns them.
		/// </summary>
		public class Argument
		{
			public Model model;
			public int id;
			public int defeatedCount;
			public int dungeonId;
			public int dungeonPos;
			public int dungeonDir;
			public int dungeonFloor;
			public DevilInfo[] devils_info;
			public Http.Tutorial.SCInGameTutorial ingameTutorial;
			public int smnChange;
			public long maxDamage;
			public int turn;
			public int p_act;
			public int e_act;
			public int mem_cnt;
			public int dtcr_err;

			public struct DevilInfo
			{
				public int ID;
				public long HP;
				public long HPMax;
			}
			public Argument(Model model, int id, int defeatedCount)
			{
				this.model = model;
				this.id = id;
				this.defeatedCount = defeatedCount;
			}
		};

		/// <summary>
		/// Written by whichever request callback ran last. The finish wrapper copies it into
		/// resArg.IsConnectError.
		/// </summary>
		public bool error_ = false;

		public Connect() 
		{

		}
        public void ResConnect(Scene scene,Model model,Connect.Argument arg, Peltevex.Scenes.Result.Argument resArg, System.Action actFinish)
        {

            // The result enum is sent as its integer value.
            int result = (int)model.Result;

			// When actFinish is null, the wrapper does nothing at all, and IsConnectError is not
			// updated either.
			var _actFinish = new System.Action(()=>{
                if (actFinish == null) 
				{ 
					return; 
				}
                resArg.IsConnectError = this.error_;
                actFinish();
			});

            // This one progress unit is matched by setDoneProgress(1) in every branch below,
            // including the default.
            scene.addProgress(1);
			

			switch (model.BattleType)
			{
                case BATTLE_TYPE.QUEST:
                    // Quest battles send model.ID as the stage and are the only type that sends
                    // defeatedCount and the mission outcome.
                    RequestResult(model.ID, result, model.getReceiveAssists(), model.EnemyGroup.AnalizeInfo, model.UseItem, model.EnemyGroup.getDefeatTypesAsJson(), model.IsMissionSucess, 
						arg.defeatedCount, arg.smnChange, arg.maxDamage, arg.turn, arg.p_act, arg.e_act, arg.mem_cnt, arg.dtcr_err, 
						(_res, res_code) => {
							resArg.Normal = new Peltevex.Scenes.Result.Argument.ResNormal();
							resArg.ResCode = res_code;

                            // For these two codes, Normal stays an empty ResNormal even if a
                            // response object came back.
                            if (res_code == (int)ResultCode.APP_VERSION_MISMATCH || res_code == (int)ResultCode.EXT_LOGIN_SERVER_OTHER_PLAY)
                            {
                                 //バージョン差異 or 他端末ログイン時は何もしない
                            }
                            else
                            {
                                if (_res != null)
                                {
                                    resArg.Normal.Responce = _res;
                                }
                                else
                                {
                                }
                            }

                            scene.setDoneProgress(1);

                            _actFinish();
						});
					break;
				case BATTLE_TYPE.GATE_DUNGEON:
					// Both heals run before the request arguments, including getDevilHP(), are
					// evaluated. The gatekeeper heal runs only when DungeonBattleType is GK.
					model.ApplyDungeonAutoHeal();

					if (model.BattleType == BATTLE_TYPE.GATE_DUNGEON &&
						model.DungeonBattleType == (int)Peltevex.Http.Dungeon.DungeonBattleType.GK) {
						model.ApplyDungeonGKHeal();
					}

					// ゲートダンジョンバトル結果
					RequestDungeonResult(model.ID, result, model.getReceiveAssists(), model.EnemyGroup.AnalizeInfo, model.UseItem, model.EnemyGroup.getDefeatTypesAsJson(),
						model.getDevilHP(), (int)model.ResData.GateKeeperDamage,
						arg.smnChange, arg.maxDamage, arg.turn, arg.p_act, arg.e_act, arg.mem_cnt, arg.dtcr_err,
						(_res, resCode) => {
							// GD is always created. Its Responce is set only when a response
							// arrived.
							resArg.GD = new Peltevex.Scenes.Result.Argument.ResGateDungeon();
							resArg.ResCode = resCode;

							// 通信に失敗
							if (_res == null)
							{
                                scene.setDoneProgress(1);
								_actFinish();
								return;
							}
							// 通信成功
							else
							{
								resArg.GD.Responce = _res;

                                scene.setDoneProgress(1);
                                _actFinish();
								return;
							}
						});
					break;
				case BATTLE_TYPE.PVP:
					//pvp通信成功時の処理
					int user_id = model.EnemyUser != null ? model.EnemyUser.usr_id : 0;
					RequestPvpResult(user_id, result , model.EnemyGroup.AnalizeInfo, model.UseItem, model.EnemyGroup.getDefeatTypesAsJson(),
						arg.smnChange, arg.maxDamage, arg.turn, arg.p_act, arg.e_act, arg.mem_cnt, arg.dtcr_err,
						(_res, res_code) =>
						{
							resArg.Pvp = new Peltevex.Scenes.Result.Argument.ResPvp();
							resArg.ResCode = res_code;
							// When IsTransToMap returns true for this code, the response is not
							// stored.
							if (Peltevex.Game.Pvp.Utility.IsTransToMap(res_code, false)) {

							}
							else if(_res != null)
							{
								resArg.Pvp.Responce = _res;
							}
							else
							{
							}
                            scene.setDoneProgress(1);
                            _actFinish();

						}
					);
					break;
				case BATTLE_TYPE.TUTORIAL:
					//チュートリアル戦闘結果
					RequestTutorialResult(model.ID, result, model.EnemyGroup.AnalizeInfo,
						arg.smnChange, arg.maxDamage, arg.turn, arg.p_act, arg.e_act, arg.mem_cnt, arg.dtcr_err,
						(_res, res_code) =>
						{
							// Tutorial battles send no items, assists or defeat types.
							resArg.Tutorial = new Peltevex.Scenes.Result.Argument.ResTutorial();
							resArg.ResCode = res_code;
							if (_res != null)
							{
								resArg.Tutorial.Responce = _res;
							}
							else
							{
							}

                            scene.setDoneProgress(1);
                            _actFinish();
						}
					);
					break;
				// Other battle types send nothing, but they still close the progress step and
				// finish.
				default:
					//通常バトル以外だったらなにもせず終了
                    scene.setDoneProgress(1);
                    _actFinish();
					break;
			}
       
        }

        /// <summary>
        /// 通常バトル
        /// </summary>
        /// <param name="stage">敵のID</param>
        /// <param name="result">戦闘結果</param>
        /// <param name="useAssists">アシストID</param>
        /// <param name="items">使用したアイテム</param>
        /// <param name="callback">通信の後に動くメソッド</param>
        public void RequestResult(int stage, int result, long[] useAssists, Game.Devil.Analyze[] an_info, SCItem[] items,
			string defeatTypes,
			bool mission_result,
			int defeatCount,
			int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err,
			Action<BattleResultResponse, int> callback)
        {
			// Analyze info and items are serialized to JSON, and the mission flag is sent as 1 or
			// 0. In the callback, the `as` cast gives null if the reply has another type. error_
			// is true for any nonzero code. The callback still receives the response and the code
			// when there is an error.
			Peltevex.Game.Connect.Request(BattleResultRequest.Create(stage, result, useAssists,Game.Devil.Analyze.ToJson(an_info), SCItem.ToJson(items),
				defeatTypes, mission_result ? 1 : 0, defeatCount,
				smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err),
				(_res, _res_code, _error_msg) =>
				{
					var response = _res as BattleResultResponse;
					error_ = false;
					if (_res_code != 0)
					{
						error_ = true;
					}
					if (callback != null)
					{
						callback(response, _res_code);
					}
				}, true, false, false);
        }

        /// <summary>
        /// ゲートダンジョンバトル
        /// </summary>
        /// <param name="stage">敵のID</param>
        /// <param name="result">戦闘結果</param>
        /// <param name="useAssists">アシストID</param>
        /// <param name="callback">通信の後に動くメソッド</param>
        public void RequestDungeonResult(int stage, int result, long[] useAssists, Game.Devil.Analyze[] an_info, SCItem[] items,
			string defeatTypes, SCDevilHP[] dv_hp, int gk_damage,
			int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err,
			Action<GateDungeonBattleResultResponse, int> callback)
        {
			// Works like RequestResult, but without the mission flag and defeat count, and adds
			// devil HP as JSON and the gatekeeper damage.
			Peltevex.Game.Connect.Request(GateDungeonBattleResultRequest.Create(stage, result, useAssists, Game.Devil.Analyze.ToJson(an_info), SCItem.ToJson(items),
				defeatTypes, SCDevilHP.ToJson(dv_hp), gk_damage,
				smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err),
				(_res, _res_code, _error_msg) =>
				{
					var response = _res as GateDungeonBattleResultResponse;
					error_ = false;
					if (_res_code != 0)
					{
						error_ = true;
					}
					if (callback != null)
					{
						callback(response, _res_code);
					}
				}, true, false, false);
        }

        /// <summary>
        /// PVPで使う用
        /// </summary>
        /// <param name="user_id">ユーザー情報</param>
        /// <param name="result">戦闘結果</param>
        /// <param name="an_info">悪魔情報</param>
        /// <param name="items">アイテム</param>
        /// <param name="callback">コールバックス</param>
		public void RequestPvpResult(int user_id, int result, Game.Devil.Analyze[] an_info, SCItem[] items, string defeatTypes,
			int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err,
			Action<PvpBattleResultResponse, int> callback)
        {
            // Identifies the opponent by user id instead of a stage, and sends no assists.
            Peltevex.Game.Connect.Request(PvpBattleResultRequest.Create(user_id, result, Game.Devil.Analyze.ToJson(an_info), SCItem.ToJson(items),
				defeatTypes, smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err),
                (_res, _res_code, _error_msg) =>
                {
                    var response = _res as PvpBattleResultResponse;
                    error_ = false;
                    if (_res_code != 0)
                    {
                        error_ = true;
                    }
                    if (callback != null)
                    {
                        callback(response, _res_code);
                    }
                }, true, false, false);
        }

		/// <summary>
		/// Tutorial戦闘結果送信
		/// </summary>
		/// <param name="user_id"></param>
		/// <param name="result"></param>
		/// <param name="an_info"></param>
		/// <param name="callback"></param>
		public void RequestTutorialResult(int user_id, int result, Game.Devil.Analyze[] an_info,
			int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err,
			Action<Http.Tutorial.TutorialBattleResultResponse, int> callback)
		{
			// The request is built from the result, the analyze JSON and the stats. Its error
			// handling matches the other requests.
			Peltevex.Game.Connect.Request(Http.Tutorial.TutorialBattleResultRequest.Create(result, Game.Devil.Analyze.ToJson(an_info),
				smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err),
				(_res, _res_code, _error_msg) =>
				{
					var response = _res as Http.Tutorial.TutorialBattleResultResponse;
					error_ = false;
					if (_res_code != 0)
					{
						error_ = true;
					}
					if (callback != null)
					{
						callback(response, _res_code);
					}
				}, true, false, false);
		}
    }
}
