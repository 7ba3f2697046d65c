/*
 * Sends a devil status request for a devil id, level and archetype. While one request is pending,
 * further calls return at once and their callbacks never run.
 */
using System;
using TALVORA.Http;

namespace Peltevex.Scenes.Fusion.Double.FromIngredient
{
    public class Connect
    {
        #region Variables
        public bool error;
        private bool requesting = false;
        #endregion

        #region Properties
        public bool Requesting
        {
            get
            {
                return requesting;
            }
        }
        #endregion

        #region Functions
        public void RequestFusionResult(int devilId, int level, int archetype, Action<Http.Devil.DevilStatusResponse, int> callback)
        {
            if (requesting) return;

            requesting = true;
            Game.Connect.Request(
                Http.Devil.DevilStatusRequest.Create(devilId, level, archetype),
                (_res, _res_code, _error_msg) =>
                {
                    // Any non-zero code counts as an error. requesting is cleared only after the
                    // callback returns, so a new request made inside the callback is ignored.
                    error = _res_code != 0;
                    callback((Http.Devil.DevilStatusResponse)_res, _res_code);
                    requesting = false;
                }
            );
        }
        #endregion

    }
}
