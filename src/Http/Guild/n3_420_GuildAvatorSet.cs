//n3_420_GuildAvatorSet.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルドアバター設定
	/// </summary>
	public class GuildAvatorSetRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// Sent as the only field; there is no guild id in this request.
		/// </summary>
		public int		avator;	///< アバターコード

		private GuildAvatorSetRequest()
		{
			Setting();
		}

		private GuildAvatorSetRequest(int	avator)
		{
			this.avator = avator;

			Setting();
		}

		/// <summary>
		/// Sets GuildAvatorSet.do, the "sim" server and user agent, the account encrypt key, a
		/// 5-second timeout and non-POST mode, then registers with Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildAvatorSet.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildAvatorSetRequest Create()
		{
			return new GuildAvatorSetRequest();
		}

		public static GuildAvatorSetRequest Create(int	avator)
		{
			return new GuildAvatorSetRequest(avator);
		}

		/// <summary>
		/// Writes avator as a decimal string, so 12 is sent as "12"; Create() without arguments
		/// sends "0".
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("avator",avator.ToString());
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildAvatorSetResponse	res		= new GuildAvatorSetResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildAvatorSetResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// With a null reader nothing is parsed; otherwise keys are read until the ObjectEnd token
		/// and each is passed to __parseResponse.
		/// </summary>
		public GuildAvatorSetResponse(Reader __reader)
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
		/// Handles no keys of its own and forwards all to the base parser.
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
