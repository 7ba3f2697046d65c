/*
 * Builds the SpecialShop.do request, which sends no fields, and parses its reply into product
 * items and growth offers. Create is the only way to obtain a request, and construction configures
 * the connection settings and registers the request with TALVORA.Http.Manager. Parse feeds the
 * reply text to SpecialShopResponse and then copies its res_code and msg onto the request. Keys
 * other than packs and growup_offer go to the base response parser.
 */
using System;
using System.Collections.Generic;
using System.Text;



namespace Peltevex.Http.Offer
{
	public class SpecialShopRequest : TALVORA.Http.Request
	{
		private	SpecialShopRequest() { Setting(); }

		private void Setting()
		{
			Url				= "SpecialShop.do";
			Server			= TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent		= TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey		= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime		= 5f;
			IsPostMethod	= false;

			// Registering here means each constructed request is handed to the manager before
			// Create returns it.
			TALVORA.Http.Manager.Add(this);
		}

#region Static Method
		/// <summary>
		/// Each call constructs, and therefore registers, a new request.
		/// </summary>
		public	static SpecialShopRequest	Create()							{ return new SpecialShopRequest(			); }
#endregion Static Method

		/// <summary>
		/// Adds nothing to the connection, so this request carries no fields of its own.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader	r = new TALVORA.Common.Json.Reader( __text );
			SpecialShopResponse			t = new SpecialShopResponse( r );
			base.ResCode = ( t.res_code );
			base.ErrMsg = ( t.msg );
			return t;
		}
	}

	public class SpecialShopResponse : TALVORA.Http.Response
	{
		public Peltevex.Http.Shop.SCProductItem[]	packs          ; //課金耐性マスタ(バナーアイテム選択用)
		public Peltevex.Http.Offer.SCGrowupOffer[]	growup_offer   ; //GrowUPオファー

        public SpecialShopResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				// packs is an array of SCProductItem. A non-array value leaves it null, and []
				// gives an empty array.
				case "packs": //課金耐性マスタ(バナーアイテム選択用)
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<Peltevex.Http.Shop.SCProductItem> __list = new List<Peltevex.Http.Shop.SCProductItem>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								// Null entries are kept, so positions match the JSON array.
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new Peltevex.Http.Shop.SCProductItem(__reader));
							}
							packs = __list.ToArray();
						}
					}
					break;
				// Each growth offer is parsed by SCGrowupOffer from the shared reader, which
				// resumes after the offer's closing brace.
				case "growup_offer": //GrowUPオファー
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<SCGrowupOffer> __list = new List<SCGrowupOffer>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new SCGrowupOffer(__reader));
							}
							growup_offer = __list.ToArray();
						}
					}
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
}
