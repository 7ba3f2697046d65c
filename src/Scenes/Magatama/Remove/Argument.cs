/*
 * Carries the values a caller hands to the magatama-remove scene: the devil and its equip slot,
 * the currency item with cost and discounts, and in-game tutorial data. Scene.ReceiveArgument
 * copies each field into the Model one by one.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Magatama.Remove
{
    //! シーン受け渡しデータ
    public class Argument
    {
        public SCDevil base_devil;
        public int part;
        public SCItem money;
        public int cost;
        public int discount;
        public int eventDiscount;
        public bool isTutorial;
        public SCInGameTutorial igt;
        public string tutorialPrefix;
        public int tutorialIdx;

        /// <summary>
        /// Parameters follow field order, except that the devil parameter fills base_devil.
        /// </summary>
        public Argument(SCDevil devil, int part, SCItem money, int cost, int discount, int eventDiscount, bool isTutorial, SCInGameTutorial igt, string tutorialPrefix, int tutorialIdx)
        {
            base_devil = devil;
            this.part = part;
            this.money = money;
            this.cost = cost;
            this.discount = discount;
            this.eventDiscount = eventDiscount;
            this.isTutorial = isTutorial;
            this.igt = igt;
            this.tutorialPrefix = tutorialPrefix;
            this.tutorialIdx = tutorialIdx;
        }
    }
}
