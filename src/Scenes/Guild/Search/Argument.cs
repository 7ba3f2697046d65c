using Peltevex.Common.Scene;
using Peltevex.Http.Guild;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Guild.Search {
	/// <summary>
	/// Guild. Search. Argument.
	/// </summary>
	public class Argument{
		/// <summary>
		/// Guild candidates.
		/// </summary>
		public SCGuildData[] joins;
    	/// <summary>
    	/// Tutorial.
    	/// </summary>
    	public SCInGameTutorial igt;

		/// <summary>
		/// Guild. Search. Argument.
		/// </summary>
		/// <param name="joins">加入申請履歴</param>
        /// <param name="igt">チュートリアル</param>
		public Argument (SCGuildData[] joins, SCInGameTutorial igt){
			// Both values are stored as given and are not checked for null.
			this.joins = joins;
            this.igt = igt;
		}
	}
}
