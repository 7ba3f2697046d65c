/*
 * Parses a challenge task prize with no keys of its own: every key is passed to the SCPrize
 * parser.
 */
namespace Peltevex.Http.ChallengeTask
{
	/// <summary>
	/// 挑戦状報酬
	/// </summary>
	public class SCChallengeTaskPrize: Peltevex.Http.Prize.SCPrize
	{
		public SCChallengeTaskPrize () {
		}

		/// <summary>
		/// The base class's parameterless constructor runs first, then this loop reads the object
		/// and sends each key to the override below.
		/// </summary>
		public SCChallengeTaskPrize (TALVORA.Common.Json.Reader __reader)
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

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
			    // The only case is default, so all key handling, including skipping unknown keys,
			    // is left to SCPrize.
			    default:
				{
					base.__parseResponse(__key, __reader);
					break;
				}
			}
		}
	}
}
