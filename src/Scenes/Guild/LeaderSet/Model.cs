/*
 * Specialises the shared guild member model for the leader-set screen, which has three sort keys.
 * The chosen key is stored in the GuildLeadersetSort preference and read again on every SortIndex
 * access. SortName turns it into a localized label, Initialize uses GuildLeadersetOrder for the
 * order, and the base model calls _Sort to order members by the key.
 */
using System.Collections.Generic;
using System.Linq;
using Peltevex.Common;
using Peltevex.Http.Guild;
using System;

namespace Peltevex.Scenes.Guild.LeaderSet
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
			/// Unknown means nothing is stored; values 0 to 2 index sortItems, so the enum and the
			/// label array must stay in the same order.
			/// </summary>
			Unknown = -1,
			Accept = 0,
			Name,
			LastLogintime,
		}

		/// <summary>
		/// ソート項目
		/// </summary>
		/// <value>The sort items.</value>
		public string[] sortItems = new string[]{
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
				// The preference wins over the cached field; on first use it is empty, so Unknown
				// is read, replaced by Accept and written back.
				this.sort = (Sort)Static.getPrefInt(Static.PrefKey.GuildLeadersetSort, (int)this.sort);
				if (this.sort == Sort.Unknown) {
					this.sort = Sort.Accept;
					Static.setPrefInt(Static.PrefKey.GuildLeadersetSort, (int)this.sort);
				}
				return this.sort;
			}
			set {
				// The preference is written only when the value differs from the cached field.
				if (this.sort != value) {
					this.sort = value;
					Static.setPrefInt(Static.PrefKey.GuildLeadersetSort, (int)value);
				}
			}
		}

		/// <summary>
		/// ソート文字列
		/// </summary>
		/// <value>The name of the sort.</value>
		public string SortName {
			get {
				// Example: with Name (1) stored, this returns the "guild_sort_name" text at
				// sortItems[1]; the stored value must lie within 0 to 2.
				return this.sortItems[(int)this.SortIndex];
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="members">Members.</param>
		public void Initialize(SCMemberData[] members)
		{
			this.Initialize(members, Static.PrefKey.GuildLeadersetOrder);
		}


		/// <summary>
		/// ソートされたメンバー取得
		/// </summary>
		/// <returns>The members.</returns>
		/// <param name="members">Members.</param>
		protected override IEnumerable<SCMemberData> _Sort(SCMemberData[] members)
		{
			IEnumerable<SCMemberData> _members = members;

			// Keys are boxed and compared with the default comparer: numbers for no and login_ts,
			// text for name.
			Func<SCMemberData, object> _sort = (_member) => {
				if (_members == null){
					return 0;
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

			// OrderBy is deferred, so the keys, and SortIndex, are read when the result is
			// enumerated; if the order is neither Ascend nor Descend, the input is returned as
			// given.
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
