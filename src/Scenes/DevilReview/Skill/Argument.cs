/*
 * Carries the skill ranking rows handed to the skill ranking scene.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilReview.Skill {
    public class Argument {
        public SCSkillRank[] skills = null;

        public Argument(SCSkillRank[] skills) {
            this.skills = skills;
        }
    }
}
