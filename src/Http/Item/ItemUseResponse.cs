/*
 * Parses the reply to ItemUse.do. The constructor reads the top-level object key by key, and
 * __parseResponse stores three scalar values, an array of dungeons and two nested objects. Any
 * other key goes to the base Response parser. Each branch consumes exactly its own value from the
 * shared Reader so the loop stays on key boundaries.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;
using System.Collections.Generic;

namespace Peltevex.Http.Item
{
	public class ItemUseResponse : Response {
		public int param1;
		public int num;
		public long time_awaken_comannd;
		public Peltevex.Http.SpecialDungeon.SCDungeon[] dungeons;
		public Peltevex.Http.Notification.SCNotification notification;
		public Peltevex.Http.Magatama.SCMagatama mgtm;
		/// <summary>
		/// A null reader returns at once, leaving the ints at 0 and the references null.
		/// </summary>
		public ItemUseResponse(Reader __reader){
			if (__reader == null) {
				return;
			}
			for(;;){
				Token token = __reader.GetToken();
				switch(token.type){
					case Token.Type.ObjectBegin: continue;
					case Token.Type.ObjectEnd: goto ENDLOOP;
					default: __parseResponse(token.GetString(), __reader); break;
				}
			}
ENDLOOP:;
		}
		protected override void __parseResponse(string __key, Reader __reader){
			switch(__key){
				case "param1":
					param1 = __reader.GetToken().Int;
					break;
				case "num":
					num = __reader.GetToken().Int;
					break;
				case "time_awaken_comannd":
					// This key is read as a long, unlike the int fields above it.
					time_awaken_comannd = __reader.GetToken().Long;
					break;
				case "dungeons":
					{	Token __token = __reader.GetToken();
						// Only ArrayBegin fills dungeons: [] yields an empty array, null elements
						// become null entries, and a non-array value leaves the field null.
						switch(__token.type){
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin:{
								List<Peltevex.Http.SpecialDungeon.SCDungeon> __list = new List<Peltevex.Http.SpecialDungeon.SCDungeon>();
								for(;;){
									__token = __reader.GetToken();
									if( __token.type == Token.Type.ArrayEnd ) break;
									if( __token.type == Token.Type.EOF ) break;
									switch(__token.type){
										case Token.Type.Null: __list.Add(null); break;
										default: __list.Add(new Peltevex.Http.SpecialDungeon.SCDungeon(__reader)); break;
									}
								}
								dungeons = __list.ToArray();
								break;
							}
						}
					}
					break;
				case "notification":
					// No token is consumed here before the reader goes to the nested constructor.
					// The same holds for mgtm below.
					notification = new Peltevex.Http.Notification.SCNotification(__reader);
					break;
				case "mgtm":
					mgtm = new Peltevex.Http.Magatama.SCMagatama(__reader);
					break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
