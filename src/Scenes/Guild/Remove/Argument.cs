using Peltevex.Common.Scene;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Remove {
	/// <summary>
	/// Carries the member list, guild ID and member limit into the Remove scene;
	/// Scene.ReceiveArgument copies them into its model.
	/// </summary>
	public class Argument {
		/// <summary>
		/// Guild memebrs.
		/// </summary>
		public SCMemberData[] members;
		/// <summary>
		/// Guild identifier.
		/// </summary>
		public int guildId;
		/// <summary>
		/// Max join member numbers.
		/// </summary>
		public int memberMax;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="members">ギルドメンバー</param>
		/// <param name="guildId">ギルド ID</param>
		/// <param name="memberMax">最大メンバー数</param>
		public Argument(SCMemberData[] members, int guildId, int memberMax) {
			this.members = members;
			this.guildId = guildId;
			this.memberMax = memberMax;
		}
	}
}
