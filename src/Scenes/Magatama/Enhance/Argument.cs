/*
 * Bundles what the enhance scene needs from its caller: the magatama to enhance, the devil, the
 * player's money item, a price table indexed by level, two discount percentages and tutorial
 * state. Enhance Scene.ReceiveArgument stores it in the model. After a successful enhance,
 * base_maga and own_money.num are overwritten, and TutorialClear resets the tutorial fields.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Magatama.Enhance
{
    public class Argument
    {
        public SCMagatama base_maga;
        public SCDevil devil;
        public SCItem own_money;
        /// <summary>
        /// Indexed by the magatama's current level in Model.GetPrice.
        /// </summary>
        public int[] price;
        public int discount;
        public int eventDiscount;
        public bool isTutorial;
        public SCInGameTutorial igt;
        public string tutorialPrefix;
        public int tutorialIdx;

        public Argument(SCMagatama magatama, SCDevil devil, SCItem own_money, int[] price, int discount, int eventDiscount, bool isTutorial, SCInGameTutorial igt, string tutorialPrefix, int tutorialIdx)
        {
            this.base_maga = magatama;
            this.devil = devil;
            this.own_money = own_money;
            this.price = price;
            this.discount = discount;
            this.eventDiscount = eventDiscount;
            this.isTutorial = isTutorial;
            this.igt = igt;
            this.tutorialPrefix = tutorialPrefix;
            this.tutorialIdx = tutorialIdx;
        }
    } // class Argument
} // namespace Peltevex.Scenes.Magatama.Enhance
