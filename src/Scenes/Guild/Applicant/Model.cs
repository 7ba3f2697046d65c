/*
 * Extends the guild member model with an applicant-specific sort key, stored in prefs under
 * GuildApplicantSort so the choice persists across visits. The _Sort override orders members by
 * that key in the direction given by the base OrderIndex.
 */
using System.Collections.Generic;
using System.Linq;
using TALVORA.Text;
using Peltevex.Common;
using Peltevex.Game.Guild.Member;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Applicant
{
	public class Model : Peltevex.Game.Guild.Member.Model
	{
		public enum Sort
		{
			Unknown = -1,
			Applicant,
			Name,
			LastLogintime,
		}

		/// <summary>
		/// The label order must match the Sort values 0 to 2, because SortName indexes this array
		/// by the cast enum value.
		/// </summary>
		public string[] sortItems = { TALVORA.Text.Manager.GetText("guild_sort_applicant"),
				  TALVORA.Text.Manager.GetText("guild_sort_name"       ),
				  TALVORA.Text.Manager.GetText("guild_sort_logintime"  )
				};

		private Sort sort = Sort.Unknown;

		public Sort SortIndex
		{
			get
			{
				// Reloads the pref on every read, with the current field as the default. A stored
				// or default Unknown (-1) is replaced by Applicant and written back, so SortName
				// never indexes -1.
				sort = (Sort)Static.getPrefInt(Static.PrefKey.GuildApplicantSort, (int)sort);

				if (sort == Sort.Unknown)
				{
					sort = Sort.Applicant;
					Static.setPrefInt(Static.PrefKey.GuildApplicantSort, (int)sort);
				}

				return sort;
			}
			set
			{
				// Writes the pref only when the value actually changes.
				if (sort != value)
				{
					sort = value;
					Static.setPrefInt(Static.PrefKey.GuildApplicantSort, (int)value);
				}
			}
		}

		public string SortName
		{
			get { return sortItems[(int)(SortIndex)]; }
		}

		public void Initialize(SCMemberData[] members)
		{
			// The sort direction is kept under its own pref key, GuildApplicantOrder.
			Initialize(members, Static.PrefKey.GuildApplicantOrder);
		}

		protected override IEnumerable<SCMemberData> _Sort(SCMemberData[] members)
		{
			IEnumerable<SCMemberData> _members = members;

			// Returns the key as a boxed object: no for Applicant, name for Name, login_ts for
			// LastLogintime.
			System.Func<SCMemberData, object> _sort = delegate (SCMemberData _member)
			{
				if (_members == null) return 0;

				if (SortIndex == Sort.Applicant)
				{
					return _member.no;
				}
				else if (SortIndex == Sort.Name)
				{
					return _member.name;
				}
				else if (SortIndex == Sort.LastLogintime)
				{
					return _member.login_ts;
				}
				else
				{
					return 0;
				}
			};

			// If OrderIndex is neither Ascend nor Descend, the members are returned in their input
			// order.
			if (OrderIndex == Order.Ascend)
			{
				_members = _members.OrderBy(h => _sort(h));
			}
			else if (OrderIndex == Order.Descend)
			{
				_members = _members.OrderByDescending(h => _sort(h));
			}

			return _members;
		}
	}
}
