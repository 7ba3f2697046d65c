//n3_419_GuildCreate.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルド作成
	/// </summary>
	public class GuildCreateRequest : TALVORA.Http.Request
	{
		public string		name;	///< ギルド名
		public string		comment;	///< ギルド説明
		public int		style;	///< ギルドスタイル
		public int		entry;	///< 入団条件

		private GuildCreateRequest()
		{
			Setting();
		}

		/// <summary>
		/// Assigns the four fields before Setting() registers the request with Manager.
		/// </summary>
		private GuildCreateRequest(string	name,string	comment,int	style,int	entry)
		{
			this.name = name;
			this.comment = comment;
			this.style = style;
			this.entry = entry;

			Setting();
		}

		/// <summary>
		/// Targets GuildCreate.do on the "sim" server with the account encrypt key, a 5-second
		/// timeout and a non-POST request, then adds this instance to Manager.
		/// </summary>
		private void Setting()
		{
			Url			= "GuildCreate.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		public static GuildCreateRequest Create()
		{
			return new GuildCreateRequest();
		}

		public static GuildCreateRequest Create(string	name,string	comment,int	style,int	entry)
		{
			return new GuildCreateRequest(name,comment,style,entry);
		}

		/// <summary>
		/// Unlike GuildInfoSetRequest, no guild id is sent; only name, comment and the two integer
		/// settings as decimal strings.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("name",name);
			__hc.AddField("comment",comment);
			__hc.AddField("style",style.ToString());
			__hc.AddField("entry",entry.ToString());
		}
		
		/// <summary>
		/// Builds a GuildCreateResponse over the raw text and mirrors its res_code and msg into
		/// ResCode and ErrMsg.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildCreateResponse	res		= new GuildCreateResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}

	public class GuildCreateResponse : GuildResponse
	{
		/// <summary>
		/// A null reader yields an empty response, with no code or message set. The guild keys
		/// are parsed by GuildResponse, through the default branch below.
		/// </summary>
		public GuildCreateResponse(Reader __reader) : base(null)
		{
			if( __reader == null ){ return; }

			// Same key loop as the other guild responses: skip ObjectBegin, stop at ObjectEnd,
			// dispatch every other token as a key.
			while( true ){
				Token	token = __reader.GetToken();
				if( token.type == Token.Type.ObjectBegin ){ continue; }
				else if( token.type == Token.Type.ObjectEnd ){ break; }

				__parseResponse( token.GetString(), __reader );
			}
		}
		
		/// <summary>
		/// Overrides with an empty switch, so every key falls through to
		/// GuildResponse.__parseResponse.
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
