/*
 * Sends a devil soul use request for a devil's unique id and count through Game.Connect and hands
 * the response to the callback.
 */
using System;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Scenes;
using Peltevex.Common;
using Peltevex.Http.Item;
namespace Peltevex.Scenes.ItemList.SelectDevil
{
	public class Connect
	{
        public bool error = false;

        public Connect() 
		{ 
		}

		public void RequestDevilSoulUse(long uniq_id, int num, Action<DevilSoulUseResponse> callback)
		{
			Game.Connect.Request(
             DevilSoulUseRequest.Create(uniq_id, num),
             (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
             {
                 // The cast uses as, so a response of another type arrives as null; the result
                 // code and error message are not passed on.
                 var response = _res as DevilSoulUseResponse;
                 if (callback != null)
                 {
                     callback(response);
                 }
             }, true, false, false);
		}
	}
}
