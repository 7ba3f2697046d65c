using System.Linq;
using TALVORA.Http;
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild {
	/// <summary>
	/// Guild Model.
	/// </summary>
	public class Model {
		// Guild. Tutorial.
		public Peltevex.Http.Tutorial.SCInGameTutorial igt = null;
		public Peltevex.Http.Tutorial.SCInGameTutorial igts = null;
		public Peltevex.Http.Tutorial.SCInGameTutorial igtc = null;
		// Guild. Out.Tuorial.
		public Peltevex.Http.Tutorial.SCInGameTutorial igto = null;
		// Guild.OriginalProgress
		public string prg = "001";

		/// <summary>
		/// Set only by Initialize and reset by Clear, so code can tell a loaded model from one that
		/// was never fetched or was cleared.
		/// </summary>
		private bool initialized = false;
		/// <summary>
		/// Raw state code; IsJoined treats 1, 4 and 5 as joined and every other value, including
		/// the initial 0, as not joined.
		/// </summary>
		private int state = 0;

		// ログ.
		private SCLog log = null;
		// レポート
		private SCReport report = null;
		// シンボル候補.
		private SCSymbol symbol = null;
		// メンバー.
		private SCMember member = null;
		// 申請者一覧.
		private SCMember applicant = null;
		// 申請者アバター候補.
		private SCAvator avator = null;
		// Guild Info
		private SCInfo info = null;
		// Guild Lists
		private SCGuild join = null;
		// Activity
		private SCActivity activity = null;

		/// <summary>
		/// 初期化済か.
		/// </summary>
		public bool Initialized {
			get { return initialized; }
		}

		/// <summary>
		/// State.
		/// </summary>
		public int State {
			get {return state;}
		}

		/// <summary>
		/// ギルド加入済か.
		/// </summary>
		public bool IsJoined {
			get {
				switch(state){
				case 1:
				case 4:
				case 5:
					return true;
				default:
					return false;
				}
			}
		}

		/// <summary>
		/// 名前.
		/// </summary>
		public string Name {
			get {
				if (info == null) {
					return null;
				}
				return info.name;
			}
		}

		/// <summary>
		/// 最新のレポートメッセージ.
		/// </summary>
		public string CurReportMsg {
			get {
				// Only the first entry is read as the latest report, so the report array is
				// expected to arrive newest first.
				if (report == null || report.data == null || report.data.Length <= 0 || report.data[0] == null)
				{
					return null;
				}
				return report.data[0].msg;
			}
		}

		/// <summary>
		/// シンボルID.
		/// </summary>
		public int Symbol {
			get {
				if (symbol == null) {
					return 0;
				}
				return symbol.id;
			}
		}

		/// <summary>
		/// 候補シンボルリスト.
		/// </summary>
		public int[] SymbolList {
			get {
				if (symbol == null) {
					return null;
				}
				return symbol.list;
			}
		}

		/// <summary>
		/// アバターID.
		/// </summary>
		public int Avator {
			get {
				if (avator == null) {
					return 0;
				}
				return avator.id;
			}
		}

		/// <summary>
		/// 候補アバターリスト.
		/// </summary>
		public int[] AvatorList {
			get {
				if (avator == null) {
					return null;
				}
				return avator.list;
			}
		}

		/// <summary>
		/// Activities.
		/// </summary>
		public string[] Activities {
			get {
				if (activity == null) {
					return null;
				}
				return activity.data;
			}
		}

		/// <summary>
		/// Guild Joins.
		/// </summary>
		public SCGuildData[] Joins {
			get {
				if (join == null) {
					return null;
				}
				return join.data;
			}
		}

		/// <summary>
		/// ギルドログ.
		/// </summary>
		public SCLogData[] Logs {
			get {
				if (log == null) {
					return null;
				}
				return log.data;
			}
		}

		/// <summary>
		/// ギルド運営レポート.
		/// </summary>
		public SCReportData[] Reports {
			get {
				if (report == null) {
					return null;
				}
				return report.data;
			}
		}

		/// <summary>
		/// リーダーか.
		/// </summary>
		public bool IsLeader {
			get {
				if (member == null || member.data == null) {
					return false;
				}

				var selfId = Static.UserID;
				// The player counts as leader only when their own entry in the member list has
				// position 2; AddMember gives new members position 1.
				return System.Array.Exists(member.data, t => t.user_id == selfId && t.position == 2);
			}
		}

		/// <summary>
		/// メンバー.
		/// </summary>
		public SCMemberData[] Members {
			get {
				if (member == null || member.data == null) {
					return null;
				}
				return member.data;
			}
		}

		/// <summary>
		/// メンバー数.
		/// </summary>
		public int MemberNum {
			get {
				if (Members == null) {
					return 0;
				}
				return Members.Length;
			}
		}

		/// <summary>
		/// アクティブメンバー.
		/// </summary>
		public SCMemberData[] ActiveMembers {
			get {
				var list = Members;
				if (list == null) {
					return null;
				}
				// Returns a new array sorted by last login, latest first, and leaves the stored
				// member order unchanged.
				return list.OrderByDescending(t => t.login_ts).ToArray();
			}
		}

		/// <summary>
		/// 申請者.
		/// </summary>
		public SCMemberData[] Applicants {
			get {
				if (applicant == null || applicant.data == null) {
					return null;
				}
				return applicant.data;
			}
		}

		/// <summary>
		/// 申請者数.
		/// </summary>
		public int ApplicantNum {
			get {
				if (Applicants == null) {
					return 0;
				}
				return Applicants.Length;
			}
		}

		/// <summary>
		/// Guild Information.
		/// </summary>
		public SCInfo Info {
			get { return info; }
		}

		/// <summary>
		/// ログが更新済か.
		/// </summary>
		public bool IsUpdateLog {
			get {
				if (log == null) {
					return false;
				}
				return log.is_new;
			}
			set {
				if (log == null) {
					return;
				}
				log.is_new = value;
			}
		}

		/// <summary>
		/// ギルド錬金レポートが更新済か.
		/// </summary>
		public bool IsUpdateReport {
			get {
				if (report == null) {
					return false;
				}
				return report.is_new;
			}
			set {
				if (report == null) {
					return;
				}
				report.is_new = value;
			}
		}

		/// <summary>
		/// 検索した申請者が新規か.
		/// </summary>
		public int NewApplicantNum {
			// Counts the applicants whose is_new flag is set, and returns 0 when there is no
			// applicant list.
			get {
				if (Applicants == null) {
					return 0;
				}
				var num = 0;
				for (var i = 0; i < Applicants.Length; i++) {
					if (Applicants[i].is_new) {
						num++;
					}
				}
				return num;
			}
		}


		/// <summary>
		/// ギルド情報が更新済か.
		/// </summary>
		public bool IsUpdateInfo {
			get {
				if (Info == null) {
					return false;
				}
				return Info.is_new;
			}
		}

		/// <summary>
		/// 検索したメンバーが新規か.
		/// </summary>
		public int NewMemberNum {
			get {
				if (Members == null) {
					return 0;
				}
				var num = 0;
				for (var i = 0; i < Members.Length; i++) {
					if (Members[i].is_new) {
						num++;
					}
				}
				return num;
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="state">ギルドの状態.</param>
		/// <param name="log">ギルドログ.</param>
		/// <param name="report">ギルド運営レポート.</param>
		/// <param name="symbol">候補シンボルリスト.</param>
		/// <param name="member">メンバー一覧.</param>
		/// <param name="applicant">申請者一覧.</param>
		/// <param name="avator">候補アバターリスト.</param>
		/// <param name="info">Guild.</param>
		public void Initialize(
			int state,
			SCLog log = null,
			SCReport report = null,
			SCSymbol symbol = null,
			SCMember member = null,
			SCMember applicant = null,
			SCAvator avator = null,
			SCInfo info = null,
			SCGuild join = null,
			SCActivity activity = null
		) {
			// All ten fields are replaced together, so any argument left out becomes null rather
			// than keeping its earlier value.
			this.state = state;
			this.log = log;
			this.report = report;
			this.symbol = symbol;
			this.member = member;
			this.applicant = applicant;
			this.avator = avator;
			this.info = info;
			this.join = join;
			this.activity = activity;

			// 加入していなければギルドID自体を消す
			if (!IsJoined)
			{
				Static.GuildID = 0;
			}

			initialized = true;
		}

		/// <summary>
		/// ギルドの状態を更新.
		/// </summary>
		/// <param name="state">State.</param>
		public void UpdateState(int state) {
			this.state = state;
		}

		/// <summary>
		/// ギルド運営レポートを更新.
		/// </summary>
		/// <param name="report">Report.</param>
		public void UpdateReport(SCReport report) {
			this.report = report;
		}

		/// <summary>
		/// 廃止.
		/// </summary>
		public void Clear() {
			// State 0 is not a joined state, so after Clear IsJoined is false and the Scene's
			// Connect will fetch again.
			this.state = 0;

			this.log = null;
			this.report = null;
			this.symbol = null;
			this.member = null;
			this.applicant = null;
			this.avator = null;
			this.info = null;
			this.join = null;
			this.activity = null;

			this.initialized = false;
		}

		/// <summary>
		/// メンバー検索.
		/// </summary>
		/// <returns>The member.</returns>
		/// <param name="userId">User identifier.</param>
		public SCMemberData FindMember(int userId) {
			// When no member list is loaded, Members is null and null is returned.
			if (Members == null) {
				return null;
			}
			return System.Array.Find(Members, t => t.user_id == userId);
		}

		/// <summary>
		/// メンバー追加.
		/// </summary>
		/// <param name="no"></param>
		/// <param name="userId">User identifier.</param>
		/// <param name="name">Name.</param>
		/// <param name="avatorId">Avator identifier.</param>
		public void AddMember (int no, int userId, string name, int avatorId) {
			// The new member has an empty comment, login time 0 and position 1, and is flagged new
			// so NewMemberNum counts it.
			var member = new SCMemberData ();
			member.no = no;
			member.user_id = userId;
			member.name = name;
			member.comment = string.Empty;
			member.login_ts = 0;
			member.is_new = true;
			member.avator_id = avatorId;
			member.position = 1;
			AddMember(member);
		}

		/// <summary>
		/// メンバー追加.
		/// </summary>
		/// <param name="member">Member.</param>
		private void AddMember (SCMemberData member) {
			if (this.member == null) {
				this.member = new SCMember ();
			}
			if (this.member.data == null) {
				this.member.data = new SCMemberData[0];
			}
			// The array grows by one element on each call and the member is written into the last
			// slot.
			System.Array.Resize (ref this.member.data, this.member.data.Length + 1);
			this.member.data [this.member.data.Length - 1] = member;
		}
	}
}
