/*
 * Sends the map and tutorial-map requests through the game's shared request call and hands the
 * typed response to the caller. Both requests share the error field, which is reset on every reply
 * and set when the result code is nonzero, so it reflects only the latest reply.
 */
using System;
using Peltevex.Game;
using Peltevex.Sys;
using Peltevex.Http.Map;
using TALVORA.Http;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Map 	
{
    /// <summary>
    /// 通信
    /// </summary>
    public class Connect
    {
        public bool error = false;

				/// <summary>
				/// リクエスト:Map生成に必要なデータ取得
				/// </summary>
				/// <param name="callback">Callback.</param>
				public void	RequestMap(Action<MapResponse> callback)
				{
						Peltevex.Game.Connect.Request(MapRequest.Create(), delegate(Response _res, int _res_code, string _error_msg)
						{
								// The as cast gives null if the reply is not a MapResponse. The
								// callback runs even on failure, so the caller checks error.
								MapResponse response = _res as MapResponse;
								error				= false;
								if(_res_code != 0)
								{
									error				= true;
								}
								if(callback != null)	callback(response);
						}, true, false, false);
				}

        public void RequestTutorialMap(Action<TutorialMapResponse> callback)
        {
            Peltevex.Game.Connect.Request(	TutorialMapRequest.Create(), delegate(Response _res, int _res_code, string _error_msg)
            {
                var response = _res as TutorialMapResponse;
                error = false;
                if (_res_code != 0)
                {
                    error = true;
                }
                if (callback != null) callback(response);
            }, true, false, false);
        }
    }
}
