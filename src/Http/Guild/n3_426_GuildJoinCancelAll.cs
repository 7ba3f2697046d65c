//n3_426_GuildJoinCancelAll.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド申請即消しオール
	/// </summary>
	public class GuildJoinCancelAllRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// Has no fields and a single constructor, so Create() is the only way to build this
		/// request.
		/// </summary>
		private GuildJoinCancelAllRequest()
		{
			Setting();
		}

		/// <summary>
		/// Targets GuildJoinCancelAll.do on the "sim" server with the account encrypt key, a
		/// 5-second timeout and non-POST mode, then registers with Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildJoinCancelAll.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildJoinCancelAllRequest Create()
		{
			return new GuildJoinCancelAllRequest();
		}

		/// <summary>
		/// Left empty because the request carries no parameters; no fields are added to the
		/// connection.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildJoinCancelAllResponse	res		= new GuildJoinCancelAllResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildJoinCancelAllResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Consumes tokens until ObjectEnd and dispatches every key to __parseResponse, which
		/// forwards all of them to the base parser.
		/// </summary>
		public GuildJoinCancelAllResponse(Reader __reader)
		{
			if( __reader == null ){ return; }

			while( true ){
				Token	token = __reader.GetToken();
				if( token.type == Token.Type.ObjectBegin ){ continue; }
				else if( token.type == Token.Type.ObjectEnd ){ break; }

				__parseResponse( token.GetString(), __reader );
			}
		}
		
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
