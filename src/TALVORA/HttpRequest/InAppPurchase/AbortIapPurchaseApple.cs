/*
 * Sends a POST that asks the server to abort an in-app purchase. The request carries language,
 * platform, store, bundle, product and transaction identifiers as form fields, and the reply has
 * no fields of its own. Construction stores the fields and picks the server and user agent found
 * under the "sim" key, the account encryption key and a 15 second timeout, then registers the
 * request with the HTTP manager. SetupField writes the fields out and Parse builds the response.
 */
namespace TALVORA.HttpRequest.InAppPurchase
{
	//=========================================================================
	/*
	*/
	public class AbortIapPurchaseAppleRequest : TALVORA.Http.Request
	{
		public int			lang;
		public int			platform;
		public int			store;
		public string		bundle_id;
		public string		product_id;
		public string		transaction_id;

		/// <summary>
		/// The parameterless form leaves the ints at 0 and the strings null until they are assigned
		/// through the public fields.
		/// </summary>
		private AbortIapPurchaseAppleRequest()
		{
			this.Setting();
		}
		private AbortIapPurchaseAppleRequest( int lang, int platform, int store, string bundle_id, string product_id, string transaction_id )
		{
			this.lang = lang;
			this.platform = platform;
			this.store = store;
			this.bundle_id = bundle_id;
			this.product_id = product_id;
			this.transaction_id = transaction_id;
			// Setting runs after the fields are stored, so the request reaches the manager only
			// once it holds its values.
			this.Setting();
		}

		private void Setting()
		{
			this.Url = "iap/AbortIapPurchaseApple.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			//...通信暗号鍵
			this.EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime = 15.0f;
			this.IsPostMethod = true;
			TALVORA.Http.Manager.Add(this);
		}

		public static AbortIapPurchaseAppleRequest Create()
		{
			return( new AbortIapPurchaseAppleRequest() );
		}
		public static AbortIapPurchaseAppleRequest Create( int lang, int platform, int store, string bundle_id, string product_id, string transaction_id )
		{
			return( new AbortIapPurchaseAppleRequest( lang, platform, store, bundle_id, product_id, transaction_id ) );
		}

		protected override void SetupField( TALVORA.Http.Connection __hc )
		{
			// Integers are sent as their ToString text, so store 2 becomes "2". The string fields
			// are passed unchanged.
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
			TALVORA.HttpRequest.InAppPurchase.AbortIapPurchaseAppleResponse	__response = new TALVORA.HttpRequest.InAppPurchase.AbortIapPurchaseAppleResponse( __jsonRead );

			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;

			return( __response );
		}
	}

	//=========================================================================
	/**
	*/
	public class AbortIapPurchaseAppleResponse : TALVORA.Http.Response
	{

		//-------------------------------------------------------------------------
		/**
		*/
		public		AbortIapPurchaseAppleResponse
		(
			TALVORA.Common.Json.Reader		__reader
		)
		{
			// The loop ends at the closing brace of the reply object. Every key goes to the base
			// parser, since this response handles none itself.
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
