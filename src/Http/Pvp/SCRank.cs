/*
 * Reads one ranking entry from a JSON token stream. The constructor walks the object's keys and
 * hands each one to __parseResponse, which fills the matching field, builds nested SCUser,
 * SCSummoner and SCDevil objects from the same reader, and skips keys it does not know. Fields
 * absent from the input keep their defaults, null or 0.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Http.Summoner;
using Peltevex.Http.User;

namespace Peltevex.Http.Pvp
{
		public class SCRank
		{
				public SCUser user;
				public SCSummoner smn;
				public SCDevil[] devils;
				public int ranking_point;
				public int tier;
				public int num;
				public int season;

				public SCRank()
				{
				}

				public SCRank (Reader __reader)
				{
						// A null reader yields an empty object with every field left at its
						// default.
						if (__reader == null) {
								return;
						}

						for (;;) {
								var __t = __reader.GetToken ();
								// The opening brace is skipped here when this object is read on
								// its own; inside an array the caller has already consumed it.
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
								user = new SCUser (__reader);
				break;
						case "smn":
								smn = new SCSummoner (__reader);
				break;
						case "devils":
				{
						// A null, an immediately closing bracket or any non-array token leaves
						// devils null, and each of these breaks leaves the switch. An empty array
						// [] yields a zero-length array.
						var __t = __reader.GetToken ();
						if (__t.type == Token.Type.ArrayEnd) {
								break;
						}
						if (__t.type == Token.Type.Null) {
								break;
						}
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
						case "ranking_point":
								ranking_point = __reader.GetToken ().Int;
				break;
						case "tier":
								tier = __reader.GetToken ().Int;
				break;
						case "num":
								num = __reader.GetToken ().Int;
				break;
						case "season":
								season = __reader.GetToken ().Int;
				break;
						default:
								// Unknown keys have their value skipped so the reader stays
								// positioned on the next key.
								__reader.SkipValue ();
				break;
						}
				}
		}
}
