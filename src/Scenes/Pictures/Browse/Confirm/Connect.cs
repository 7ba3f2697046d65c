/*
 * Sends the browse-execute request for a devil id and type. It sets error when the result code is
 * nonzero and clears it otherwise, then passes the response to the callback; the response is null
 * when it is not a PicturesBrowseExecResponse.
 */
using System;
using Peltevex.Game;
using Peltevex.Http.Devil;
using Peltevex.Http.Pictures;

namespace Peltevex.Scenes.Pictures.Browse.Confirm
{
    public class Connect
    {
        public bool error;

        public Connect()
        {
        }

        public void RequestPicturesBrowseExec(int id, int devil_type, Action<PicturesBrowseExecResponse> callback)
        {
            Game.Connect.Request(PicturesBrowseExecRequest.Create(id, devil_type), (res, res_code, error_msg) =>
            {
                var response = res as PicturesBrowseExecResponse;
                this.error = false;

                if (res_code != 0) this.error = true;
                if (callback != null) callback(response);
            });
        }
    }
}
