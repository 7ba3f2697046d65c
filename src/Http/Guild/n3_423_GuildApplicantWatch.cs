//n3_423_GuildApplicantWatch.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド申請者閲覧
	/// </summary>
	public class GuildApplicantWatchRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID

		private GuildApplicantWatchRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the guild id, then runs Setting().
		/// </summary>
		private GuildApplicantWatchRequest(int	id)
		{
			this.id = id;

			Setting();
		}

		/// <summary>
		/// Sets GuildApplicantWatch.do with the "sim" server root and user agent, the account
		/// encrypt key, a 5-second timeout and non-POST mode, and registers this request with
		/// Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildApplicantWatch.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildApplicantWatchRequest Create()
		{
			return new GuildApplicantWatchRequest();
		}

		public static GuildApplicantWatchRequest Create(int	id)
		{
			return new GuildApplicantWatchRequest(id);
		}

		/// <summary>
		/// Sends only the guild id, as a decimal string.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
		}
		
		/// <summary>
		/// The response class declares no fields of its own, so callers get only what the base
		/// Response parser filled in, plus ResCode and ErrMsg set here.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader							reader	= new Reader( __text );
			GuildApplicantWatchResponse	res		= new GuildApplicantWatchResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildApplicantWatchResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Skips ObjectBegin tokens, stops at ObjectEnd, and treats every other token as a key for
		/// __parseResponse.
		/// </summary>
		public GuildApplicantWatchResponse(Reader __reader)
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
