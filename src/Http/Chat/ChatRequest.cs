/*
 * Builds the chat/Chat.do request on the "chat" server, sending category, channel and message as
 * fields, and parses the reply into a ChatResponse, copying the result code and message onto the
 * request.
 */
namespace Peltevex.Http.Chat
{
	/// <summary>
	/// チャットメッセージ投稿
	/// </summary>
	public class ChatRequest : TALVORA.Http.Request
	{
		/// <summary>
		/// チャットメッセージのカテゴリ
		/// </summary>
		public string category;

		/// <summary>
		/// 投稿対象のチャンネルグループ
		/// </summary>
		public int channel;

		/// <summary>
		/// 投稿メッセージ
		/// </summary>
		public string message;

		private ChatRequest()
			{
				Setting();
			}

		private ChatRequest(string category, int channel, string message)
			{
				this.category = category;
				this.channel = channel;
				this.message = message;
				Setting();
			}

		private void Setting()
		{
			Url = "chat/Chat.do";

			// Unlike the "sim" requests, both the server root and the user agent are looked up
			// under "chat".
			Server = TALVORA.Http.Manager.ServerRoot["chat"];
			UserAgent = TALVORA.Http.Manager.UserAgent["chat"];

			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;

			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static ChatRequest Create()
		{
			return new ChatRequest();
		}

		/// <summary>
		/// The no-argument Create leaves category and message null and channel 0.
		/// </summary>
		public static ChatRequest Create(string category, int channel, string message)
		{
			return new ChatRequest(category, channel, message);
		}

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// The strings are passed to AddField as they are, with no conversion, while channel is
			// sent as decimal text.
			__hc.AddField("category", category);
			__hc.AddField("channel", channel.ToString());
			__hc.AddField("message", message);
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			var reader = new TALVORA.Common.Json.Reader(__text);
			var res = new ChatResponse(reader);
			ResCode = res.res_code;
			ErrMsg = res.msg;
			return res;
		}
	}
}
