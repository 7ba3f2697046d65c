/*
 * Carries a guild's member list, its id and its member limit into the leader-selection scene.
 */
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.LeaderSet
{
	public class Argument
	{
		public SCMemberData[]			members;
		public int						guildId;
		public int						memberMax;

		public Argument(
			SCMemberData[]			members,
			int						guildId,
			int						memberMax )
		{
			this.members		= members;
			this.guildId		= guildId;
			this.memberMax	= memberMax;
		}
	}
}
