// Connect.cs

using System;

namespace Peltevex.Scenes.Summoner {

	/// <summary>
	/// Summoner requests. Each builds a request, sends it through Game.Connect.Request with the
	/// same flags, and passes the typed response and result code to the callback.
	/// </summary>
	public class Connect
    {
        /// <summary>
        /// 召喚獣解放 情報取得
        /// </summary>
        /// <param name="summoner_uniq_id"></param>
        public void RequestSummonerAwakenInfo(
			long summoner_uniq_id,
            Action< Http.Party.SummonerAwakenInfoResponse, int > callback
        )
        {
            var req = Http.Party.SummonerAwakenInfoRequest.Create( summoner_uniq_id );

			Game.Connect.Request( req, ( _res, _res_code, _error_msg ) => 
					{
						// The as cast yields null when the response is missing or of another type,
						// so the callback can get null together with the code.
						var res = _res as Http.Party.SummonerAwakenInfoResponse;
						if( callback != null ) callback( res, _res_code );
					}, true, false, false );
		}

        /// <summary>
        /// 召喚獣詳細情報取得
        /// </summary>
        /// <param name="summoner_id">召喚獣ID</param>
        /// <param name="callback">処理</param>
        public void RequestSummonerDetailInfo(
                int summoner_id,
                System.Action<Http.Party.SummonerDetailInfoResponse, int> callback
        )
        {
            var req = Http.Party.SummonerDetailInfoRequest.Create( summoner_id );

            Game.Connect.Request( req, (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
                    {
                        // Same pattern as above; the error message is not passed on.
                        var res = _res as Http.Party.SummonerDetailInfoResponse;
                        if( callback != null ) callback( res, _res_code );
                    }, true, false, false );
        }

		/// <summary>
		/// スキル習得を申請する
		/// </summary>
		/// <param name="summoner_uniq_id"></param>
		/// <param name="skill_id"></param>
		public void RequestSummonerSkillLearn(
				long summoner_uniq_id,
				int  skill_id,
				System.Action<Http.Party.SummonerSkillLearnResponse, int> callback
		)
		{
			var req = Http.Party.SummonerSkillLearnRequest.Create( summoner_uniq_id, skill_id );

			Game.Connect.Request( req, ( _res, _res_code, _error_msg ) =>
					{
						var res = _res as Http.Party.SummonerSkillLearnResponse;
						// With no callback, the result is dropped.
						if( callback != null ) callback( res, _res_code );
					}, true, false, false );
		}
    }

}
