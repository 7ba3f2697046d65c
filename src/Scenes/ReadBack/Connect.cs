/*
 * Wraps the read-back list request: sends ReadBackRequest for the given id through Game.Connect,
 * then calls the callback with the response cast to ReadBackResponse and the result code; the
 * error message is dropped.
 */
using System;
using TALVORA.Http;
using UnityEngine;
using Peltevex;
using Peltevex.Http.ReadBack;

namespace Peltevex.Scenes.ReadBack
{
    public class Connect
    {
        public Connect()
        {

        }

        /// <summary>
        /// ドラマの読み物書庫一覧
        /// </summary>
        public void RequestReadBack( int id, Action<ReadBackResponse, int> callback )
        {
            Game.Connect.Request
            (
                ReadBackRequest.Create( id ),
                ( _res, _res_code, _error_msg ) =>
                {
                    // The cast yields null for a response of another type, so callers check for
                    // null as well as the code.
                    var response = _res as ReadBackResponse;

                    if ( callback != null )
                    {
                        callback( response, _res_code );
                    }
                }
            );
        }
    }
}
