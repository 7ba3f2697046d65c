/*
 * Reads one chapter heading from JSON: the name, sub and img strings and an int id, with unknown
 * keys skipped. The fields are declared after the parser and keep null or 0 when absent.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.ReadBack
{
	public class SCChapter
		{
				public SCChapter ()
				{
				}

				public SCChapter (Reader __reader)
				{
						// ReadBackResponse calls this constructor after taking the opening brace,
						// so the loop starts on the first key; when the object is read alone, the
						// loop skips the brace.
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
						case "name":
								name = __reader.GetToken ().String;
				break;
						case "sub":
								sub = __reader.GetToken ().String;
				break;
						case "img":
                                img = __reader.GetToken().String;
                        break;
                    case "id":
                                id = __reader.GetToken().Int;
                        break;
                    default:
								__reader.SkipValue ();
				break;
						}
				}

				public string name;
				public string sub;
				public string img;
				public int id;
		}
}
