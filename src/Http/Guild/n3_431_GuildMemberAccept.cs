//n3_431_GuildMemberAccept.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルドメンバー受諾
	/// </summary>
	public class GuildMemberAcceptRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID
		public int		user_id;	///< ユーザID

		private GuildMemberAcceptRequest()
		{
			Setting();
		}

		/// <summary>
		/// Both ids are stored before Setting() configures the request and registers it.
		/// </summary>
		private GuildMemberAcceptRequest(int	id,int	user_id)
		{
			this.id = id;
			this.user_id = user_id;

			Setting();
		}

		/// <summary>
		/// Points at GuildMemberAccept.do on the "sim" server with the account encrypt key, a
		/// 5-second timeout and non-POST mode, then adds it to Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildMemberAccept.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildMemberAcceptRequest Create()
		{
			return new GuildMemberAcceptRequest();
		}

		public static GuildMemberAcceptRequest Create(int	id,int	user_id)
		{
			return new GuildMemberAcceptRequest(id,user_id);
		}

		/// <summary>
		/// Adds id and user_id as decimal strings, id first.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
			__hc.AddField("user_id",user_id.ToString());
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildMemberAcceptResponse	res		= new GuildMemberAcceptResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildMemberAcceptResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Stays null unless the response contains a "member" key.
		/// </summary>
		public SCMember		member;

		/// <summary>
		/// Stays null unless the response contains a "symbol" key.
		/// </summary>
		public SCSymbol		symbol;

		/// <summary>
		/// Reads keys up to ObjectEnd; member and symbol are filled in when their keys appear, in
		/// whatever order they arrive.
		/// </summary>
		public GuildMemberAcceptResponse(Reader __reader)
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
		/// The "member" and "symbol" values are built from the reader at its current position;
		/// every other key goes to the base parser.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch( __key ){
				case "member":
					member = new SCMember(__reader);
					break;

				case "symbol":
					symbol = new SCSymbol(__reader);
					break;

				default:
					base.__parseResponse( __key, __reader );
					break;
			}
		}
	}
}
