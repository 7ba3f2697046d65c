/*
 * Result passed back when leaving the quest list, holding only a tutorial reference.
 */
namespace Peltevex.Scenes.Map.QuestList {
    public class Result {
        public Peltevex.Http.Tutorial.SCInGameTutorial tutorial_data = null;
    }
}
