/*
 * Passes plugin requests on to game-wide connection helpers. Request forwards to the game Connect
 * with fixed flags and isDisableLog, and RequestBack forwards to the common helper through a
 * wrapper.
 */
using System;
using TALVORA.Http;
using TALVORA.Common;
using Peltevex.Game;

namespace Peltevex.Sys.Plugin
{
	public class Connect
	{
		public static void Request(
			Request req,
			Action<Response, int, string> finished,
			bool retry = false,
			bool isDisableLog = false)
		{
			Peltevex.Game.Connect.Request (req, finished, false, isDisableLog, false);
		}

		public static void RequestBack(
			Request req,
			Action<Response, int, string> finished,
			bool retry = false,
			bool isDisableLog = false)
		{
			// The wrapper calls finished only when it is not null.
			Peltevex.Common.Connect.RequestBack (req, (_res, _res_code, _err_msg) => {
				if (finished != null)
					finished (_res, _res_code, _err_msg);
			}, isDisableLog);
		}
	}
}
