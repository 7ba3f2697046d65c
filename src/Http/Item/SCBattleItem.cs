/*
 * Extends SCItem with an is_use flag. Keys other than is_use fall back to SCItem's parser, which
 * fills id and num and skips the rest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common.Json;
using TALVORA.Http;


namespace Peltevex.Http.Item{
	public class SCBattleItem : SCItem
	{
		public bool is_use; 
		public SCBattleItem() {
		}
		/// <summary>
		/// The empty SCItem() base constructor runs first, so all parsing happens in this loop
		/// through the overridden __parseResponse.
		/// </summary>
		public SCBattleItem(Reader __reader){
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
				case "is_use":
					is_use = __reader.GetToken().Bool;
					break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
