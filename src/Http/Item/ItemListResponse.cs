/*
 * Turns the JSON reply that lists owned items into a Response. The constructor walks the top-level
 * object key by key and hands each key to __parseResponse, which reads the matching value from the
 * same Reader. Three keys hold arrays of objects that are built element by element, one key holds
 * a single nested object, and every other key goes to the base Response parser. All branches share
 * one Reader, so each must consume exactly its own value; otherwise the next GetToken would not
 * land on the following key.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;
using System.Collections.Generic;


// 所持アイテム一覧取得

namespace Peltevex.Http.Item
{
	public class ItemListResponse : Response {
		public SCPrizeItem[] item_list;
		public Peltevex.Http.Devil.SCDevil[] devils;
		public Peltevex.Http.Summoner.SCSummoner[] summoners;
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;
		/// <summary>
		/// A null reader returns at once and leaves every field null. Otherwise ObjectBegin is
		/// skipped, ObjectEnd ends the loop, and any other token is taken as a key name.
		/// </summary>
		public ItemListResponse(Reader __reader){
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
				case "item_list":
					{	Token __token = __reader.GetToken();
						// Only ArrayBegin fills item_list; ArrayEnd, EOF or any other first token
						// leaves it null. For [null, {...}] the loop adds null, then an
						// SCPrizeItem built from the reader, and stops on ArrayEnd, giving a
						// two-element array. An empty [] gives an empty array, not null.
						switch(__token.type){
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin:{
								List<SCPrizeItem> __list = new List<SCPrizeItem>();
								for(;;){
									__token = __reader.GetToken();
									if( __token.type == Token.Type.ArrayEnd ) break;
									if( __token.type == Token.Type.EOF ) break;
									switch(__token.type){
										case Token.Type.Null: __list.Add(null); break;
										default: __list.Add(new SCPrizeItem(__reader)); break;
									}
								}
								item_list = __list.ToArray();
								break;
							}
						}
					}
					break;
				case "devils":
					{	Token __token = __reader.GetToken();
						// Same rule as item_list: null elements are kept as null entries, and a
						// value that is not an array leaves devils null.
						switch(__token.type){
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin:{
								List<Peltevex.Http.Devil.SCDevil> __list = new List<Peltevex.Http.Devil.SCDevil>();
								for(;;){
									__token = __reader.GetToken();
									if( __token.type == Token.Type.ArrayEnd ) break;
									if( __token.type == Token.Type.EOF ) break;
									switch(__token.type){
										case Token.Type.Null: __list.Add(null); break;
										default: __list.Add(new Peltevex.Http.Devil.SCDevil(__reader)); break;
									}
								}
								devils = __list.ToArray();
								break;
							}
						}
					}
					break;
				case "summoners":
					{	Token __token = __reader.GetToken();
						switch(__token.type){
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin:{
								List<Peltevex.Http.Summoner.SCSummoner> __list = new List<Peltevex.Http.Summoner.SCSummoner>();
								for(;;){
									__token = __reader.GetToken();
									if( __token.type == Token.Type.ArrayEnd ) break;
									if( __token.type == Token.Type.EOF ) break;
									switch(__token.type){
										case Token.Type.Null: __list.Add(null); break;
										default: __list.Add(new Peltevex.Http.Summoner.SCSummoner(__reader)); break;
									}
								}
								summoners = __list.ToArray();
								break;
							}
						}
					}
					break;
				case "igt":
					// No token is read here before the reader goes to the nested constructor,
					// unlike the array keys above.
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
