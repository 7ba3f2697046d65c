/*
 * Sends a dbg/DbgTalk.do request with five integer parameters and parses the reply into a
 * DbgTalkResponse. Setting runs from every constructor and sets the endpoint, server, user agent,
 * an empty encryption key and a 5-second timeout, then passes the request to Manager.Add.
 */
namespace Peltevex.Http
{
namespace Dbg
{
	using TALVORA.Http;
	using TALVORA.Common.Json;

	public class DbgTalkRequest : TALVORA.Http.Request
	{
		public int topic;
		public int speak;
		public int select;
		public int talk_type;
		public int is_contract;


		private DbgTalkRequest()
		{
			Setting();
		}
		/// <summary>
		/// The values are stored before Setting, so they are already in place when Manager.Add
		/// receives the request.
		/// </summary>
		private DbgTalkRequest( int topic, int speak, int select, int talk_type, int is_contract)
		{
			this.topic = topic;
			this.speak = speak;
			this.select = select;
			this.talk_type = talk_type;
			this.is_contract = is_contract;

			this.Setting();
		}

		private void Setting()
		{
			this.Url = "dbg/DbgTalk.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey = string.Empty;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			TALVORA.Http.Manager.Add( this );
		}


		public static DbgTalkRequest Create()
		{
			return new DbgTalkRequest();
		}
		public static DbgTalkRequest Create( int topic, int speak, int select, int talk_type, int is_contract)
		{
			return new DbgTalkRequest( topic, speak, select, talk_type, is_contract);
		}


		/// <summary>
		/// Each integer is sent as its ToString text; with the parameterless Create all five are 0
		/// and go out as "0".
		/// </summary>
		protected override void SetupField( Connection __hc)
		{
			__hc.AddField( "topic", topic.ToString());
			__hc.AddField( "speak", speak.ToString());
			__hc.AddField( "select", select.ToString());
			__hc.AddField( "talk_type", talk_type.ToString());
			__hc.AddField( "is_contract", is_contract.ToString());

		}


		protected override TALVORA.Http.Response Parse( string __text)
		{
			TALVORA.Common.Json.Reader __json = new TALVORA.Common.Json.Reader( __text);
			DbgTalkResponse __res = new DbgTalkResponse( __json);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}
}
