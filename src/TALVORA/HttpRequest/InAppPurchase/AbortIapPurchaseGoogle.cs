/*
 * Sends a POST that aborts an in-app purchase through the AbortIapPurchaseGoogle endpoint, with
 * the same six form fields, the same server setup and the same empty response shape as the
 * AbortIapPurchaseApple request. The constructor records the fields and configures and registers
 * the request. SetupField writes the values as form fields, and Parse builds the response, then
 * copies its result code and message onto the request.
 */
namespace TALVORA.HttpRequest.InAppPurchase
{
	//=========================================================================
	/*
	*/
	public class AbortIapPurchaseGoogleRequest : TALVORA.Http.Request
	{
		public int			lang;
		public int			platform;
		public int			store;
		public string		bundle_id;
		public string		product_id;
		public string		transaction_id;

		/// <summary>
		/// Without arguments, lang, platform and store stay 0 and the three identifier strings stay
		/// null unless set afterwards through the public fields.
		/// </summary>
		private AbortIapPurchaseGoogleRequest()
		{
			this.Setting();
		}
		private AbortIapPurchaseGoogleRequest( int lang, int platform, int store, string bundle_id, string product_id, string transaction_id )
		{
			this.lang = lang;
			this.platform = platform;
			this.store = store;
			this.bundle_id = bundle_id;
			this.product_id = product_id;
			this.transaction_id = transaction_id;
			// Values are assigned before Setting, which ends by adding the request to the HTTP
			// manager, so the registered request already carries them.
			this.Setting();
		}

		private void Setting()
		{
			this.Url = "iap/AbortIapPurchaseGoogle.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			//...通信暗号鍵
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 15.0f;
			this.IsPostMethod = true;
			TALVORA.Http.Manager.Add(this);
		}

		public static AbortIapPurchaseGoogleRequest Create()
		{
			return( new AbortIapPurchaseGoogleRequest() );
		}
		public static AbortIapPurchaseGoogleRequest Create( int lang, int platform, int store, string bundle_id, string product_id, string transaction_id )
		{
			        return( new AbortIapPurchaseGoogleRequest( lang, platform, store, bundle_id, product_id, transaction_id ) );
		}

		protected override void SetupField( TALVORA.Http.Connection __hc )
		{
			// Each integer goes out as its ToString text, for example lang 1 as "1". The
			// identifiers are sent as given.
			__hc.AddField("lang", this.lang.ToString());
			__hc.AddField("platform", this.platform.ToString());
			__hc.AddField("store", this.store.ToString());
			__hc.AddField("bundle_id", this.bundle_id);
			__hc.AddField("product_id", this.product_id);
			__hc.AddField("transaction_id", this.transaction_id);
		}

		protected override TALVORA.Http.Response Parse( string __text )
		{
			TALVORA.Common.Json.Reader							__jsonRead = new TALVORA.Common.Json.Reader(__text);
			TALVORA.HttpRequest.InAppPurchase.AbortIapPurchaseGoogleResponse	__response = new TALVORA.HttpRequest.InAppPurchase.AbortIapPurchaseGoogleResponse( __jsonRead );

			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;

			return( __response );
		}
	}

	//=========================================================================
	/**
	*/
	public class AbortIapPurchaseGoogleResponse : TALVORA.Http.Response
	{

		//-------------------------------------------------------------------------
		/**
		*/
		public		AbortIapPurchaseGoogleResponse
		(
			TALVORA.Common.Json.Reader		__reader
		)
		{
			// A null reader leaves the response at its defaults. Otherwise tokens are read until
			// the object closes, and each key is passed on, since this response has no keys of its
			// own.
			if( __reader == null )	return;
			while( true )
			{
				TALVORA.Common.Json.Token	__token = __reader.GetToken();
				if( __token.type == TALVORA.Common.Json.Token.Type.ObjectBegin )	continue;
				if( __token.type == TALVORA.Common.Json.Token.Type.ObjectEnd )	break;
				__parseResponse( __token.GetString(), __reader );
			}
		}

		protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
		{
			switch( __key )
			{

			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
