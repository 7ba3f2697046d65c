/*
 * Carries the applicant list, guild id and member cap into the applicant scene, where
 * Scene.ReceiveArgument copies them into the model.
 */
using Peltevex.Http.Guild;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Applicant
{
	public class Argument
	{
		public SCMemberData[]	applicants;
		public int				guildId;
		public int				memberMax;

		public Argument(SCMemberData[] applicants, int guildId, int memberMax)
		{
			this.applicants	= applicants;
			this.guildId	= guildId;
			this.memberMax	= memberMax;
		}
	}
}
