//n3_418_GuildInfoSet.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド設定補足
	/// </summary>
	public class GuildInfoSetRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID
		public string		name;	///< ギルド名
		public string		comment;	///< ギルド説明
		public int		style;	///< ギルドスタイル
		public int		entry;	///< 入団条件

		private GuildInfoSetRequest()
		{
			Setting();
		}

		/// <summary>
		/// Stores the five values, then calls Setting(), which registers the request with Manager.
		/// </summary>
		private GuildInfoSetRequest(int	id,string	name,string	comment,int	style,int	entry)
		{
			this.id = id;
			this.name = name;
			this.comment = comment;
			this.style = style;
			this.entry = entry;

			Setting();
		}

		/// <summary>
		/// Shared by both constructors: points the request at GuildInfoSet.do on the "sim" server
		/// root and user agent, uses the account encrypt key, a 5-second timeout and a non-POST
		/// request, then registers it.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildInfoSet.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildInfoSetRequest Create()
		{
			return new GuildInfoSetRequest();
		}

		public static GuildInfoSetRequest Create(int	id,string	name,string	comment,int	style,int	entry)
		{
			return new GuildInfoSetRequest(id,name,comment,style,entry);
		}

		/// <summary>
		/// Sends five fields; the integers are written with ToString (style 2 becomes "2"), while
		/// name and comment are passed as they are.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
			__hc.AddField("name",name);
			__hc.AddField("comment",comment);
			__hc.AddField("style",style.ToString());
			__hc.AddField("entry",entry.ToString());
		}
		
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildInfoSetResponse	res		= new GuildInfoSetResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildInfoSetResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// Reads keys until the closing ObjectEnd token; ObjectBegin tokens are skipped, and any
		/// other token is taken as a key whose value __parseResponse reads from the same reader.
		/// </summary>
		public GuildInfoSetResponse(Reader __reader)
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
		/// No keys are handled here; each one goes to the base Response parser.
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
