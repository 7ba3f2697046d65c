//
// 進化結果シーン：リザルトクラス
//

using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Evolve.EvolveResult
{
    public class Result
    {
        /// <summary>
        /// Set to the evolved devil when the result scene returns to evolve.
        /// </summary>
        public SCDevil devil;
    }
}
