using Peltevex.Http.Dungeon;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.DungeonSelect
{
    /// <summary>
    /// モデル
    /// </summary>
    public class Model
    {
        /// <summary>
        /// 1行で表示する行数
        /// </summary>
        public static readonly int FLOOR_ITEM_NUM = 5;

        /// <summary>
        /// 挑戦する階層番号
        /// </summary>
        public int floorID;

        /// <summary>
        /// ダンジョンの情報
        /// </summary>
        private SCDungeon dungeon;
        /// <summary>
        /// 月蝕の情報
        /// </summary>
        private SCMoon moon;

        /// <summary>
        /// 魔界ID
        /// </summary>
        public int areaID;

        /// <summary>
        /// Tutorial data from the server; null when there is none or after returning from another
        /// scene.
        /// </summary>
        public SCInGameTutorial igt;

        /// <summary>
        /// ダンジョンの情報
        /// </summary>
        public SCDungeon Dungeon
        {
            get
            {
                return dungeon;
            }
        }

        /// <summary>
        /// 月蝕の情報
        /// </summary>
        public SCMoon Moon
        {
            get
            {
                return moon;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(SCDungeon dungeon,SCMoon moon)
        {
            // Filled by the first request; it stays null until that request returns.
            this.dungeon = dungeon;
            this.moon = moon;
        }
    }

}
