/*
 * Sends the user-creation request with a name and gender code, and hands the response to the
 * callback.
 */
using System;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// 命名コネクト
    /// </summary>
    public class Connect {
        /// <summary>
        /// エラー
        /// </summary>
		public bool error = false;

        /// <summary>
        /// ユーザー生成を要求
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="gender">性別</param>
        /// <param name="callback">終了時コールバック</param>
		public void RequestUserCreate( string name,int gender ,Action<TutorialUserCreateResponse> callback) {
            Game.Connect.Request( TutorialUserCreateRequest.Create(name,gender),
                ( TALVORA.Http.Response _res,int _res_code,string _error_msg )=>
                {
                    // This is null when the response has another type or is missing; the callback
                    // still runs with it.
                    TutorialUserCreateResponse response = _res as TutorialUserCreateResponse;
                    // error is reset for each response and set only for a nonzero result code.
                    error = false;

                    if (_res_code != 0)
                    {
                        error = true;
                    }
                    callback?.Invoke(response);
                },true,false );
        }    
    }
}
