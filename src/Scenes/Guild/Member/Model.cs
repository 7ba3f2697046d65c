/*
 * Specialises the shared guild member model for the member list, which has four sort keys
 * including guild position. The chosen key is stored under GuildMemberSort and defaults to
 * Position on first use; the order is stored under GuildMemberOrder. SortName gives the localized
 * label, and _Sort orders the members for the base model.
 */
using System.Collections.Generic;
using System.Linq;
using Peltevex.Common;
using Peltevex.Http.Guild;
using System;

namespace Peltevex.Scenes.Guild.Member
{
	/// <summary>
	/// モデルクラス
	/// </summary>
	public class Model : Game.Guild.Member.Model
	{
		/// <summary>
		/// ソートタイプ
		/// </summary>
		public enum Sort {
			/// <summary>
			/// Values 0 to 3 index sortItems, so the enum and the label array must stay in the same
			/// order.
			/// </summary>
			Unknown = -1,
			Position = 0,
			Accept,
			Name,
			LastLogintime,
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="members">Members.</param>
		public void Initialize(SCMemberData[] members)
		{
			this.Initialize(members, Static.PrefKey.GuildMemberOrder);
		}

		/// <summary>
		/// ソート項目
		/// </summary>
		/// <value>The sort items.</value>
		public string[] sortItems = new string[]{
			TALVORA.Text.Manager.GetText("guild_sort_position"),
			TALVORA.Text.Manager.GetText("guild_sort_accept"),
			TALVORA.Text.Manager.GetText("guild_sort_name"),
			TALVORA.Text.Manager.GetText("guild_sort_logintime"),
		};

		/// <summary>
		/// ソートタイプ
		/// </summary>
		/// <value>The sort index.</value>
		private Sort sort = Sort.Unknown;

		/// <summary>
		/// プレファレンスから情報を取得
		/// </summary>
		/// <value>The type of the sort.</value>
		public Sort SortIndex {
			get {
				// The stored preference overrides the cached field; if it is still Unknown,
				// Position is chosen and saved.
				this.sort = (Sort)Static.getPrefInt(Static.PrefKey.GuildMemberSort, (int)this.sort);
				if (this.sort == Sort.Unknown) {
					this.sort = Sort.Position;
					Static.setPrefInt(Static.PrefKey.GuildMemberSort, (int)this.sort);
				}
				return this.sort;
			}
			set {
				if (this.sort != value) {
					this.sort = value;
					Static.setPrefInt(Static.PrefKey.GuildMemberSort, (int)value);
				}
			}
		}

		/// <summary>
		/// ソート文字列
		/// </summary>
		/// <value>The name of the sort.</value>
		public string SortName {
			get {
				// Example: Accept (1) maps to sortItems[1], the "guild_sort_accept" text.
				return this.sortItems[(int)this.SortIndex];
			}
		}

		/// <summary>
		/// ソートされたメンバー取得
		/// </summary>
		/// <returns>The members.</returns>
		/// <param name="members">Members.</param>
		protected override IEnumerable<SCMemberData> _Sort(SCMemberData[] members)
		{
			IEnumerable<SCMemberData> _members = members;

			// Keys are boxed and compared with the default comparer: numbers for position, no and
			// login_ts, text for name.
			Func<SCMemberData, object> _sort = (_member) => {
				if (_members == null){
					return 0;
				}
				if (this.SortIndex == Sort.Position){
					return _member.position;
				}
				if (this.SortIndex == Sort.Accept){
					return _member.no;
				}
				if (this.SortIndex == Sort.Name){
					return _member.name;
				}
				if (this.SortIndex == Sort.LastLogintime){
					return _member.login_ts;
				}
				return 0;
			};

			// Ordering is deferred until enumeration; any order other than Ascend or Descend
			// leaves the input as it was.
			if (this.OrderIndex == Game.Guild.Member.Model.Order.Ascend){
				_members = _members.OrderBy(h => _sort(h));
			}
			else if (this.OrderIndex == Game.Guild.Member.Model.Order.Descend){
				_members = _members.OrderByDescending(h => _sort(h));
			}

			return _members;
		}
	}
}
