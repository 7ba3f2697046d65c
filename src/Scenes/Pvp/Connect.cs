/*
 * Wraps the PvP HTTP requests. Each method creates a request, sends it through
 * Game.Connect.Request and hands the cast response and the result code to an optional callback.
 * Every handler first checks IsTransToMap. In that case RequestPvp records the condition in
 * errorTransToMap and error and still calls back with null. Every other method returns without
 * calling back at all. RequestPvp and RequestParty also set error from a nonzero code, and
 * RequestPvp sets errorTransToTitle as well. The flags live on the instance and are shared across
 * calls.
 */
using System;
using TALVORA.Http;
using Peltevex.Game;

namespace Peltevex.Scenes.Pvp
{
	public class Connect
	{
        // 対人対戦相手取得フリー更新
        public const int PVP_OPPONENT_GET_FREE_UPDATE   = 0;
        // 対人対戦相手取得課金更新
        public const int PVP_OPPONENT_GET_PAY_UPDATE    = 1;
		/// <summary>
		/// Only RequestPvp and RequestParty write these flags. errorTransToTitle and
		/// errorTransToMap are only ever set to true and are never reset here.
		/// </summary>
		public bool error;
		public bool errorTransToTitle;
		public bool errorTransToMap;
		
		public Connect() {}
		
        // 対人対戦データ
        public void RequestPvp( Action<Http.Pvp.PvpResponse, int> callback )
        {
            var request = Http.Pvp.PvpRequest.Create();
            // In the map case both flags are set and the callback gets a null response, so callers
            // must check the response before using it.
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
                {
                    this.errorTransToMap = true;
                    this.error           = true;
                    if( callback != null ) callback( null, _res_code );
                    return;
                }

                // as yields null if the response is missing or of another type, and the callback
                // still receives it with the code.
                var response = _res as Http.Pvp.PvpResponse;
                // error is cleared before the code check, so a success after a failure resets it,
                // while the other two flags stay as they were.
                this.error = false;
                if( _res_code != 0 )
                {
                    this.errorTransToTitle = true;
                    this.error       = true;
                }
                if( callback != null ) callback( response, _res_code );
            } );
        }

        // 対人対戦相手取得
        public void RequestPvpOpponentGet( int is_pay_update, Action<Http.Pvp.PvpOpponentGetResponse, int> callback )
        {
            var request = Http.Pvp.PvpOpponentGetRequest.Create( is_pay_update );
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                // In the map case this method returns without calling back, so a caller waiting on
                // the callback gets nothing; the other fetch methods below behave the same way.
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
                {
                    // ゲーム情報取得で弾いているのであらためてエラー未設定しない
                    return;
                }
                
                var response = _res as Http.Pvp.PvpOpponentGetResponse;
                if( callback != null ) callback( response, _res_code );
            } );
        }

        // 対人対戦ライバル情報取得
        public void RequestPvpRivalGet( Action<Http.Pvp.PvpRivalGetResponse, int> callback )
        {
            var request = Http.Pvp.PvpRivalGetRequest.Create();
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
                {
                    // ゲーム情報取得で弾いているのであらためてエラー未設定しない
                    return;
                }
                
                var response = _res as Http.Pvp.PvpRivalGetResponse;
                if( callback != null ) callback( response, _res_code );
            } );
        }

        // 対人対戦履歴情報取得
        public void RequestPvpLogGet( Action<Http.Pvp.PvpLogGetResponse, int> callback )
        {
            var request = Http.Pvp.PvpLogGetRequest.Create();
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
                {
                    // ゲーム情報取得で弾いているのであらためてエラー未設定しない
                    return;
                }
                
                var response = _res as Http.Pvp.PvpLogGetResponse;
                if( callback != null ) callback( response, _res_code );
            } );
        }

        // 対人対戦履歴詳細情報取得
        public void RequestPvpLogPartyGet( long uniq_id, Action<Http.Pvp.PvpLogPartyGetResponse, int> callback )
        {
            var request = Http.Pvp.PvpLogPartyGetRequest.Create( uniq_id );
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
                {
                    // ゲーム情報取得で弾いているのであらためてエラー未設定しない
                    return;
                }
                
                var response = _res as Http.Pvp.PvpLogPartyGetResponse;
                if( callback != null ) callback( response, _res_code );
            } );
        }
        
        // 対人対戦シーズンランキング情報取得
        public void RequestPvpSeasonRankingGet( int get_rank_start, int get_rank_end, Action<Http.Pvp.PvpSeasonRankingGetResponse, int> callback )
        {
            // The rank range goes into the request as given; its order and bounds are not checked
            // here.
            var request = Http.Pvp.PvpSeasonRankingGetRequest.Create( get_rank_start, get_rank_end );
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
                {
                    // ゲーム情報取得で弾いているのであらためてエラー未設定しない
                    return;
                }
                
                var response = _res as Http.Pvp.PvpSeasonRankingGetResponse;
                if( callback != null ) callback( response, _res_code );
            } );
        }

        // 対人対戦歴代ランキング情報取得
        public void RequestPvpHistoryRankingGet( Action<Http.Pvp.PvpHistoryRankingGetResponse, int> callback )
        {
            var request = Http.Pvp.PvpHistoryRankingGetRequest.Create();
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
                {
                    // ゲーム情報取得で弾いているのであらためてエラー未設定しない
                    return;
                }
                
                var response = _res as Http.Pvp.PvpHistoryRankingGetResponse;
                // The flags are cleared before the callback, so callers see is_new and is_lck as
                // false for every devil in this ranking.
                RemoveDevilStatus( response );
                if( callback != null ) callback( response, _res_code );
            } );
        }

		// 防衛パーティ情報取得
		public void RequestPvpDefenseParty( Action<Http.Pvp.PvpDefensePartyResponse, int> callback )
		{
			var request = Http.Pvp.PvpDefensePartyRequest.Create();
			Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
				if( Game.Pvp.Utility.IsTransToMap( _res_code ) )
				{
					// ゲーム情報取得で弾いているのであらためてエラー未設定しない
					return;
				}
				
				var response = _res as Http.Pvp.PvpDefensePartyResponse;
				if( callback != null ) callback( response, _res_code );
			} );
		}

		public void RequestParty( int quest_id, int gd_id, Action<Http.Party.PartyResponse, int> callback )
		{
            var request = Http.Party.PartyRequest.Create( quest_id, 127, 0 );
            Game.Connect.Request( request, ( Response _res, int _res_code, string _error_msg ) => {
                // Unlike RequestPvp, the map case here leaves error unchanged and skips the
                // callback.
                if( Game.Pvp.Utility.IsTransToMap( _res_code ) ) return;
				var response = _res as Http.Party.PartyResponse;
				// error is overwritten on every other response, so it tells whether the last party
				// request returned a nonzero code.
				this.error = ( _res_code != 0 );
					
				if (callback != null) {
                    callback( response, _res_code );
                }
			} );
		}

        // HTTPで取れたSCRankからdevilの「新規・LCK」を解除する
        void RemoveDevilStatus( Http.Pvp.PvpHistoryRankingGetResponse res )
        {
            // A null response is ignored. res.list and each rank's devils array must not be null,
            // because foreach over null throws.
            if( res == null ) return;
            foreach( var scrank in res.list )
            {
                if( scrank == null ) continue;

                foreach( var devil in scrank.devils )
                {
                    if( devil == null ) continue;

                    devil.is_new = false;
                    devil.is_lck = false;
                }
            }
        }
	}
}
