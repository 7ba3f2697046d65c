//n3_428_GuildLogWatch.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルドログ閲覧
	/// </summary>
	public class GuildLogWatchRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID

		private GuildLogWatchRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the guild id before Setting() runs.
		/// </summary>
		private GuildLogWatchRequest(int	id)
		{
			this.id = id;

			Setting();
		}

		/// <summary>
		/// Sets GuildLogWatch.do on the "sim" server with the account encrypt key, a 5-second
		/// timeout and non-POST mode, then registers with Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildLogWatch.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildLogWatchRequest Create()
		{
			return new GuildLogWatchRequest();
		}

		public static GuildLogWatchRequest Create(int	id)
		{
			return new GuildLogWatchRequest(id);
		}

		/// <summary>
		/// Only the guild id is sent, written with ToString.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
		}
		
		/// <summary>
		/// Because GuildLogWatchResponse declares no fields, the returned object carries only what
		/// the base parser set; ResCode and ErrMsg are copied from it here.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildLogWatchResponse	res		= new GuildLogWatchResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildLogWatchResponse : TALVORA.Http.Response
	{
		public GuildLogWatchResponse(Reader __reader)
		{
			// A null reader leaves the defaults; otherwise keys are read until the ObjectEnd
			// token.
			if( __reader == null ){ return; }

			while( true ){
				Token	token = __reader.GetToken();
				if( token.type == Token.Type.ObjectBegin ){ continue; }
				else if( token.type == Token.Type.ObjectEnd ){ break; }

				__parseResponse( token.GetString(), __reader );
			}
		}
		
		/// <summary>
		/// Forwards every key to the base parser.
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
