/*
 * Extends SCDramaReadBack with an idx read from JSON. Every other key goes to the base parser, so
 * one object fills both this field and the inherited ones.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Drama;

namespace Peltevex.Http.ReadBack
{
		public class SCReadBack : Drama.SCDramaReadBack
		{
				public SCReadBack ()
				{
				}

				public SCReadBack (Reader __reader)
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
						case "idx":
								idx = __reader.GetToken ().Int;
				break;
						default:
								base.__parseResponse (__key, __reader);
				break;
						}
				}

				/// <summary>
				/// Stays 0 when the object has no idx key.
				/// </summary>
				public int idx;
		}
}
