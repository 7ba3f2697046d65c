/*
 * Reads a mission reward from JSON: an is_empty flag and an SCPrize item parsed from the nested
 * object. Unknown keys are skipped, and missing keys leave false and null.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Quest
{
		public class SCMissionReward
		{
				public bool is_empty;
				public SCPrize item;

				public SCMissionReward ()
				{
				}

				public SCMissionReward (Reader __reader)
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
						case "is_empty":
								is_empty = __reader.GetToken ().Bool;
				break;
						case "item":
								item = new SCPrize (__reader);
				break;
						default:
								// Skipping keeps the reader aligned on the next key.
								__reader.SkipValue ();
				break;
						}
				}
		}
}
