//n3_422_GuildLeaderSet.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド長設定
	/// </summary>
	public class GuildLeaderSetRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID
		public int		user_id;	///< ユーザID

		private GuildLeaderSetRequest()
		{
			Setting();
		}

		/// <summary>
		/// id and user_id are both stored before Setting() registers the request.
		/// </summary>
		private GuildLeaderSetRequest(int	id,int	user_id)
		{
			this.id = id;
			this.user_id = user_id;

			Setting();
		}

		/// <summary>
		/// Points at GuildLeaderSet.do on the "sim" server with the account encrypt key, a 5-second
		/// timeout and non-POST mode, then registers with Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildLeaderSet.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildLeaderSetRequest Create()
		{
			return new GuildLeaderSetRequest();
		}

		/// <summary>
		/// Takes the guild id and the user id; the argument-less Create() sends both as "0".
		/// </summary>
		public static GuildLeaderSetRequest Create(int	id,int	user_id)
		{
			return new GuildLeaderSetRequest(id,user_id);
		}

		/// <summary>
		/// Adds id first and user_id second, each as a decimal string.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
			__hc.AddField("user_id",user_id.ToString());
		}
		
		/// <summary>
		/// Mirrors the parsed res_code and msg into ResCode and ErrMsg and returns the response.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildLeaderSetResponse	res		= new GuildLeaderSetResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildLeaderSetResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// A null reader leaves the response at its defaults; otherwise tokens are consumed up to
		/// ObjectEnd and each key is dispatched.
		/// </summary>
		public GuildLeaderSetResponse(Reader __reader)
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
