/*
 * Parses the ReadBack reply: a chapters list of SCChapter and a list of SCReadBack entries, with
 * any other key handed to the base Response parser. ReadBackRequest.Parse builds it from the reply
 * text and then reads res_code and msg from it. Missing or null arrays leave the fields null.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Drama;

namespace Peltevex.Http.ReadBack
{
	public class ReadBackResponse : TALVORA.Http.Response
		{
				public ReadBackResponse (Reader __reader)
				{
						// A null reader returns an empty response with both arrays null.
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
						case "chapters":
				{
						var __t = __reader.GetToken ();
						if (__t.type == Token.Type.ArrayEnd) {
								break;
						}
						if (__t.type == Token.Type.Null) {
								break;
						}
						// Only an array start builds chapters; [] gives an empty array, and this
						// break leaves the switch.
						if (__t.type != Token.Type.ArrayBegin) {
								break;
						}
						List<SCChapter> __list_chapters = new List<SCChapter> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										__list_chapters.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										break;
								}
								// The element's opening brace was consumed above, so SCChapter
								// starts at its first key.
								__list_chapters.Add (new SCChapter (__reader));
						}
						chapters = __list_chapters.ToArray ();
				}
				break;
						case "list":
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
						List<SCReadBack> __list_list = new List<SCReadBack> ();
						for (;;) {
								__t = __reader.GetToken ();
								if (__t.type == Token.Type.ArrayEnd) {
										break;
								} else if (__t.type == Token.Type.Null) {
										__list_list.Add (null);
										continue;
								} else if (__t.type == Token.Type.None) {
										// A None token stops the list early, keeping the entries
										// read so far.
										break;
								}
								__list_list.Add (new SCReadBack (__reader));
						}
						list = __list_list.ToArray ();
				}
				break;
						default:
								base.__parseResponse (__key, __reader);
				break;
						}
				}

				public SCChapter[] chapters;
				public SCReadBack[] list;
		}
}
