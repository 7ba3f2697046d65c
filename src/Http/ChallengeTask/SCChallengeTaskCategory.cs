/*
 * Parses a challenge task category: a title, an image URL and an array of SCChallengeTask, each
 * built on the shared reader, with unknown keys skipped.
 */
namespace Peltevex.Http.ChallengeTask
{
	/// <summary>
	/// 挑戦状カテゴリ
	/// </summary>
	public class SCChallengeTaskCategory
	{
		/// <summary>
		/// タイトル
		/// </summary>
		public string title;

		/// <summary>
		/// イメージURL
		/// </summary>
		public string img;

		/// <summary>
		/// 挑戦状リスト
		/// </summary>
		public SCChallengeTask[] list;

		public SCChallengeTaskCategory () {
		}

		/// <summary>
		/// A null reader gives a category whose list is null.
		/// </summary>
		public SCChallengeTaskCategory (TALVORA.Common.Json.Reader __reader)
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
			    /// タイトル
			    /// </summary>
			    case "title":
				{
					title = __reader.GetToken().String;
					break;
				}
			    /// <summary>
			    /// イメージURL
			    /// </summary>
			    case "img":
				{
					img = __reader.GetToken().String;
					break;
				}
			    /// <summary>
			    /// 挑戦状リスト
			    /// </summary>
			    case "list":
				{
					// list is filled only from an array value, and ArrayEnd, None or a scalar
					// leave it null.
					var token = __reader.GetToken();
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
					{
						break;
					}
					else
					if (token.type == TALVORA.Common.Json.Token.Type.None)
					{
					}
					else
					if (token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{
						var array = new System.Collections.Generic.List<SCChallengeTask>();
						for (;;)
						{
							token = __reader.GetToken();
							if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							else
							if (token.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}
							else
							if (token.type == TALVORA.Common.Json.Token.Type.Null)
							{
								array.Add(null);
							}
							else
							{
								// Each non-null element becomes a SCChallengeTask that reads
								// through that element's closing ObjectEnd.
								array.Add(new SCChallengeTask(__reader));
							}
						}
						// Element order follows the JSON array, and null elements stay null, so
						// callers indexing list must handle null entries.
						list = array.ToArray();
					}
					break;
				}
			    default:
				{
					__reader.SkipValue();
					break;
				}
			}
		}
	}
}
