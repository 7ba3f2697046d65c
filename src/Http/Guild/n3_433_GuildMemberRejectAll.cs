//n3_433_GuildMemberRejectAll.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルドメンバー一括拒否
	/// </summary>
	public class GuildMemberRejectAllRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// The only parameter; unlike GuildMemberRejectRequest, no user id is sent.
		/// </summary>
		public int		id;	///< ギルドID

		private GuildMemberRejectAllRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the guild id before Setting() registers the request.
		/// </summary>
		private GuildMemberRejectAllRequest(int	id)
		{
			this.id = id;

			Setting();
		}

		/// <summary>
		/// Sets GuildMemberRejectAll.do, the "sim" server and user agent, the account encrypt key,
		/// a 5-second timeout and non-POST mode, then adds the request to Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildMemberRejectAll.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildMemberRejectAllRequest Create()
		{
			return new GuildMemberRejectAllRequest();
		}

		public static GuildMemberRejectAllRequest Create(int	id)
		{
			return new GuildMemberRejectAllRequest(id);
		}

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
		}
		
		/// <summary>
		/// Returns the parsed GuildMemberRejectAllResponse after mirroring its res_code and msg
		/// onto ResCode and ErrMsg.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildMemberRejectAllResponse	res		= new GuildMemberRejectAllResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildMemberRejectAllResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Reads tokens until ObjectEnd, skipping ObjectBegin; each remaining token is a key whose
		/// value __parseResponse reads.
		/// </summary>
		public GuildMemberRejectAllResponse(Reader __reader)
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
		/// No keys are handled here; all go to the base parser.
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
