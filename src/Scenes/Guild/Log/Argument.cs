/*
 * Carries the guild log entries and guild id into the log scene, which copies both into its model.
 */
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Log
{

	/// <summary>
	/// シーンの引数
	/// </summary>
	public class Argument
	{
	    public SCLogData[] logs;
		public int guildId;

		public Argument(SCLogData[] logs, int guildId)
		{
			this.logs = logs;
			this.guildId = guildId;
		}

	}

}
