using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Remove {
	/// <summary>
	/// Guild scene result.
	/// </summary>
	public class Result {
		/// <summary>
		/// Guild memebrs.
		/// </summary>
		public SCMember member;
		/// <summary>
		/// Symbol candidates.
		/// </summary>
		public SCSymbol symbol;
	}
}
