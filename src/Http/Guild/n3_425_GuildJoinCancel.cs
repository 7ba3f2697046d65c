//n3_425_GuildJoinCancel.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド申請即消し
	/// </summary>
	public class GuildJoinCancelRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID

		private GuildJoinCancelRequest()
		{
			Setting();
		}

		/// <summary>
		/// Keeps the guild id and then calls Setting().
		/// </summary>
		private GuildJoinCancelRequest(int	id)
		{
			this.id = id;

			Setting();
		}

		/// <summary>
		/// Sets GuildJoinCancel.do, the "sim" server and user agent, the account encrypt key, a
		/// 5-second timeout and non-POST mode, and registers with Manager last so the request is
		/// fully configured when added.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildJoinCancel.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildJoinCancelRequest Create()
		{
			return new GuildJoinCancelRequest();
		}

		public static GuildJoinCancelRequest Create(int	id)
		{
			return new GuildJoinCancelRequest(id);
		}

		/// <summary>
		/// The guild id is the only field, written as a decimal string.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
		}
		
		/// <summary>
		/// Returns the parsed GuildJoinCancelResponse after mirroring its res_code and msg into
		/// ResCode and ErrMsg.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildJoinCancelResponse	res		= new GuildJoinCancelResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildJoinCancelResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// A null reader returns at once; otherwise tokens are read up to ObjectEnd, ObjectBegin is
		/// skipped, and each other token is treated as a key.
		/// </summary>
		public GuildJoinCancelResponse(Reader __reader)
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
