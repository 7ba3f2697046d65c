/*
 * Holds one product row from the product_list array of CpProductListResponse. The reader
 * constructor reads key/value pairs until ObjectEnd, with __parseResponse storing each known key;
 * the parameterless constructor leaves every field at its default.
 */
using TALVORA.Common.Json;
using System.Collections.Generic;


namespace TALVORA.HttpRequest.InAppPurchase
{
	public class IapProductData
	{
		private static Dictionary<string, int>hsn=null;
		public int product_type_id;

		public string product_id;

		public string item_name;

		public int price;

		public int add_cp_buy;

		public int add_cp_free;

		public int google_promo_flg;

		public IapProductData() { }

		public IapProductData(Reader __reader)
		{
			if (__reader == null) return;
			while (true)
			{
				Token __t = __reader.GetToken();
				// An ObjectBegin is skipped when present, so parsing also works when the caller
				// has already consumed it, as CpProductListResponse does.
				if (__t.type == Token.Type.ObjectBegin) continue;
				if (__t.type == Token.Type.ObjectEnd) break;
				__parseResponse(__t.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				case "product_type_id":
					this.product_type_id = __reader.GetToken().Int;
					break;

				case "product_id":
					this.product_id = __reader.GetToken().String;
					break;

				case "item_name":
					this.item_name = __reader.GetToken().String;
					break;

				case "price":
					this.price = __reader.GetToken().Int;
					break;

				case "add_cp_buy":
					this.add_cp_buy = __reader.GetToken().Int;
					break;

				case "add_cp_free":
					this.add_cp_free = __reader.GetToken().Int;
					break;

				case "google_promo_flg":
					this.google_promo_flg = __reader.GetToken().Int;
					break;

				// Unknown keys are skipped by SkipValue so that the next token read is a key.
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
}
