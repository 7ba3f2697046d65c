/*
 * Wraps the battle server calls. Each method builds one request object from its arguments and
 * sends it through Game.Connect.Request with the caller's callback, which receives the response,
 * an int and a string. The struct holds no state, so any instance behaves the same. The four entry
 * requests first call BattleCommon.ObscuredRandomCryptoKey; the next, talk, assist, drama,
 * continue and gatekeeper support requests do not.
 */
using System;
using TALVORA.Http;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Http.Battle;
using Peltevex.Http.Drama;
using Peltevex.Http.Item;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// 通信インタフェース
	/// </summary>
	public struct Connect
	{
		////////////////////
		// public method ///
		////////////////////

		/////////////
		// リクエスト
		/////////////

		/// <summary>
		/// バトル開始
		/// @return 戦闘時に発生するイベントIDなど
		/// </summary>
		public void RequestEntry(int stage, int mainSummoner, int subSummoner, int mainIdx, int subIdx, int userID
				, Action<TALVORA.Http.Response, int, string> finised, long smn_id = 0, long[] dvl_ids = null, bool is_auto = false)
		{
			BattleCommon.ObscuredRandomCryptoKey();
			// smn_id and dvl_ids default to 0 and null, and is_auto goes to the server as 1 or 0.
			Game.Connect.Request(BattleEntryRequest.Create(
					stage,
					mainSummoner,
					subSummoner,
					mainIdx,
					subIdx,
					userID,
					smn_id,
					dvl_ids,
					is_auto ? 1 : 0
					), finised);
		}

		/// <summary>
		/// 未来廻廊の準備/開始
		/// </summary>
		public void RequestDungeonEntry(int pos, int mainSummoner, int subSummoner, int battleType, Action<TALVORA.Http.Response, int, string> finised)
		{
			BattleCommon.ObscuredRandomCryptoKey();
			Game.Connect.Request(GateDungeonBattleEntryRequest.Create(
					pos,
					mainSummoner,
					subSummoner,
					battleType
					), finised);
		}

		/// <summary>
		/// バトル開始（PvP）
		/// </summary>
		public void RequestPvpEntry(int user_id, int mainSummoner, int subSummoner, int mainIdx, int subIdx, int rival_id, long log_id, bool is_defense_test, Action<TALVORA.Http.Response, int, string> finised)
		{
			BattleCommon.ObscuredRandomCryptoKey();
			// is_defense_test goes out as 1 or 0, in the same way as is_auto in RequestEntry.
			Game.Connect.Request(PvpBattleEntryRequest.Create(
					user_id,
					mainSummoner,
					subSummoner,
					mainIdx,
					subIdx,
					rival_id,
					log_id,
					is_defense_test ? 1 : 0
					), finised);
		}

		/// <summary>
		/// チュートリアルのバトル開始
		/// </summary>
		public void RequestTutorialEntry(Action<TALVORA.Http.Response, int, string> finised)
		{
			BattleCommon.ObscuredRandomCryptoKey();
			Game.Connect.Request(TutorialBattleEntryRequest.Create(), finised);
		}

		/// <summary>
		/// バトル次へ
		/// @return
		/// </summary>
		public void RequestNext(int stage, int wave, long[] thank, long[] assist
			, Analyze[] an_info, SCItem[] use_item
			, string defeatTypes, int turn, int p_act, int e_act
			, Action<TALVORA.Http.Response, int, string> finised)
		{
			// The analysis and used-item arrays travel as JSON strings, and the defeat types as a
			// string the caller has already built; the callback is passed by its parameter name,
			// finished.
			Game.Connect.Request(BattleNextRequest.Create(
					stage,
					wave,
					thank,
					assist,
					Analyze.ToJson(an_info),
					SCItem.ToJson(use_item),
					defeatTypes,
					turn,
					p_act,
					e_act
					), finished: finised);
		}

		/// <summary>
		/// TUTORIAL バトル次へ
		/// @return
		/// </summary>
		public void TutorialRequestNext(int wave, Analyze[] an_info, int turn, int p_act, int e_act, Action<TALVORA.Http.Response, int, string> finised)
		{
			// Same shape as RequestNext, without the stage, thank, assist, item or defeat-type
			// fields.
			Game.Connect.Request(TutorialBattleNextRequest.Create(
					wave,
					Analyze.ToJson(an_info),
					turn,
					p_act,
					e_act
					), finished: finised);
		}

		/// <summary>
		/// トーク（契約・放棄）
		/// @return キャプチャ演出、BGM指定
		/// </summary>
		public void RequestTalk(long tgt, int select, int talk_type, int is_contract, int is_all_dead, string use_item, Action<TALVORA.Http.Response, int, string> finised)
		{
			// The choice and the flags are sent as ints; use_item arrives here already as a
			// string, unlike RequestNext, which serializes its items itself.
			Game.Connect.Request(BattleTalkRequest.Create(
					tgt,
					select,
					talk_type,
					is_contract,
					is_all_dead,
					use_item
					), finised);
		}

		/// <summary>
		/// アシストリソース送信
		/// @return
		/// </summary>
		public void RequestAssistSend(int type, long card, int skill, Action<TALVORA.Http.Response, int, string> finished)
		{
			Game.Connect.Request(BattleAssistSendRequest.Create(type, card, skill), finished);
		}

		/// <summary>
		/// ドラマを取得
		/// @return
		/// </summary>
		public void RequestDrama(string path, Action<TALVORA.Http.Response, int, string> finished)
		{
			// Sends the client's language server code alongside the drama path.
			int language = Peltevex.Common.Static.LanguageServerCode;
			Game.Connect.Request(DramaRequest.Create(language, path), finished);
		}

		/// <summary>
		/// Gate Keeper　支援発動
		/// @return
		/// </summary>
		public void RequestGateKeeperSupport(Action<TALVORA.Http.Response, int, string> finished)
		{
			Game.Connect.Request(GateKeeperSupportDamageRequest.Create(), finished);
		}

		/// <summary>
		/// コンティニュー
		/// @return
		/// </summary>
		public void RequestContinue(int type, Action<TALVORA.Http.Response, int, string> finished)
		{
			Game.Connect.Request(BattleContinueRequest.Create(type), finished);
		}
		///////////////
		// チームアップ発動
		///////////////
		/// <summary>
		/// 最新アシスト情報取得
		/// @return 
		/// </summary>
		public void RequestBattleAssistAdd(Action<TALVORA.Http.Response, int, string> finished)
		{
			Game.Connect.Request(BattleAssistAddRequest.Create(), finished);
		}

		/// <summary>
		/// 選択中アシスト設定
		/// @return 
		/// </summary>
		public void RequestBattleSelectAction(long card, int skill, Action<TALVORA.Http.Response, int, string> finished)
		{
			Game.Connect.Request(BattleAssistSelectRequest.Create(card, skill), finished);
		}

	}
}
