/*
 * Holds no state; the skill data lives in the Scene's own fields.
 */
namespace Peltevex.Scenes.SummonerSkillSimple {
    public class Model {
        public Model() { }
        
    }
}
