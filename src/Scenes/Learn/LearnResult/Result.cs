/*
 * Result returned through Back to the learn scene, holding the devil after learning.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Learn.LearnResult
{
    public class Result
    {
        // 取得デビルとプレイヤーの情報.
        public SCDevil devil;
    }
}
