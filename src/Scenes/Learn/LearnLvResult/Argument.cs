/*
 * Holds the immutable input for the skill level-up result scene: the devil before and after
 * learning, the learned skill, its slot index, and the tutorial data. Every field is readonly and
 * is set once by the constructor.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Learn.LearnLvResult
{
    /// <summary>
    /// Argument.
    /// </summary>
    public class Argument
    {
        // 合体前のデビル.
        public readonly SCDevil prevDevil;

        // 取得時の状態.
        public readonly SCDevil resultDevil;
        // 取得したスキル.
        public readonly SCSkill learnSkill;
        // スキルのデビルに対するインデックス.
        public readonly int skillIdx;

        // チュートリアル.
        public readonly bool isTutorial;
        /// <summary>
        /// igt is passed to ViewOnDrama.Create when isTutorial is true.
        /// </summary>
        public readonly SCInGameTutorial igt;
        public readonly string tutorialPrefix;

        /// <summary>
        /// skill_idx goes into skillIdx. The view indexes both prevDevil.skl and resultDevil.skl
        /// with it, so it must be in range for both arrays.
        /// </summary>
        public Argument(
            SCDevil prevDevil, SCDevil resultDevil, SCSkill learnSkill, int skill_idx,
            bool isTutorial, SCInGameTutorial igt, string tutorialPrefix)
        {
            this.prevDevil = prevDevil;
            this.resultDevil = resultDevil;
            this.learnSkill = learnSkill;
            skillIdx = skill_idx;
            this.isTutorial = isTutorial;
            this.igt = igt;
            this.tutorialPrefix = tutorialPrefix;
        }
    }
}
