/*
 * Holds the enhance scene's state: the caller's Argument, the magatama before the last enhance,
 * the current devil and an item count. Tutorial values are read through from the argument.
 * GetPrice computes the cost of the next enhance from the argument's price table and its two
 * percentage adjustments.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Tutorial;
using Peltevex.Common;

namespace Peltevex.Scenes.Magatama.Enhance
{
    public class Model
    {
        public Argument arg;

        public SCMagatama prev_maga = default;
        public SCDevil devil;
        public int use_item_num = 0;

        public bool isTutorial { get { return arg.isTutorial; } }
        public SCInGameTutorial igt { get { return arg.igt; } }
        public string tutorialPrefix { get { return arg.tutorialPrefix; } }
        public int tutorialIdx { get { return arg.tutorialIdx; } }

        public void TutorialClear()
        {
            // The fields are written into arg itself, so the read-through properties above report
            // the cleared state.
            arg.isTutorial = false;
            arg.igt = null;
            arg.tutorialIdx = 0;
            arg.tutorialPrefix = string.Empty;
        }

        /// <summary>
        /// At max level or in a tutorial the price is 0. Otherwise discount lowers it and
        /// eventDiscount raises it. For example, price[lv] 1000, discount 20 and eventDiscount 10
        /// give 1000 * 0.8 * 1.1 = 880, truncated to int.
        /// </summary>
        public int GetPrice(SCMagatama maga, int lv)
        {
            if (Context.GetMagatamaMaxLevel(maga.BD.rarity) <= lv) return 0;
            if (isTutorial) return 0;
            float discount = (100 - arg.discount) / 100.0f;
            float event_discount = (100 + arg.eventDiscount) / 100.0f;
            return (int)(arg.price[lv] * discount * event_discount);
        }
        /// <summary>
        /// The tutorial id that Control checks for and runs during StartControl.
        /// </summary>
        public static readonly int TUTORIAL_REAL_UPGRADE = 314;
    } // class Model
} // namespace Peltevex.Scenes.Magatama.Enhance
