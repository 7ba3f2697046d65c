/*
 * Handed back to the previous scene; members is set only after a successful leader change.
 */
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.LeaderSet
{
	/// <summary>
	/// リザルトクラス
	/// </summary>
	public class Result
	{
	    public SCMemberData[] members;
	}
}
