/*
 * Sends the pictures list request, sets error when the result code is nonzero and clears it
 * otherwise. It then passes the response cast to PicturesResponse, or null if the response is of
 * another type, to the callback.
 */
using System;
using Peltevex.Game;
using Peltevex.Http.Pictures;

namespace Peltevex.Scenes.Pictures
{
    public class Connect
    {
        public bool error;

        public Connect()
        {
        }

        public void RequestPictures(Action<PicturesResponse> callback)
        {
            Game.Connect.Request(PicturesRequest.Create(), (res, res_code, error_msg) =>
            {
                var response = res as PicturesResponse;
                this.error = false;

                if (res_code != 0) this.error = true;
                if (callback != null) callback(response);
            });
        }
    }
}
