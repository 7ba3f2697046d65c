/*
 * Reads a special dungeon quest, adding an event flag, a reward, two lists, an end timestamp and a
 * finder string to the shared quest fields. The lists are dvls of SCDevilSimple and usages of
 * SCUseDevil. Keys not handled here go to SCQuestBase, which tries its own keys and then SCData's.
 * Each list follows the same rule: null or a non-array value leaves the field null, [] gives an
 * empty array, and null elements are kept.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Quest
{
		public class SCQuestSpecialDungeon : SCQuestBase
		{
				public bool is_evt;
				public SCPrize rwd;
				public SCDevilSimple[] dvls;
				public SCUseDevil[] usages;
				public long end_ts;
				public string finder;

				public SCQuestSpecialDungeon ()
				{
				}

				public SCQuestSpecialDungeon (Reader __reader)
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
						case "is_evt":
								is_evt = __reader.GetToken ().Bool;
				break;
						case "rwd":
								rwd = new SCPrize (__reader);
				break;
						case "dvls":
				{
						// Each break in this block leaves the switch, not a loop.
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
						List<SCDevilSimple> __list_dvls = new List<SCDevilSimple> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										__list_dvls.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										// A None token stops reading, keeping the devils read so
										// far.
										break;
								}
								__list_dvls.Add (new SCDevilSimple (__reader));
						}
						dvls = __list_dvls.ToArray ();
				}
				break;
						case "usages":
				{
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
						List<SCUseDevil> __list_usages = new List<SCUseDevil> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										__list_usages.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										break;
								}
								// The element's opening brace was taken by the GetToken above, so
								// SCUseDevil starts reading at its first key.
								__list_usages.Add (new SCUseDevil (__reader));
						}
						usages = __list_usages.ToArray ();
				}
				break;
						case "end_ts":
								// end_ts is read through Long as a 64-bit value.
								end_ts = __reader.GetToken ().Long;
				break;
						case "finder":
								finder = __reader.GetToken ().String;
				break;
						default:
								base.__parseResponse (__key, __reader);
				break;
						}
				}
		}
}
