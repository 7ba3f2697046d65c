/*
 * Holds the remove scene's state on top of the shared devil-list model, so updated devils can be
 * merged through UpdateDevils; Scene.ReceiveArgument fills most fields and Control reads them to
 * build the View.
 */
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Magatama.Remove
{
    //! モデル
    public class Model : Game.DevilList.Model
    {
        public SCDevil base_devil;
        public int part;
        public SCItem money;
        public int cost;
        public int discount;
        public int eventDiscount;
        public SCDevil result_devil;
        public bool isTutorial;
        public SCInGameTutorial igt;
        public string tutorialPrefix;
        public int tutorialIdx;
    }
}
