//
// 進化結果シーン：引数クラス
//
namespace Peltevex.Scenes.Evolve.EvolveResult
{
    /// <summary>
    /// Input for the result scene, built by the caller. Only isReview changes later: it is cleared
    /// once the review prompt has opened.
    /// </summary>
    public class Argument
    {
        public Http.Devil.SCDevil prevDevil;
        public Http.Devil.SCDevil resultDevil;

        /// <summary>
        /// When not null, closing or going back passes through the limited bonus scene first.
        /// </summary>
        public Http.LoginBonus.SCLoginBonusLimited limited_bonus;

        // アプリチュートリアル追加
        public Http.Tutorial.SCInGameTutorial igt;

        /// <summary>
        /// レビュー配布させるか
        /// </summary>
        public bool isReview;

        public Argument(Http.Devil.SCDevil prevDevil, Http.Devil.SCDevil resultDevil, Http.LoginBonus.SCLoginBonusLimited limited_bonus, Http.Tutorial.SCInGameTutorial igt, bool isReview)
        {
            this.prevDevil = prevDevil;
            this.resultDevil = resultDevil;
            this.limited_bonus = limited_bonus;
            this.igt = igt;
            this.isReview = isReview;
        }
    }
}
