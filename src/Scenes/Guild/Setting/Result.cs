/*
 * Returned to the previous scene after a successful edit.
 */
using Peltevex.Http.Guild;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Guild.Setting
{
	public class Result
	{
		public Peltevex.Http.Guild.SCInfo info;

		/// <summary>
		/// Keeps the reference and overwrites name, comment, style and entry in place. Every holder
		/// of the same SCInfo sees the change.
		/// </summary>
		public void Setup(SCInfo info, string name, string desc, int style, int entry)
		{
			this.info = info;
			info.name = name;
			info.comment = desc;
			info.style = style;
			info.entry = entry;
		}
    }
}
