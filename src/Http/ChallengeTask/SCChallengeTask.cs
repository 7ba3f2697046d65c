/*
 * Parses one challenge task: id, title, prize, state, numer and denom progress, transition info
 * and url, each read into a field by key, with unknown keys skipped. index and sortState are extra
 * fields that the parser never sets.
 */
namespace Peltevex.Http.ChallengeTask
{
	/// <summary>
	/// 挑戦状
	/// </summary>
	public class SCChallengeTask
	{
		/// <summary>
		/// 挑戦状ID(ソート順)
		/// </summary>
		public int id;

		/// <summary>
		/// 挑戦状名
		/// </summary>
		public string title;

		/// <summary>
		/// 報酬
		/// </summary>
		public SCChallengeTaskPrize prize;

		/// <summary>
		/// 状態(0:作業中 1:クリア済(報酬未受取り) 2:受け取り済)
		/// </summary>
		public int state;
		/// <summary>
		/// These three constants name the state values the parser stores as plain ints: 0, 1 and 2.
		/// </summary>
		public const int STATE_PROGRESS = 0;	// 作業中
		public const int STATE_ACHIEVE = 1;		// クリア済(報酬未受取り)
		public const int STATE_RECEIVED = 2;	// 受け取り済

		/// <summary>
		/// 進捗分子
		/// </summary>
		public int numer;

		/// <summary>
		/// 到達値分母
		/// </summary>
		public int denom;

		/// <summary>
		/// 画面遷移情報
		/// </summary>
		public Peltevex.Http.Game.SCTransition trns;

		/// <summary>
		/// WebViewを起動するURL(null指定のとき何も行わない)
		/// </summary>
		public string url;

		/// <summary>
		/// Not read from JSON, so it is 0 after parsing unless code assigns it later.
		/// </summary>
		public int index;

		/// <summary>
		/// Not read from JSON either, so it stays 0 after parsing until assigned.
		/// </summary>
		public int sortState;

		public SCChallengeTask () {
		}

		public SCChallengeTask (TALVORA.Common.Json.Reader __reader)
		{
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

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
			    /// <summary>
			    /// 挑戦状ID(ソート順)
			    /// </summary>
			    case "id":
				{
					id = __reader.GetToken().Int;
					break;
				}
			    case "title":
				{
					title = __reader.GetToken().String;
					break;
				}
			    case "prize":
				{
					// SCChallengeTaskPrize runs its own key loop on the reader and passes every
					// key to SCPrize's parser.
					prize = new SCChallengeTaskPrize(__reader);
					break;
				}
			    /// <summary>
			    /// 状態(0:作業中 1:クリア済(報酬未受取り) 2:受け取り済)
			    /// </summary>
			    case "state":
				{
					state = __reader.GetToken().Int;
					break;
				}
			    case "numer":
				{
					// numer and denom are stored separately as a progress pair, e.g. numer 3 with
					// denom 5, and nothing here divides them.
					numer = __reader.GetToken().Int;
					break;
				}
			    case "denom":
				{
					denom = __reader.GetToken().Int;
					break;
				}
			    case "trns":
				{
					// SCTransition is given the reader and must consume the whole trns value so
					// the next key lines up.
					trns = new Peltevex.Http.Game.SCTransition(__reader);
					break;
				}
			    case "url":
				{
					url = __reader.GetToken().String;
					break;
				}
			    default:
				{
					// Unknown keys are skipped whole, keeping the reader on key tokens.
					__reader.SkipValue();
					break;
				}
			}
		}
	}
}
