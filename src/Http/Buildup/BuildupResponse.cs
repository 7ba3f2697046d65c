/*
 * Holds the Buildup.do reply: a finished tutorial id array, facility data, and five
 * SCInGameTutorial objects each under its own key. Each nested object is parsed by its own
 * constructor on the shared reader, and unlisted keys go to the base Response parser.
 */
namespace Peltevex.Http.Buildup
{
	/// <summary>
	/// 育成
	/// </summary>
	public class BuildupResponse : TALVORA.Http.Response
	{
		/// <summary>
		/// チュートリアル
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;

		/// <summary>
		/// 完了済チュートリアルID
		/// </summary>
		public int[] finished_tutorial_id;

		/// <summary>
		/// 施設情報
		/// </summary>
		public Peltevex.Http.Facility.SCFacility facility;

		/// <summary>
		/// スキルチュートリアル
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt_skill;

		/// <summary>
		/// 魔石チュートリアル
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt_maga;

		/// <summary>
		/// 契魔成長チュートリアル
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt_enhance;

		/// <summary>
		/// 契魔進化チュートリアル
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial igt_evo;

		/// <summary>
		/// Reads the reply key by key, and any tutorial key that is absent leaves its field null.
		/// </summary>
		public BuildupResponse (TALVORA.Common.Json.Reader __reader) {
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
			    /// チュートリアル
			    /// </summary>
			    case "igt":
				{
					// Nested constructor consumes the whole igt object before the next key is
					// read.
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				}
			    /// <summary>
			    /// 完了済チュートリアルID
			    /// </summary>
			    case "finished_tutorial_id":
				{
					// finished_tutorial_id is set only when the value is an array, and a JSON null
					// or another scalar is consumed and leaves it null.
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
						var array = new System.Collections.Generic.List<int>();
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
							{
								// Elements are read as Int with no null case, e.g. [1, 4] gives
								// {1, 4}.
								array.Add(token.Int);
							}
						}
						// An empty array [] gives a zero-length array, telling it apart from a
						// missing key (null).
						finished_tutorial_id = array.ToArray();
					}
					break;
				}
			    /// <summary>
			    /// 施設情報
			    /// </summary>
			    case "facility":
				{
					facility = new Peltevex.Http.Facility.SCFacility(__reader);
					break;
				}
			    /// <summary>
			    /// スキルチュートリアル
			    /// </summary>
			    case "igt_skill":
				{
					// igt_skill, igt_maga, igt_enhance and igt_evo are parsed the same way, each
					// from its own key.
					igt_skill = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				}
			    /// <summary>
			    /// 魔石チュートリアル
			    /// </summary>
			    case "igt_maga":
				{
					igt_maga = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				}
			    /// <summary>
			    /// 契魔成長チュートリアル
			    /// </summary>
			    case "igt_enhance":
				{
					igt_enhance = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				}
			    /// <summary>
			    /// 契魔進化チュートリアル
			    /// </summary>
			    case "igt_evo":
				{
					igt_evo = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				}
			    default:
				{
					// Unlisted keys fall through to the base Response parser.
					base.__parseResponse(__key, __reader);
					break;
				}
			}
		}
	}
}
