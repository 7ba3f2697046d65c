/*
 * Holds the fields common to quests, such as ap, category, flags and related ints, and reads them
 * from JSON. Its __parseResponse override handles these keys and passes any other key to SCData.
 * The quest subclasses override it again and fall back here, so each key passes through the chain
 * subclass, then SCQuestBase, then SCData.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Text;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Quest
{
		public class SCQuestBase : SCData
		{
				public int ap;
				public int ctgr;
				public bool is_opn;
				public bool is_new;
				public bool is_clr;
				public int pty;
				public int per_ap;
				public int re_id;
				public bool is_aut;
				public bool is_hlp;
				public bool is_talk;

				public SCQuestBase()
				{
				}

				/// <summary>
				/// Subclass Reader constructors call the parameterless constructor, not this one,
				/// and run their own loop. Their fallback still reaches this method for the shared
				/// keys.
				/// </summary>
				public SCQuestBase (Reader __reader)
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
						case "ap":
								ap = __reader.GetToken ().Int;
				break;
						case "ctgr":
								ctgr = __reader.GetToken ().Int;
				break;
						case "is_opn":
								is_opn = __reader.GetToken ().Bool;
				break;
						case "is_new":
								is_new = __reader.GetToken ().Bool;
				break;
						case "is_clr":
								is_clr = __reader.GetToken ().Bool;
				break;
						case "pty":
								pty = __reader.GetToken ().Int;
				break;
						case "per_ap":
								per_ap = __reader.GetToken ().Int;
				break;
						case "re_id":
								re_id = __reader.GetToken ().Int;
				break;
						case "is_aut":
								is_aut = __reader.GetToken ().Bool;
				break;
						case "is_hlp":
								is_hlp = __reader.GetToken ().Bool;
				break;
						case "is_talk":
								is_talk = __reader.GetToken ().Bool;
				break;
						default:
								base.__parseResponse (__key, __reader);
				break;
						}
				}
		}
}
