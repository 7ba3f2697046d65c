using Peltevex.Http.Dungeon;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// モデル
    /// </summary>
    public class Model
    {
        /// <summary>
        /// 情報
        /// </summary>
        private SCInfo info;

        /// <summary>
        /// 情報
        /// </summary>
        public SCInfo Info { get { return info; } }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="info"> 情報 </param>
        public void Initialize(SCInfo info)
        {
            this.info = info;
        }
    }

}
