/*
 * Reads one box object from the shared JSON Reader: id, category, two flags and a list of rarity
 * integers. The class has no base parser, so keys it does not know are passed to SkipValue. This
 * keeps the reader aligned on the next key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common.Json;


namespace Peltevex.Http.Item
{
	public class SCBDBox
	{
		public int id;
		public int category;
		public bool is_select_ui;
		public int[] rarity;
		public bool is_buy;
		public SCBDBox(){
		}
		/// <summary>
		/// A null reader leaves the fields at their defaults. Otherwise the loop ends on ObjectEnd.
		/// </summary>
		public SCBDBox(Reader __reader){
			if (__reader == null) {
				return;
			}
			for(;;){
				Token __token = __reader.GetToken();
				switch(__token.type){
					case Token.Type.ObjectBegin: continue;
					case Token.Type.ObjectEnd: goto ENDLOOP;
					default: {
						__parseResponse(__token.GetString(), __reader);
						break;
					}
				}
			}
ENDLOOP:;
		}
		protected virtual void __parseResponse(string __key, Reader __reader){
			switch(__key){
				case "id":
					id = __reader.GetToken().Int;
					break;
				case "category":
					category = __reader.GetToken().Int;
					break;
				case "is_select_ui":
						is_select_ui = __reader.GetToken().Bool;
					break;
				case "rarity":{
						// ArrayBegin reads integers until ArrayEnd or EOF, so [3,4,5] gives
						// {3,4,5} and [] gives an empty array. Any other first token, such as null
						// or a bare number, is consumed and rarity stays null.
						Token __token = __reader.GetToken();
						switch(__token.type){
							case Token.Type.ArrayEnd: break;
							case Token.Type.EOF: break;
							case Token.Type.ArrayBegin:
							{
								List<int> list = new List<int>();
								for(;;){
									__token = __reader.GetToken();
									if(__token.type == Token.Type.ArrayEnd) break;
									if(__token.type == Token.Type.EOF) break;
									// Elements are read straight through Int; unlike the object
									// arrays elsewhere there is no Null case.
									list.Add(__token.Int);
								}
								rarity = list.ToArray();
								break;
							}
							default: break;
						}
					}
					break;
				case "is_buy":
						is_buy = __reader.GetToken().Bool;
					break;
				default: __reader.SkipValue(); break;
			}
		}
	}
}
