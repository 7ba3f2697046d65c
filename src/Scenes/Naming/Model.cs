using Common = Peltevex.Common;
using User = Peltevex.Game.PlayerInfo.Model.User;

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
