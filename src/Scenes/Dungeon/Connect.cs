/*
 * Wraps the dungeon server calls. Each method builds a request object from its arguments and sends
 * it through Peltevex.Game.Connect.Request. It then casts the untyped response to its concrete
 * type and passes it, with the result code, to the caller's callback. Some wrappers also record in
 * the public error field whether the last code was non-zero. The enums give the integer codes sent
 * as the dungeon result and the update event type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TALVORA.Http;
using Facebook.Unity;
using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Common.UI.DialogError;
using Peltevex.Http.Dungeon;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Dungeon
        {
            public class Connect
			{
				/// <summary>
				/// None is 0 and the others count up from 1 in order, so OutOfPoint is 2 and
				/// TimeOver is 4.
				/// </summary>
				public enum DungeonResult{
					None  = 0,
					Abondoned,	// 放棄
					OutOfPoint, // 行動ポイント切れ
					AllDead,	// 全滅
					TimeOver,	// 階層滞在時間オーバー
				}

				/// <summary>
				/// Values are not in declaration order, and the number is what gets sent. For
				/// example, HealSpot is 8 and SocialBattle is 7.
				/// </summary>
				public enum DungeonEventType{
					None	 = 0,	// 無し
					Walk	 = 1,	// 歩く
					Battle	 = 2,	// 戦闘
					BossRoom = 3,	// ボス部屋に入った
					Gate	 = 4,	// 階段
					Treasure = 5,	// 宝箱
					GateKeeper = 6,	// 門番
					Damage   = 9,	// ダメージ床
					Warp     = 10,	// ワープ
					HealSpot = 8,	// 回復スポット
					SocialBattle = 7,	// ソーシャルボス
					Pickup   = 12,	// リソースピックアップ
					BoxInfo  = 13,	// 宝箱情報入手
					BoxOpen  = 14,	// 宝箱開ける
					TrapStart = 17,	// トラップ発見
					Trap      = 15,	// トラップ
					Drama = 16,		// ドラマ・イベント(本イベント等)
					NewTrap	= 19,	// 新トラップ（必須型以外）
					CancelTrap = 20,// トラップ解除要求
					CancelSocialBattle = 21,// ソーシャルボス解除要求
					TutorialHealStamina = 23,// チュートリアルのスタミナ回復
				}
				/// <summary>
				/// Set from a non-zero result code by the floor entry, resume and ranking wrappers.
				/// The result, update, suspend and heal wrappers leave it unchanged.
				/// </summary>
				public bool error = false;

				#region SGNFWラッパー
				public void RequestFloorEntry(Action<GateDungeonFloorEntryResponse, int> callback, int dungeon, int floor, int mainSummoner ,int subSummoner, int mainIdx, int subIdx, int type, bool isBoost)
				{
					// The boost flag is sent as 1 or 0.
					var req = GateDungeonFloorEntryRequest.Create(dungeon, floor, mainSummoner, subSummoner, mainIdx, subIdx, type, isBoost ? 1 : 0);

					Peltevex.Game.Connect.Request( req, (_res,_res_code,_error_msg) => {
						error = !(_res_code == 0);
						callback((GateDungeonFloorEntryResponse)_res, _res_code);
					}, true, false, false);
				}

				public void RequestFloorResume(Action<GateDungeonFloorResumeResponse, int> callback)
				{
					var req = GateDungeonFloorResumeRequest.Create();

					Peltevex.Game.Connect.Request( req, (_res,_res_code,_error_msg) => {
						error = !(_res_code == 0);
						callback((GateDungeonFloorResumeResponse)_res, _res_code);
					}, true, false, false);
				}

				public void RequestDungeonResult(Action<GateDungeonResultResponse, int> callback, Connect.DungeonResult result)
				{
					// The enum is sent as its integer, so AllDead becomes 3.
					var req = GateDungeonResultRequest.Create((int)result);
					Peltevex.Game.Connect.Request( req, (_res,_res_code,_error_msg) =>
					{
						callback((GateDungeonResultResponse)_res, _res_code);
					}, true, false, false);
				}

				public void RequestUpdate(     Action<GateDungeonFloorUpdateResponse, int> callback, int floor, int map_pos, int map_dir, int act_pnt, Connect.DungeonEventType event_type,
													int[] steps, int mainParty, int key_num, int trap_result)
				{
					var req = GateDungeonFloorUpdateRequest.Create(map_pos, map_dir, act_pnt, (int)event_type, steps, mainParty, key_num, trap_result);

					Peltevex.Game.Connect.Request( req, (_res,_res_code,_error_msg) =>
					{
						// Codes 0 and 17002 go straight to the callback. Any other code first
						// builds an error dialog with the message and code, and hands that dialog
						// a lambda wrapping the callback, so the callback runs only if the dialog
						// invokes it.
						if(_res_code == 0 || _res_code == 17002)
						{
							callback((GateDungeonFloorUpdateResponse)_res, _res_code);
						}
						else
						{
							Action lambda = () =>
							{
								callback((GateDungeonFloorUpdateResponse)_res, _res_code);
							};
							var dialog = new Common.UI.DialogError.Control(_error_msg, _res_code, lambda, null);
						}
					}, false, false, true );
				}

				public void RequestDungeonSuspend(Action<GateDungeonSuspendResponse, int> callback, int floor, int map_pos, int map_dir, int act_pnt, int[] steps, int mainSummoner)
				{
					var req = GateDungeonSuspendRequest.Create(map_pos, map_dir, act_pnt, steps, mainSummoner);
					Peltevex.Game.Connect.Request( req, (_res,_res_code,_error_msg) =>
					{
						callback((GateDungeonSuspendResponse)_res, _res_code);
					}, false, false, false);
				}

				public void RequestDungeonHeal(Action<GateDungeonHealResponse, int> callback, int party_idx, int heal_type)
				{
					var req = GateDungeonHealRequest.Create(party_idx, heal_type);
					Peltevex.Game.Connect.Request( req, (_res,_res_code,_error_msg) =>
					{
						callback((GateDungeonHealResponse)_res, _res_code);
					}, true, false, false);
				}

				public void RequestDungeonRanking(Action<GateDungeonRankingResponse, int> callback)
				{
					var req = GateDungeonRankingRequest.Create();

					Peltevex.Game.Connect.Request( req, (_res,_res_code,_error_msg) => {
						error = !(_res_code == 0);
						callback((GateDungeonRankingResponse)_res, _res_code);
					}, true, false, false);
				}
				#endregion
			}
		}
	}
}
