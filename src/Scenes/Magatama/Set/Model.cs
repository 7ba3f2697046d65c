/*
 * Extends the devil list model with the set inputs, the devil after the set, and tutorial fields
 * that match the Argument.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Mission;
using Peltevex.Scenes.Magatama.List;

namespace Peltevex.Scenes.Magatama.Set
{
    public class Model : Game.DevilList.Model
    {
        // 引数
        public SCDevil base_devil;
        public SCMagatama maga;

        // 結果
        public SCDevil result_devil;

        public bool isTutorial;
        public SCInGameTutorial igt;
        public string tutorialPrefix;
        public int tutorialIdx;
    }

}
