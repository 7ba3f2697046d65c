/*
 * Parses mission data from JSON. SCMessage is a title and description pair, and SCOrder groups the
 * current message, pending messages, prize texts and a drama path. SCOrder hands its reader to
 * SCMessage and SCPrizeText for nested values, so one reader moves through the whole order object.
 * Unknown keys are skipped so that the reader stays on key boundaries.
 */
using System;
using System.Collections.Generic;

namespace Peltevex.Http.Mission
{
	/// <summary>
	/// Leaf type whose two fields are each read from a single string token.
	/// </summary>
	public class SCMessage
	{
		public string		title          ; //タイトル
		public string		desc           ; //説明文

        public SCMessage() { }
        public SCMessage(TALVORA.Common.Json.Reader __reader)
		{
			// With a null reader, both strings stay null. Otherwise reading stops at the first
			// object-end token.
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "title": //タイトル
					title = __reader.GetToken().String;
					break;
				case "desc": //説明文
					desc = __reader.GetToken().String;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}

	public class SCOrder
	{
		public SCMessage	current        ; //現在達成可能なもの
		public SCMessage[]	next           ; //未達成なもの(可能な数、達成してるものは除く)
		public Peltevex.Http.Prize.SCPrizeText[]	prizes         ; //ミッション達成報酬
		public string		drama_path     ; //ミッションドラマURL

        public SCOrder() { }
        public SCOrder(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "current": //現在達成可能なもの
					// current is a single object rather than an array; SCMessage reads it through
					// its closing brace.
					current = new SCMessage(__reader);
					break;
				// A JSON null or any other non-array token is read and leaves next unchanged; []
				// gives a zero-length array.
				case "next": //未達成なもの(可能な数、達成してるものは除く)
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<SCMessage> __list = new List<SCMessage>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								// Null entries are stored, so positions in next match the JSON
								// array.
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new SCMessage(__reader));
							}
							next = __list.ToArray();
						}
					}
					break;
				// Uses the same array handling as next, with each element built by SCPrizeText.
				case "prizes": //ミッション達成報酬
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<Peltevex.Http.Prize.SCPrizeText> __list = new List<Peltevex.Http.Prize.SCPrizeText>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new Peltevex.Http.Prize.SCPrizeText(__reader));
							}
							prizes = __list.ToArray();
						}
					}
					break;
				case "drama_path": //ミッションドラマURL
					drama_path = __reader.GetToken().String;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
}
