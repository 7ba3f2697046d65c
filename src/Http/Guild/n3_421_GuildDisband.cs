//n3_421_GuildDisband.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド解散
	/// </summary>
	public class GuildDisbandRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID

		private GuildDisbandRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the guild id, then Setting() configures and registers the request.
		/// </summary>
		private GuildDisbandRequest(int	id)
		{
			this.id = id;

			Setting();
		}

		/// <summary>
		/// Configures GuildDisband.do on the "sim" server with the account encrypt key, 5-second
		/// timeout and non-POST mode, and adds the request to Manager last, after every setting is
		/// in place.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildDisband.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildDisbandRequest Create()
		{
			return new GuildDisbandRequest();
		}

		public static GuildDisbandRequest Create(int	id)
		{
			return new GuildDisbandRequest(id);
		}

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
		}
		
		/// <summary>
		/// Parses the text into a GuildDisbandResponse and copies its result code and message onto
		/// this request.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildDisbandResponse	res		= new GuildDisbandResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildDisbandResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Loops over tokens, skipping ObjectBegin and ending at ObjectEnd; each remaining token is
		/// a key handed to __parseResponse.
		/// </summary>
		public GuildDisbandResponse(Reader __reader)
		{
			if( __reader == null ){ return; }

			while( true ){
				Token	token = __reader.GetToken();
				if( token.type == Token.Type.ObjectBegin ){ continue; }
				else if( token.type == Token.Type.ObjectEnd ){ break; }

				__parseResponse( token.GetString(), __reader );
			}
		}
		
		/// <summary>
		/// Every key goes to the base Response parser.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch( __key ){
				

				default:
					base.__parseResponse( __key, __reader );
					break;
			}
		}
	}
}
