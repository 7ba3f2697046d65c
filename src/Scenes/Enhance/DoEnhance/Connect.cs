/*
 * Sends the enhance execution request for a base devil, the ingredient devils, and item ids with
 * their counts. It flags error for any non-zero response code, then passes the cast response and
 * code to the callback.
 */
using System;
using System.IO;
using TALVORA.uGUI;
using Peltevex.Game;

namespace Peltevex.Scenes.Enhance.DoEnhance {
    public class Connect {
        public bool error;
        
		public void RequestEnhanceExec(long base_devil, long[] ingredients, int[] devil_item_id, int[] devil_item_num, Action<Http.Enhance.EnhanceExecResponse, int> callback) {
			Peltevex.Game.Connect.Request(Http.Enhance.EnhanceExecRequest.Create(base_devil, ingredients, devil_item_id, devil_item_num), (_res, _res_code, _error_msg) => {
                error = (_res_code == 0) ? false : true;
                callback((Http.Enhance.EnhanceExecResponse) _res, _res_code);
            });
        }
    }
}
