/*
 * Holds the ChallengeTaskReceive.do reply: clear text and image strings, one SCChallengeTask and
 * one SCChallengeTaskCategory. Each nested object is parsed on the shared reader, and other keys
 * go to the base Response parser.
 */
namespace Peltevex.Http.ChallengeTask
{
	/// <summary>
	/// 報酬受け取り
	/// </summary>
	public class ChallengeTaskReceiveResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// クリアセリフ文（該当なしの場合はnull）
		/// </summary>
		public string txt_clear;

		/// <summary>
		/// クリアイメージ（該当なしの場合はnull）
		/// </summary>
		public string img_clear;

		/// <summary>
		/// 挑戦状
		/// </summary>
		public SCChallengeTask task;

		/// <summary>
		/// 挑戦状カテゴリ
		/// </summary>
		public SCChallengeTaskCategory category;

		public ChallengeTaskReceiveResponse (TALVORA.Common.Json.Reader __reader) {
			if (__reader == null) {
				return ;
			}
			for (;;)
			{
				var key = __reader.GetToken();
				if (key.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				} else
				if (key.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				__parseResponse(key.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
			    /// <summary>
			    /// クリアセリフ文（該当なしの場合はnull）
			    /// </summary>
			    case "txt_clear":
				{
					// The value is read with String, and a missing key leaves txt_clear null.
					txt_clear = __reader.GetToken().String;
					break;
				}
			    /// <summary>
			    /// クリアイメージ（該当なしの場合はnull）
			    /// </summary>
			    case "img_clear":
				{
					img_clear = __reader.GetToken().String;
					break;
				}
			    /// <summary>
			    /// 挑戦状
			    /// </summary>
			    case "task":
				{
					// SCChallengeTask is given the reader before the value's opening token is
					// read, and its loop skips that ObjectBegin.
					task = new SCChallengeTask(__reader);
					break;
				}
			    /// <summary>
			    /// 挑戦状カテゴリ
			    /// </summary>
			    case "category":
				{
					category = new SCChallengeTaskCategory(__reader);
					break;
				}
			    default:
				{
					// Keys not listed here go to Response.__parseResponse.
					base.__parseResponse(__key, __reader);
					break;
				}
			}
		}
	}
}
