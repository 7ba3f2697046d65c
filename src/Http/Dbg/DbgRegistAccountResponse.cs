/*
 * Reads the account-registration reply into the account_id, uuid and transfer_id strings; other
 * keys go to the base Response parser.
 */
using System;

namespace Peltevex.Http
{
namespace Dbg
{
	using System;
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgRegistAccountResponse : TALVORA.Http.Response
	{
		public string account_id;
		public string uuid;
		public string transfer_id;

		/// <summary>
		/// Keys can arrive in any order. Each case takes one token for its value, and fields whose
		/// keys never appear stay null.
		/// </summary>
		public DbgRegistAccountResponse( TALVORA.Common.Json.Reader __reader)
		{
			if( __reader == null)
				return;

			while( true)
			{
				Token __key = __reader.GetToken();
				if( __key.type == Token.Type.ObjectBegin)
					continue;
				if( __key.type == Token.Type.ObjectEnd)
					break;
				__parseResponse( __key.GetString(), __reader);
			}

		}
		protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch( __key){
			case "account_id":
				this.account_id = __reader.GetToken().String;
				break;
			case "uuid":
				this.uuid = __reader.GetToken().String;
				break;
			case "transfer_id":
				this.transfer_id = __reader.GetToken().String;
				break;
				default:
					base.__parseResponse( __key, __reader);
					break;
			}
		}
	}
}
}
