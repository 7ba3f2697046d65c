/*
 * Holds the ChallengeTask.do reply, which is a single SCChallengeTaskCategory with its task list;
 * every other key goes to the base Response parser.
 */
namespace Peltevex.Http.ChallengeTask
{
	/// <summary>
	/// の取得
	/// </summary>
	public class ChallengeTaskResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// 挑戦状カテゴリ
		/// </summary>
		public SCChallengeTaskCategory category;

		public ChallengeTaskResponse (TALVORA.Common.Json.Reader __reader) {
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
			    /// 挑戦状カテゴリ
			    /// </summary>
			    case "category":
				{
					// The category constructor reads the whole nested object, including its list
					// array, before the next key.
					category = new SCChallengeTaskCategory(__reader);
					break;
				}
			    default:
				{
					base.__parseResponse(__key, __reader);
					break;
				}
			}
		}
	}
}
