/*
 * Holds the ranked skills. Assigning Skills sorts that same array in place by ascending rank.
 */
using System;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilReview.Skill
{
	public class Model
	{
		private SCSkillRank[] skills = null;
		public SCSkillRank[] Skills
		{
			get
			{
				return this.skills;
			}
			set
			{
				this.skills = value;
				Array.Sort(this.skills, (a,b) => a.rank - b.rank);
			}
		}
	}
}
