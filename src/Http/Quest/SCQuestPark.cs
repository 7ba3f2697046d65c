/*
 * Reads a park quest. It handles its own keys (level, a SCDevilSimple, a clear reward, the
 * use_devils list, a mission and a mission reward) and passes every other key to SCQuestBase and,
 * through it, to SCData. Its Reader constructor runs the key loop itself; the base parameterless
 * constructor does no parsing, so each key is read once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Quest
{
		public class SCQuestPark : SCQuestBase
		{
				public int level;
				public SCDevilSimple devil;
				public SCPrize clear_reward;
				public SCUseDevil[] use_devils;
				public SCMission park_mis;
				public SCMissionReward park_rwrd;

				public SCQuestPark ()
				{
				}

				/// <summary>
				/// A null reader leaves this type's fields at their defaults.
				/// </summary>
				public SCQuestPark (Reader __reader)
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
						case "level":
								level = __reader.GetToken ().Int;
				break;
						case "devil":
								devil = new SCDevilSimple (__reader);
				break;
						case "clear_reward":
								clear_reward = new SCPrize (__reader);
				break;
						case "use_devils":
				{
						var __t = __reader.GetToken ();
						if (__t.type == Token.Type.ArrayEnd) {
								break;
						}
						if (__t.type == Token.Type.Null) {
								break;
						}
						// Only an array start builds the list; null or another token leaves
						// use_devils null, and [] gives a zero-length array.
						if (__t.type != Token.Type.ArrayBegin) {
								break;
						}
						List<SCUseDevil> __list_use_devils = new List<SCUseDevil> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										// Null elements stay as null entries, keeping positions
										// aligned with the input.
										__list_use_devils.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										break;
								}
								__list_use_devils.Add (new SCUseDevil (__reader));
						}
						use_devils = __list_use_devils.ToArray ();
				}
				break;
						case "park_mis":
								// park_mis.desc depends on this mission's id being within
								// SCMission's table of ten definitions.
								park_mis = new SCMission (__reader);
				break;
						case "park_rwrd":
								park_rwrd = new SCMissionReward (__reader);
				break;
						default:
								base.__parseResponse (__key, __reader);
				break;
						}
				}
		}
}
