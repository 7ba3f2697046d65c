/*
 * Holds the evolved devil, the limited login bonus and the review dialog flag, passed to the
 * limited bonus scene after an evolve. The constructor only stores the three values as given.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.LoginBonus;

namespace Peltevex.Scenes.Evolve.EvolveLimitedBonus
{
	public class Argument
	{
		//==================================================
		// 以下のような情報を保持します
		//==================================================

        /// <summary>
		/// 進化した悪魔情報
		/// </summary>
        public SCDevil devil;

        /// <summary>
		/// ログボ情報
		/// </summary>
        public SCLoginBonusLimited limited_bonus;

        /// <summary>
        /// レビューダイアログ表示フラグ
        /// </summary>
        public bool isReview;

        public Argument(SCDevil devil, SCLoginBonusLimited limited_bonus, bool isReview)
        {
            this.devil = devil;
            this.limited_bonus = limited_bonus;
            this.isReview = isReview;
        }
    }
}
