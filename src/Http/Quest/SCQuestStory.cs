/*
 * Reads a story quest's own fields: level, is_rd, the dvls list, drm text, a reward and a lock
 * flag. Any other key goes to SCQuestBase, which handles the shared quest fields and forwards the
 * rest to SCData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Quest
{
		public class SCQuestStory : SCQuestBase
		{
				public int lv;
				public bool is_rd;
				public SCDevilSimple[] dvls;
				public string drm;
				public SCPrize rwd;
				public bool is_lck;

				public SCQuestStory ()
				{
				}

				/// <summary>
				/// Parsing runs only in this constructor; the implicit call to the parameterless
				/// base constructor reads nothing.
				/// </summary>
				public SCQuestStory (Reader __reader)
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
						case "lv":
								lv = __reader.GetToken ().Int;
				break;
						case "is_rd":
								is_rd = __reader.GetToken ().Bool;
				break;
						case "dvls":
				{
						var __t = __reader.GetToken ();
						if (__t.type == Token.Type.ArrayEnd) {
								break;
						}
						if (__t.type == Token.Type.Null) {
								break;
						}
						// Only an array start builds dvls; a null or other value leaves it null,
						// while [] gives a zero-length array.
						if (__t.type != Token.Type.ArrayBegin) {
								break;
						}
						List<SCDevilSimple> __list_dvls = new List<SCDevilSimple> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										// A null element keeps its slot as null, so indexes match
										// the input.
										__list_dvls.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										break;
								}
								__list_dvls.Add (new SCDevilSimple (__reader));
						}
						dvls = __list_dvls.ToArray ();
				}
				break;
						case "drm":
								drm = __reader.GetToken ().String;
				break;
						case "rwd":
								rwd = new SCPrize (__reader);
				break;
						case "is_lck":
								is_lck = __reader.GetToken ().Bool;
				break;
						default:
								// Falling back rather than skipping lets the base types fill their
								// fields from this same object.
								base.__parseResponse (__key, __reader);
				break;
						}
				}
		}
}
