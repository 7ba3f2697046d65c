/*
 * Input for the member list scene: members, guild id and the member cap, which the scene passes to
 * its model in ReceiveArgument.
 */
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Member
{
	/// <summary>
	/// シーンの引数
	/// </summary>
	public class Argument
	{
	    public SCMemberData[] members;
		public int guildId;
		public int memberMax;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public Argument(SCMemberData[] members, int guildId, int memberMax)
		{
			this.members = members;
			this.guildId = guildId;
			this.memberMax = memberMax;
		}
	}

}
