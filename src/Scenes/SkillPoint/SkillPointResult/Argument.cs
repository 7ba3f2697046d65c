/*
 * Carries fixed data into the skill point result scene: the devil before and after fusion, plus
 * the tutorial flag, tutorial record and prefix, all set once in the constructor.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SkillPoint.SkillPointResult {
	public class Argument {

		/// <summary>
		/// スキルポイント配合する前のデータ
		/// </summary>
		public readonly SCDevil prevDevil;

		/// <summary>
		/// スキルポイント配合した後のデータ
		/// </summary>
		public readonly SCDevil resultDevil;

		public readonly bool isTutorial;

		public readonly SCInGameTutorial igt;

		public readonly string tutorialPrefix;

		public Argument(SCDevil prevDevil, SCDevil resultDevil, bool isTutorial, SCInGameTutorial igt, string tutorialPrefix) {
			this.prevDevil = prevDevil;
			this.resultDevil = resultDevil;
			this.isTutorial = isTutorial;
			this.igt = igt;
			this.tutorialPrefix = tutorialPrefix;
		}
	}
}
