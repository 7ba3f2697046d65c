/*
 * Extends the shared magatama model with drama index constants for the equip tutorials and a flag
 * copied from the scene argument. The first group starts at 3 and resumes at 8, 12 and 16, and the
 * second group starts at 2 and resumes at 6, 10 and 14.
 */
namespace Peltevex.Scenes.Magatama.Equip
{
    public class Model : Peltevex.Scenes.Magatama.Model
    {
        public const int TUTORIAL_MAGA_START_IDX = 3;
        public const int TUTORIAL_MAGA_SET_IDX = 8;
        public const int TUTORIAL_MAGA_ENH_IDX = 12;
        public const int TUTORIAL_MAGA_REM_IDX = 16;
        public const int TUTORIAL_MAGA_END_IDX = 16;

        public const int TUTORIAL_SINGLE_START_IDX = 1;
        public const int TUTORIAL_MAGA_SET_EFFECT_START = 2;
        public const int TUTORIAL_MAGA_SET_EFFECT_SECOND_IDX = 6;
        public const int TUTORIAL_MAGA_SET_EFFECT_THIRD_IDX = 10;
        public const int TUTORIAL_MAGA_SET_EFFECT_END_IDX = 14;

        /// <summary>
        /// マガタマチュートリアルフラグ
        /// </summary>
        public bool tutorialEquip = false;

    }
}
