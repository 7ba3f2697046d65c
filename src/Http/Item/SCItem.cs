/*
 * Base item record with an id and a count. The constructor walks a JSON object key by key, and
 * __parseResponse is the virtual hook that subclasses extend; keys it does not know are skipped.
 * ToJson writes an array of items back to a compact JSON array.
 */
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common.Json;


namespace Peltevex.Http.Item
{
	public class SCItem
	{
		public int id;
		public int num;
		public SCItem(){}
		public SCItem(Reader __reader){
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
		/// <summary>
		/// SkipValue on unknown keys keeps the shared reader on the next key for this class and
		/// every subclass that defers to it.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader){
			switch(__key){
				case "id":
					id = __reader.GetToken().Int;
					break;
				case "num":
					num = __reader.GetToken().Int;
					break;
				default: __reader.SkipValue(); break;
			}
		}

		/// <summary>
		/// Null or empty input returns string.Empty, not "[]". For items (id 3, num 2) and (id 5,
		/// num 1) the result is [{"id": 3,"num": 2},{"id": 5,"num": 1}]. The comma goes after every
		/// element but the last.
		/// </summary>
		public static string ToJson(SCItem[] items)
		{
			if (null == items)
			{
				return string.Empty;
			}
			if (0 == items.Length)
			{
				return string.Empty;
			}
			string json = "[";
			for (int i = 0; i < items.Length; ++i)
			{
				SCItem item = items[i];
				json += item.ToJson();
				if (i != items.Length - 1)
				{
					json += ",";
				}
			}
			json += "]";

			return json;
		}

		/// <summary>
		/// Writes only id and num; fields added by subclasses are left out.
		/// </summary>
		private string ToJson()
		{
			string json = "{\"id\": " + id.ToString() + ",\"num\": "+ num.ToString() +"}";

			return json;
		}
	}
}
