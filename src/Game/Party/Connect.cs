/*
 * Wraps four party-related server calls. Each method builds a request object through its Create
 * factory and passes it to Peltevex.Game.Connect.Request together with a completion lambda. That
 * lambda casts the response to the expected type and forwards it to the caller's callback, if one
 * was given. Every call passes the same three trailing flags. Only RequestParty looks at the
 * result code.
 */
using UnityEngine;
using System;
using Peltevex.Game;
using Peltevex.Http.Party;

namespace Peltevex.Game.Party
{
	/////////////////////////////////////////////////////////
	///				Http通信用クラス                      ///
	/////////////////////////////////////////////////////////
	public class Connect
	{
		/// <summary>
		/// Set only by RequestParty's completion: true when the result code is nonzero. The other
		/// three requests leave it unchanged.
		/// </summary>
		public bool error;

		public Connect()
		{
		}

		// パーティ用リクエスト
		public void RequestParty(
			int quest_id,
			int menu_id,
			int gd_id,
			Action<PartyResponse> callback
		)
		{
			Peltevex.Game.Connect.Request(
				PartyRequest.Create(
					quest_id,
					menu_id,
					gd_id
				),
				(TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
				{
					// The "as" cast yields null when the response is not a PartyResponse. The
					// callback still runs on error, so it must handle a null argument.
					var response = _res as PartyResponse;
					error = !(_res_code == 0);
					if (callback != null)
					{
						callback(response);
					}
				},
				true,
				false,
				false
			);
		}

		// パーティセット用リクエスト
		public void RequestPartySet(
			long devil,
			int summoner,
			int pos,
			int party_idx,
			bool set,
			Action<PartySetResponse> callback
		)
		{
			// PartySetRequest.Create takes summoner, party_idx, pos, devil in that order, which
			// differs from this method's parameter order. set is sent as 1 or 0.
			Peltevex.Game.Connect.Request(
				PartySetRequest.Create(
						summoner,
						party_idx,
						pos,
						devil,
						set ? 1 : 0
				),
				(TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
				{
					var response = _res as PartySetResponse;
					if (callback != null)
					{
						callback(response);
					}
				},
				true,
				false,
				false
			);
		}

		// ヘルパーセット用リクエスト
		public void RequestHelperSet(
			long devil,
			Action<HelperSetResponse> callback
		)
		{
			Peltevex.Game.Connect.Request(
				HelperSetRequest.Create(
						devil
				),
				(TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
				{
					var response = _res as HelperSetResponse;
					if (callback != null)
					{
						callback(response);
					}
				},
				true,
				false,
				false
			);
		}

		// リーダーセット用リクエスト
		public void RequestLeaderSet(
			int idx,
			Action<PartyLeaderSetResponse> callback
		)
		{
			Peltevex.Game.Connect.Request(
				PartyLeaderSetRequest.Create(
						idx
				),
				(TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
				{
					var response = _res as PartyLeaderSetResponse;
					if (callback != null)
					{
						callback(response);
					}
				},
				true,
				false,
				false
			);
		}
	}
}
