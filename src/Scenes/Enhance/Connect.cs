/*
 * Sends an enhance request, sets error for any non-zero response code, then passes the cast
 * response and code to the callback.
 */
using System;
using System.IO;
using TALVORA.uGUI;
using Peltevex.Game;

namespace Peltevex.Scenes.Enhance {
	public class Connect {
		public bool error;
        
		public void RequestEnhance(Action<Http.Enhance.EnhanceResponse, int> callback) {
			Peltevex.Game.Connect.Request(Http.Enhance.EnhanceRequest.Create(), (_res, _res_code, _error_msg) => {
				error = (_res_code == 0) ? false : true;
				callback((Http.Enhance.EnhanceResponse)_res, _res_code);
			});
		}
	}
}
