/*
 * Reads a PvP opponent entry from a JSON token stream: the rival's SCRivalUser profile, its
 * SCDevil list, and integer, string and timestamp fields. The constructor loops over keys until
 * the object closes. __parseResponse reads each value with the matching token accessor, and keys
 * it does not know are skipped so later keys still line up.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Pvp
{
		public class SCRival
		{
				public SCRivalUser user;
				public SCDevil[] devils;
				public int battle_speed;
				public string lock_mes;
				public int reward_pvp_coin;
				public int reward_cp;
				public int use_point;
				public int times;
				public long retry_ts;

				public SCRival()
				{
				}

				public SCRival (Reader __reader)
				{
						// Without a reader, all fields keep their defaults: null references and 0.
						if (__reader == null) {
								return;
						}
	                    
						for (;;) {
								var __t = __reader.GetToken ();
								if (__t.type == Token.Type.ObjectBegin) {
										continue;
								}
								if (__t.type == Token.Type.ObjectEnd) {
										break;
								}
								__parseResponse (__t.GetString (), __reader);
						}
				}

				protected virtual void __parseResponse (string __key, Reader __reader)
				{
						switch (__key) {
						case "user":
								user = new SCRivalUser (__reader);
				break;
						case "devils":
				{
						var __t = __reader.GetToken ();
						if (__t.type == Token.Type.ArrayEnd) {
								break;
						}
						if (__t.type == Token.Type.Null) {
								break;
						}
						// Any first token other than an array start leaves devils null; [] gives a
						// zero-length array.
						if (__t.type != Token.Type.ArrayBegin) {
								break;
						}
						List<SCDevil> __list_devils = new List<SCDevil> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										__list_devils.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										break;
								}
								__list_devils.Add (new SCDevil (__reader));
						}
						devils = __list_devils.ToArray ();
				}
				break;
						case "battle_speed":
								battle_speed = __reader.GetToken ().Int;
				break;
						case "lock_mes":
								lock_mes = __reader.GetToken ().String;
				break;
						case "reward_pvp_coin":
								reward_pvp_coin = __reader.GetToken ().Int;
				break;
						case "reward_cp":
								reward_cp = __reader.GetToken ().Int;
				break;
						case "use_point":
								use_point = __reader.GetToken ().Int;
				break;
						case "times":
								times = __reader.GetToken ().Int;
				break;
						case "retry_ts":
								// retry_ts is read through Long as a 64-bit value, unlike the int
								// fields.
								retry_ts = __reader.GetToken ().Long;
				break;
						default:
								// Skipping the unknown value keeps the reader on the next key.
								__reader.SkipValue ();
				break;
						}
				}
		}
}
