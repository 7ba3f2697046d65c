/*
 * Returned to the previous scene through Scene.Manager.Back: the remaining applicants, plus the
 * new member and symbol after an accept.
 */
using Peltevex.Http.Guild;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Applicant
{
	public class Result
	{
		public SCMember         member;
		public SCMemberData[]   applicants;
		public SCSymbol		symbol;
	}
}
