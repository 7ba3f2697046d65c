/*
 * Saves the player's settings on the server. Every SCSetting field is copied into a save request,
 * and the reply goes to the caller's callback.
 */
using UnityEngine;
using System;
using TALVORA.Http;
using Peltevex.Http.Setting;

namespace Peltevex
{
	namespace Game
	{
		namespace Setting
		{
			public class Connect
			{
				public static void RequestSettingSave(SCSetting sd, Action<SettingSaveResponse> callback)
				{
					Game.Connect.Request(
						SettingSaveRequest.Create(
							sd.quality,
							sd.reverce_vertical,
							sd.reverce_horizontal,
							sd.text_speed,
							sd.skip_readed,
							sd.power_saving,
							sd.delete_voice_auto,
							sd.vibration,
							sd.push_ap,
							sd.push_pp,
							sd.push_dp,
							sd.push_cp_full,
							sd.push_dsp_comp,
							sd.push_rival,
							sd.push_secret,
							sd.volume_bgm,
							sd.volume_se,
							sd.volume_voice
						),
						(Response _res, int _res_code, string _error_msg) => {
						    // The as cast yields null when the reply is missing or of another
						    // type. The callback still runs with that null, so callers must check
						    // for it.
						    var res = _res as SettingSaveResponse;
						    if (callback != null)
								callback(res);
						},
						true, false, true
					);
				}
			}
		}
	}
}
