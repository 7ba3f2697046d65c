/*
 * Carries the skill to show and, when known, its lineup entry. The array constructor picks the
 * first entry whose id equals the skill's id and passes null when none matches; the skill-only
 * constructor also leaves lineup null.
 */
using System;
namespace Peltevex.Scenes.SummonerSkillSimple {
    public class Argument {
        public Http.SummonerSkill.SCSummonerSkillLineup lineup; 
        public Http.SummonerSkill.SCBD skill;
        public Argument(Http.SummonerSkill.SCSummonerSkillLineup[] lineup, Http.SummonerSkill.SCBD skill)
            : this(Array.Find(lineup, (instance) => { return (instance.id == skill.id); }), skill) { }

        public Argument(Http.SummonerSkill.SCSummonerSkillLineup lineup, Http.SummonerSkill.SCBD skill) {
            this.lineup = lineup;
            this.skill = skill;
        }
        public Argument(Http.SummonerSkill.SCBD skill) {
            this.lineup = null;
            this.skill = skill;
        }
    }
}
