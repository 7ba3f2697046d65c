//n3_430_GuildMemberRemove.cs

#pragma warning disable 108
using UnityEngine;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.Guild
{
	/// <summary>
	/// ギルドメンバー解雇
	/// </summary>
	public class GuildMemberRemoveRequest : TALVORA.Http.Request
	{
		public int		id;	///< ギルドID
		public int		user_id;	///< ユーザID

		private GuildMemberRemoveRequest()
		{
			Setting();
		}

		/// <summary>
		/// Fields are assigned before Setting() runs, so the request is already filled in when
		/// Setting() hands it to Manager.Add.
		/// </summary>
		private GuildMemberRemoveRequest(int	id,int	user_id)
		{
			this.id = id;
			this.user_id = user_id;

			Setting();
		}

		private void Setting()
		{
			Url			= "GuildMemberRemove.do";
			Server		= TALVORA.Http.Manager.ServerRoot[ "sim" ];
			UserAgent	= TALVORA.Http.Manager.UserAgent[ "sim" ];
			EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime	= 5f;
			IsPostMethod= false;

			// 管理クラスに登録
			TALVORA.Http.Manager.Add( this );
		}

		/// <summary>
		/// The parameterless factory leaves id and user_id at 0, and SetupField then sends them as
		/// "0".
		/// </summary>
		public static GuildMemberRemoveRequest Create()
		{
			return new GuildMemberRemoveRequest();
		}

		public static GuildMemberRemoveRequest Create(int	id,int	user_id)
		{
			return new GuildMemberRemoveRequest(id,user_id);
		}

		/// <summary>
		/// Sends id before user_id, each as a decimal string.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("id",id.ToString());
			__hc.AddField("user_id",user_id.ToString());
		}
		
		/// <summary>
		/// Copies the response's res_code and msg onto this request's ResCode and ErrMsg before
		/// returning it, so callers can read the outcome from either object.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			Reader						reader	= new Reader( __text );
			GuildMemberRemoveResponse	res		= new GuildMemberRemoveResponse( reader );

			ResCode	= res.res_code;
			ErrMsg	= res.msg;

			return res;
		}
	}
}
