using UnityEngine;

namespace Peltevex.Scenes.DungeonSelect
{
    /// <summary>
    /// 引数
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// ダンジョンのID
        /// </summary>
        public int areaID;
        /// <summary>
        /// 挑戦する階層のID
        /// </summary>
        public int floorID;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Argument(int areaID , int floorID = 0)
        {
            // Area is required; floorID defaults to 0 when the caller does not pick a floor.
            this.areaID = areaID;
            this.floorID = floorID;
        }
    }
}
