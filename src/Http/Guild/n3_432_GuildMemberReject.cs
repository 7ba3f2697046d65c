//n3_432_GuildMemberReject.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルドメンバー拒否
	/// </summary>
	public class GuildMemberRejectRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID
		public int		user_id;	///< ユーザID

		private GuildMemberRejectRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the guild id and user id, then calls Setting().
		/// </summary>
		private GuildMemberRejectRequest(int	id,int	user_id)
		{
			this.id = id;
			this.user_id = user_id;

			Setting();
		}

		/// <summary>
		/// Configures GuildMemberReject.do on the "sim" server with the account encrypt key, a
		/// 5-second timeout and non-POST mode, and registers with Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildMemberReject.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildMemberRejectRequest Create()
		{
			return new GuildMemberRejectRequest();
		}

		/// <summary>
		/// Takes both ids; the argument-less Create() leaves them at 0.
		/// </summary>
		public static GuildMemberRejectRequest Create(int	id,int	user_id)
		{
			return new GuildMemberRejectRequest(id,user_id);
		}

		/// <summary>
		/// Sends id then user_id, each as a decimal string, so ids 7 and 42 become "7" and "42".
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
			__hc.AddField("user_id",user_id.ToString());
		}
		
		/// <summary>
		/// Parses into GuildMemberRejectResponse and copies its res_code and msg onto ResCode and
		/// ErrMsg.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildMemberRejectResponse	res		= new GuildMemberRejectResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildMemberRejectResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Returns at once on a null reader; otherwise skips ObjectBegin, stops at ObjectEnd, and
		/// sends each other token as a key to __parseResponse.
		/// </summary>
		public GuildMemberRejectResponse(Reader __reader)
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
