//
// 進化後限定ログインボーナスシーン：リザルトクラス
//
namespace Peltevex.Scenes.Evolve.EvolveLimitedBonus
{
    public class Result
    {
        /// <summary>
        /// Set to the scene's argument devil when returning to the evolve scene.
        /// </summary>
        public Http.Devil.SCDevil devil;
    }
}
