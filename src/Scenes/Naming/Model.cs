using Common = Peltevex.Common;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// 命名モデルクラス
    /// </summary>
    public class Model
    {
        /// <summary>
        /// ランダムネーム
        /// </summary>
        public string[] rand_names = null;
    }
}
