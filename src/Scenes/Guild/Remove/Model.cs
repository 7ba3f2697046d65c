/*
 * Member-removal list model that sorts by join number, name or last login. The sort choice is kept
 * in the GuildRemoveSort preference, and the order in GuildRemoveOrder.
 */
using System.Collections.Generic;
using System.Linq;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http;
using Peltevex.Http.Guild;
using MemberView = Peltevex.Game.Guild.Member.View;

namespace Peltevex.Scenes.Guild.Remove {
	public class Model : Game.Guild.Member.Model {
		/// <summary>
		/// ソートの判別に利用する値.
		/// </summary>
		public enum Sort {
			Unknown = -1,
			Accept = 0,
			Name,
			LastLogintime
		}

		/// <summary>
		/// ソートに利用するリスト.
		/// </summary>
		public string[] sortItems = new [] {
			TALVORA.Text.Manager.GetText("guild_sort_accept"),
			TALVORA.Text.Manager.GetText("guild_sort_name"),
			TALVORA.Text.Manager.GetText("guild_sort_logintime")
		};

		/// <summary>
		/// ソートの判別に利用している値.
		/// </summary>
		private Sort sort = Sort.Unknown;

		/// <summary>
		/// ソートインデックス
		/// </summary>
		public Sort SortIndex {
			get {
				// The stored preference wins, and the cached value is only its default. Unknown
				// becomes Accept and is written back, so later reads get a valid index.
				sort = (Sort)Static.getPrefInt(Static.PrefKey.GuildRemoveSort, (int)sort);
				if (sort == Sort.Unknown) {
					sort = Sort.Accept;
					Static.setPrefInt(Static.PrefKey.GuildRemoveSort, (int)sort);
				}
				return sort;
			}
			set {
				if (sort != value) {
					sort = value;
					Static.setPrefInt(Static.PrefKey.GuildRemoveSort, (int)value);
				}
			}
		}

		/// <summary>
		/// ソートに利用されている名前
		/// </summary>
		public string SortName {
			// Enum values serve as indices: Accept 0, Name 1 and LastLogintime 2 map to the
			// sortItems entries in order.
			get {return sortItems[(int)SortIndex];}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="members">メンバー.</param>
		public void Initialize(SCMemberData[] members) {
			Initialize(members, Static.PrefKey.GuildRemoveOrder);
		}
		protected override IEnumerable<SCMemberData> _Sort(SCMemberData[] members) {
			IEnumerable<SCMemberData> _members = members;
			System.Func<SCMemberData, System.IComparable> _sort = _member =>
			{
				if (_members == null) return 0;
				switch ((int)SortIndex) {
					default: return 0;
					case (int)Sort.Accept: return _member.no;
					case (int)Sort.Name: return _member.name; 
					case (int)Sort.LastLogintime: return _member.login_ts;
				}
			};
			// Any other OrderIndex returns the members in their given order. The key depends on
			// SortIndex, which is read again for each member.
			if (OrderIndex == Model.Order.Ascend) {
				_members = _members.OrderBy(h => _sort(h));
			} else if (OrderIndex == Model.Order.Descend) {
				_members = _members.OrderByDescending(h => _sort(h));
			}
			return _members;
		}
	}
}
