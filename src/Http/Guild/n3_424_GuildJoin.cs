//n3_424_GuildJoin.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド申請
	/// </summary>
	public class GuildJoinRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID

		private GuildJoinRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the guild id before Setting() registers the request.
		/// </summary>
		private GuildJoinRequest(int	id)
		{
			this.id = id;

			Setting();
		}

		/// <summary>
		/// Configures GuildJoin.do on the "sim" server with the account encrypt key, a 5-second
		/// timeout and non-POST mode, then calls Manager.Add.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildJoin.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildJoinRequest Create()
		{
			return new GuildJoinRequest();
		}

		public static GuildJoinRequest Create(int	id)
		{
			return new GuildJoinRequest(id);
		}

		/// <summary>
		/// Only the guild id is sent, as a decimal string; 0 when built with Create().
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
		}
		
		/// <summary>
		/// Parses into a GuildJoinResponse and copies res_code and msg onto ResCode and ErrMsg.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildJoinResponse	res		= new GuildJoinResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildJoinResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Reads keys until the ObjectEnd token, skipping ObjectBegin, and passes each to
		/// __parseResponse, whose empty switch forwards it to the base parser.
		/// </summary>
		public GuildJoinResponse(Reader __reader)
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
