/*
 * Carries everything the guild menu scene starts with: the current avatar and symbol with their
 * option lists, guild info, members and applicants. The tutorial data and prg are optional and
 * default to null.
 */
using Peltevex.Http.Guild;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Guild.Menu
{
	/// <summary>
	/// シーンの引数
	/// </summary>
	public class Argument
	{
	    public int avator;
		public int[] avatorList;
		public int symbol;
		public int[] symbolList;
		public SCMemberData[] members;
		public SCMemberData[] applicants;
		public SCInfo info;
		public SCInGameTutorial igt;
		public string prg;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public Argument(int avator, int[] avatorList, int symbol, int[] symbolList, SCInfo info, SCMemberData[] members, SCMemberData[] applicants, SCInGameTutorial igt = null, string prg = null)
		{
			this.avator = avator;
			this.avatorList = avatorList;
			this.symbol = symbol;
			this.symbolList = symbolList;
			this.info = info;
			this.members = members;
			this.applicants = applicants;
			this.igt = igt;
			this.prg = prg;
		}
	}

}
