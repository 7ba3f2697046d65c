/*
 * Reads a rival's profile. summoner_id, lv and is_awaken are handled here, and every other key is
 * passed to SCDataImage's parser, so the base type's fields fill from the same object.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Pvp
{
		public class SCRivalUser : SCDataImage
		{
				public int summoner_id;
				public int lv;
				public bool is_awaken;

				public SCRivalUser()
				{
				}

				public SCRivalUser (Reader __reader)
				{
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

				protected override void __parseResponse (string __key, Reader __reader)
				{
						switch (__key) {
						case "summoner_id":
								summoner_id = __reader.GetToken ().Int;
				break;
						case "lv":
								lv = __reader.GetToken ().Int;
				break;
						case "is_awaken":
								is_awaken = __reader.GetToken ().Bool;
				break;
						default:
								// Delegating instead of skipping lets the base type claim its own
								// keys.
								base.__parseResponse (__key, __reader);
				break;
						}
				}
		}
}
