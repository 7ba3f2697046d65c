/*
 * Extends SCPrize with list_type and sales. It is the element type of ItemListResponse.item_list,
 * and keys other than these two go to SCPrize's parser.
 */
using UnityEngine;

using TALVORA.Common.Json;


namespace Peltevex.Http.Item
{
	public class SCPrizeItem : Peltevex.Http.Prize.SCPrize
	{
		public int list_type;
		public int sales;
		public SCPrizeItem() {
		}
		/// <summary>
		/// A null reader leaves the fields at their defaults. The empty base constructor runs
		/// first, so all keys pass through the override below.
		/// </summary>
		public SCPrizeItem(Reader __reader){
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
				case "list_type":
					list_type = __reader.GetToken().Int;
					break;
				case "sales":
					sales = __reader.GetToken().Int;
					break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
