/*
 * Event that looks up a skill by id on a ModelDevil when constructed, and also keeps an awake
 * flag.
 */
using Peltevex.Http.DevilSkill;

namespace Peltevex.Scenes.Battle
{
	internal class EventShowSkillSimple : EventBase
	{
		public SCSkill skill;
		public EventShowSkillSimple(ModelDevil devil, int id, bool isAwake)
		{
			skill = devil.FindSkill(id);
			this.isAwake = isAwake;
		}

		public bool isAwake;
	}
}
