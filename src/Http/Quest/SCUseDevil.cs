/*
 * Pairs an SCDevil with a float rate read from JSON. The devil is built from the nested object on
 * the same reader, and unknown keys are skipped.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;

namespace Peltevex.Http.Quest
{
		public class SCUseDevil
		{
				public SCDevil dvl;
				public float rate;

				public SCUseDevil()
				{
				}

				public SCUseDevil (Reader __reader)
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
						case "dvl":
								dvl = new SCDevil (__reader);
				break;
						case "rate":
								rate = __reader.GetToken ().Float;
				break;
						default:
								// Skipping keeps the reader on the next key so that later fields
								// still parse.
								__reader.SkipValue ();
				break;
						}
				}
		}
}
