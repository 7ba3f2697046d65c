/*
 * Carries the guild info and leader flag into the setting scene; Scene.ReceiveArgument copies both
 * into the model.
 */
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Setting
{
	public class Argument
	{
		public SCInfo info;

		public bool isLeader;

		public Argument(SCInfo info, bool isLeader)
		{
			this.info = info;
			this.isLeader = isLeader;
		}
	}
}
