using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Drama
{
	/// <summary>
	/// Argument.
	/// </summary>
	public class Argument
	{
		/// <summary>
		/// path.
		/// </summary>
		public string path;
		/// <summary>
		/// nextId.
		/// </summary>
		public string nextId;
		/// <summary>
		/// nextAttr.
		/// </summary>
		public Peltevex.Sys.Scene.Attribute nextAttr;
		/// <summary>
		/// questId.
		/// </summary>
		public int questId;

		/// <summary>
		/// Only path is required; nextId, nextAttr and questId default to "no follow-up scene" and
		/// "not a quest".
		/// </summary>
		public Argument(string path, string nextId = null, Peltevex.Sys.Scene.Attribute nextAttr = null, int questId = 0)
		{
			this.path = path;
			this.nextId = nextId;
			this.nextAttr = nextAttr;
			this.questId = questId;
		}
	}
}
