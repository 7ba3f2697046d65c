/*
 * Wraps the two blend server calls: one fetches the blend screen data and the other runs a blend.
 * Each method builds its request, sends it through Game.Connect.Request, and casts the reply to
 * the expected response type. It then records in the shared error flag whether the result code was
 * nonzero, and always invokes the callback. The flag is reset on every reply, so it describes only
 * the most recent call.
 */
using System;

using Peltevex.Http.Item;
using Peltevex.Http.Blend;
using Peltevex.Http.Facility;
using Peltevex.Http.Tutorial;
using Peltevex.Game;

using Http = TALVORA.Http;

namespace Peltevex.Scenes.Blend
{
    public class Connect
    {
        /// <summary>
        /// True after a reply with a nonzero result code; Scene reads it to skip its later
        /// lifecycle steps.
        /// </summary>
        public bool error;
        // ブレンドのデータの通信
        public void RequestBlend(Action<BlendResponse> callback)
        {
            var req = BlendRequest.Create();
            Game.Connect.Request(req, (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
                // The 'as' cast yields null when the reply is of another type, and the callback
                // then receives null.
                BlendResponse response = _res as BlendResponse;
                this.error = false;
                // Any nonzero code counts as an error, but the callback still runs with whatever
                // response arrived.
                if (0 != _res_code)
                {
                    this.error = true;
                }
                if (callback != null)
                {
                    callback(response);
                }
            });
        }
        // ブレンドの通信
        public void RequestBlendExec(int before_id,int after_id, Action<BlendExecResponse> callback)
        {
            // before_id is the consumed item and after_id the produced one, in the same order
            // RawView stores them.
            var req = BlendExecRequest.Create(before_id,after_id);
            Game.Connect.Request(req, (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
                BlendExecResponse response = _res as BlendExecResponse;
                this.error = false;
                if (0 != _res_code)
                {
                    this.error = true;
                }
                if (callback != null)
                {
                    callback(response);
                }
            });
        }
    }
}
