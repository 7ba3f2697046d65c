/*
 * Holds one mission definition, an id, a description format string and a val_type, and can read
 * them from a JSON object. SCMission also builds a static table of these in code, filling only id
 * and desc.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.Quest
{
		public class SCBDMission
		{
				public int id;
				public string desc;
				public int val_type;

				public SCBDMission()
				{
				}

				public SCBDMission (Reader __reader)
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
						case "id":
								id = __reader.GetToken ().Int;
				break;
						case "desc":
								desc = __reader.GetToken ().String;
				break;
						case "val_type":
								val_type = __reader.GetToken ().Int;
				break;
						default:
								// Unknown keys are skipped so parsing continues with the next key.
								__reader.SkipValue ();
				break;
						}
				}
		}
}
