using Peltevex.Http.Dungeon;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// 引数
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// 情報
        /// </summary>
        public SCInfo info;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Argument(SCInfo info)
        {
            this.info = info;
        }
    }

}
