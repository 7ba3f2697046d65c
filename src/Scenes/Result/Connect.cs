/*
 * Sends battle-result and related requests through Peltevex.Game.Connect.Request and hands the
 * typed response and response code to the caller's callback. Each battle result method builds its
 * request from its arguments and serializes the analysis, item and devil HP arrays it takes with
 * their ToJson helpers. On reply, it sets error when the code is not 0. The battle results and the
 * dungeon exit request all share that flag, so it reflects whichever of their replies arrived
 * last. The friend offer and sell requests leave it untouched.
 */
using System;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Http.Battle;

using Peltevex.Http.Dungeon;
using Peltevex.Http.Event;
using Peltevex.Http.Friend;
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;
using Peltevex.Http.Mission;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using TALVORA.Http;
namespace Peltevex.Scenes.Result
{
	/// <summary>
	/// 通信クラス.
	/// </summary>
	public class Connect
	{
		/// <summary>
		/// 通信が失敗した.
		/// </summary>
		public bool			error = false;

		/// <summary>
		/// バトルのリザルトのリクエストを送る.
		/// </summary>
		public void RequestResult(int stage, int result, long[] useAssists, Analyze[] an_info, SCItem[] items, string defeatTypes, bool mission_result, int defeatCount, int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err, Action<BattleResultResponse, int> callback)
		{
			// mission_result is sent as 1 for true and 0 for false.
			Peltevex.Game.Connect.Request(
				BattleResultRequest.Create(stage, result, useAssists, Analyze.ToJson(an_info), SCItem.ToJson(items), defeatTypes, (mission_result == true) ? (1) : (0), defeatCount, smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err),
				(Response _res, int _res_code, string _error_msg) =>
				{
					// as gives null when the reply is not a BattleResultResponse, and the callback
					// still runs with that null and the code.
					var res = _res as BattleResultResponse;
					// error is reset on every reply, so a success after a failure clears it.
					error = false;
					if (_res_code != 0)
					{
						error = true;
					}
					if (callback != null)
					{
						callback(res, _res_code);
					}
				});
		}
		/// <summary>
		/// ダンジョンバトルのリザルトのリクエストを送る.
		/// </summary>
		public void RequestDungeonResult(int stage, int result, long[] useAssists, Analyze[] an_info, SCItem[] items, string defeatTypes, SCDevilHP[] dv_hp, int gk_damage, int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err, Action<GateDungeonBattleResultResponse, int> callback)
		{
			// Same flow as RequestResult, but for gate dungeon battles. It also sends the devil HP
			// list as JSON and gk_damage, and sends no mission result or defeat count.
			Peltevex.Game.Connect.Request(
				GateDungeonBattleResultRequest.Create(stage, result, useAssists, Analyze.ToJson(an_info), SCItem.ToJson(items), defeatTypes, SCDevilHP.ToJson(dv_hp), gk_damage, smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err),
				(Response _res, int _res_code, string _error_msg) =>
				{
					var res = _res as GateDungeonBattleResultResponse;
					error = false;
					if (_res_code != 0)
					{
						error = true;
					}
					if (callback != null)
					{
						callback(res, _res_code);
					}
				});
		}
        /// <summary>
        /// PVPバトルのリザルトのリクエストを送る.
        /// </summary>
        public void RequestPvpResult(int user_id, int result, Analyze[] an_info, SCItem[] items, string defeatTypes, int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err, Action<PvpBattleResultResponse, int> callback)
        {
            // Sends user_id where the other battle results send a stage, and sends no assist list.
            Peltevex.Game.Connect.Request(
                PvpBattleResultRequest.Create(user_id, result, Analyze.ToJson(an_info), SCItem.ToJson(items), defeatTypes, smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err),
                (Response _res, int _res_code, string _error_msg) =>
                {
                    var res = _res as PvpBattleResultResponse;
                    error = false;
                    if (_res_code != 0)
                    {
                        error = true;
                    }
                    if (callback != null)
                    {
                        callback(res, _res_code);
                    }
                });
        }
		/// <summary>
		/// チュートリアルバトルのリザルトのリクエストを送る.
		/// </summary>
		public void RequestTutorialResult(int user_id, int result, Analyze[] an_info, int smnChange, long maxDamage, int turn, int p_act, int e_act, int mem_cnt, int dtcr_err, Action<TutorialBattleResultResponse, int> callback)
		{
			// The tutorial request carries only the result, the analysis JSON and the battle
			// statistics.
			Peltevex.Game.Connect.Request(
				TutorialBattleResultRequest.Create(result, Analyze.ToJson(an_info), smnChange, maxDamage, turn, p_act, e_act, mem_cnt, dtcr_err ),
				(Response _res, int _res_code, string _error_msg) =>
				{
					var res = _res as TutorialBattleResultResponse;
					error = false;
					if (_res_code != 0)
					{
						error = true;
					}
					if (callback != null)
					{
						callback(res, _res_code);
					}
				});
		}

		/// <summary>
		/// フレンドオファーのリクエストを送る.
		/// </summary>
		public void RequestFriendOffer(int fid, Action<FriendOfferResponse, int> callback)
		{
			// Sends fid together with the fixed value 6. The reply does not change error.
			Peltevex.Game.Connect.Request(
				FriendOfferRequest.Create(fid, 6),
				(Response _res, int _res_code, string _error_msg) =>
				{
					var res = _res as FriendOfferResponse;
					if (callback != null)
					{
						callback(res, _res_code);
					}
				});
		}

		/// <summary>
		/// 原種売却のリクエストを送る.
		/// </summary>
		public void RequestMagatamaSell(long[] magatamas, long playing_id, Action<MagatamaSellResponse, int> callback)
		{
			Peltevex.Game.Connect.Request(
				MagatamaSellRequest.Create(magatamas, playing_id),
				(Response _res, int _res_code, string _error_msg) =>
				{
					// Casts the reply directly to MagatamaSellResponse, and passes false as a
					// third argument to Request, which the other requests here do not.
					callback((MagatamaSellResponse)_res, _res_code);
				}, false);
		}

		/// <summary>
		/// ダンジョンの退場処理をリクエストする
		/// </summary>
		public void RequestDungeonExit( Action<GateDungeonResultResponse, int> callback, int resCode =  4)
		{
			// resCode, which is 4 unless given, is sent in the request. The reply code then sets
			// error in the same way as the battle results.
			Peltevex.Game.Connect.Request(
				GateDungeonResultRequest.Create( resCode),
				(Response _res, int _resCode, string _error_msg) =>
				{
					var res = _res as GateDungeonResultResponse;

					error = false;
					if( _resCode != 0)
					{
						error = true;
					}

					if( callback != null)
					{
						callback( res, _resCode);
					}
				});

		}
	}
}
