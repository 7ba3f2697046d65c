//n3_427_GuildLeave.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド脱退
	/// </summary>
	public class GuildLeaveRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID

		private GuildLeaveRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the guild id, then Setting() configures and registers the request.
		/// </summary>
		private GuildLeaveRequest(int	id)
		{
			this.id = id;

			Setting();
		}

		/// <summary>
		/// Uses GuildLeave.do, the "sim" server root and user agent, the account encrypt key, a
		/// 5-second timeout and non-POST mode, then adds itself to Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildLeave.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildLeaveRequest Create()
		{
			return new GuildLeaveRequest();
		}

		public static GuildLeaveRequest Create(int	id)
		{
			return new GuildLeaveRequest(id);
		}

		/// <summary>
		/// Sends the guild id as a decimal string; an argument-less Create() sends "0".
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
		}
		
		/// <summary>
		/// Copies res_code and msg from the parsed response onto ResCode and ErrMsg, then returns
		/// it.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildLeaveResponse	res		= new GuildLeaveResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildLeaveResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Skips ObjectBegin tokens and stops at ObjectEnd; each other token is a key read by
		/// __parseResponse.
		/// </summary>
		public GuildLeaveResponse(Reader __reader)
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
