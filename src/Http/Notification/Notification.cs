/*
 * Sends the Notification.do request and parses its reply into a list of notification records. A
 * request can only be obtained through Create. Construction sets the endpoint, server, user agent,
 * key, timeout and GET method, and registers the request with TALVORA.Http.Manager in the same
 * step. SetupField adds type as a field on the connection. Parse turns the reply text into a
 * NotificationResponse and copies its res_code and msg onto the request.
 */
using System;
using System.Collections.Generic;
using System.Text;



namespace Peltevex.Http.Notification
{
	public class NotificationRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// Stays 0 when the parameterless Create is used, so the field then carries "0".
		/// </summary>
		public			int					type;

		/// <summary>
		/// The constructors are private, so Create is the only entry point.
		/// </summary>
		private	NotificationRequest() { Setting(); }

		private	NotificationRequest(int type)
		{
			this.type	= type;
			Setting();
		}

		/// <summary>
		/// Both constructors call this after type is set, so the request is fully configured before
		/// Manager.Add registers it. Server and user agent come from the "sim" entries, and
		/// TimeoutTime is 5f.
		/// </summary>
		private void Setting()
		{
			Url				= "Notification.do";
			Server			= TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent		= TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey		= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime		= 5f;
			IsPostMethod	= false;

			// Registration is part of construction, so each Create call adds another request to
			// the manager.
			TALVORA.Http.Manager.Add(this);
		}

#region Static Method
		public	static NotificationRequest	Create()							{ return new NotificationRequest(			); }
		/// <summary>
		/// For example, Create(2) leads SetupField to add type with the value "2".
		/// </summary>
		public	static NotificationRequest	Create(int type)					{ return new NotificationRequest(type		); }
#endregion Static Method

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("type", type.ToString());
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader	r = new TALVORA.Common.Json.Reader( __text );
			NotificationResponse		t = new NotificationResponse( r );
			// After these two assignments, ResCode and ErrMsg on the request mirror the parsed
			// response, whatever res_code and msg it holds.
			base.ResCode = ( t.res_code );
			base.ErrMsg = ( t.msg );
			return t;
		}
	}

	public class NotificationResponse : TALVORA.Http.Response
	{
		public SCNotification[]	notifications  ; //Notification情報

        public NotificationResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		/// <summary>
		/// Only notifications is handled here; every other key is passed to the
		/// TALVORA.Http.Response parser.
		/// </summary>
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "notifications": //Notification情報
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						// A non-array value leaves notifications null, while [] gives an empty
						// array.
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<SCNotification> __list = new List<SCNotification>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								// Null entries are kept, so indexes line up with the JSON.
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new SCNotification(__reader));
							}
							notifications = __list.ToArray();
						}
					}
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}

	/// <summary>
	/// One notification entry. Every field is a scalar read from a single token, and end_ts is read
	/// as a long.
	/// </summary>
	public class SCNotification
	{
		public int			type           ; //Notificationタイプ
		public string		img            ; //イラスト
		public int			value          ; //値
		public bool			is_active     ; //有効
		public bool			is_event     ; //イベント購入
		public string		message        ; //文言
		public long			end_ts         ; //表示の有効期限

        public SCNotification() { }
        public SCNotification(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "type": //Notificationタイプ
					type = __reader.GetToken().Int;
					break;
				case "img": //イラスト
					img = __reader.GetToken().String;
					break;
				case "value": //値
					value = __reader.GetToken().Int;
					break;
				case "is_active": //有効
					is_active = __reader.GetToken().Bool;
					break;
				case "is_event": //イベント購入
					is_event = __reader.GetToken().Bool;
					break;
				case "message": //文言
					message = __reader.GetToken().String;
					break;
				case "end_ts": //表示の有効期限
					end_ts = __reader.GetToken().Long;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
}
