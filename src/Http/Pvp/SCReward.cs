/*
 * Reads one reward bracket from a JSON token stream: a tier, a rank and a list of SCPrizeEx
 * rewards. It uses the same key loop and array handling as the other SC types. A null or missing
 * rewards value leaves the field null, [] gives an empty array, and unknown keys are skipped.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Pvp
{
		public class SCReward
		{
				public int tier;
				public int rank;
				public SCPrizeEx[] rewards;

				public SCReward()
				{
				}

				public SCReward (Reader __reader)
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

				protected virtual void __parseResponse (string __key, Reader __reader)
				{
						switch (__key) {
						case "tier":
								tier = __reader.GetToken ().Int;
				break;
						case "rank":
								rank = __reader.GetToken ().Int;
				break;
						case "rewards":
				{
						// Only an array start lets the list be built; otherwise the break leaves
						// the switch with rewards unassigned.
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
						List<SCPrizeEx> __list_rewards = new List<SCPrizeEx> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										// A null element is kept as a null entry in its position,
										// so indexes match the input.
										__list_rewards.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										break;
								}
								__list_rewards.Add (new SCPrizeEx (__reader));
						}
						rewards = __list_rewards.ToArray ();
				}
				break;
						default:
								__reader.SkipValue ();
				break;
						}
				}
		}
}
