/*
 * Holds the guild info being edited and the leader flag, both passed to the edit view when it is
 * created.
 */
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Setting
{
	public class Model
	{
		public Peltevex.Http.Guild.SCInfo info;

		public bool isLeader;
	}
}
