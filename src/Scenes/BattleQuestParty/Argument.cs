namespace Peltevex.Scenes.BattleQuestParty
{
    using Http.Map;
    using Http.Notification;
    using Http.Party;
    using Http.Quest;
    using Http.Tutorial;

    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// ダンジョン.
        /// </summary>
        public SCDungeon dungeon;

        /// <summary>
        /// クエスト.
        /// </summary>
        public SCQuestStory quest;

        /// <summary>
        /// エリア名.
        /// </summary>
        public string areaName;

        /// <summary>
        /// ヘルパー.
        /// </summary>
        public SCHelper helper;

        /// <summary>
        /// SCInGameTutorial.
        /// </summary>
        public SCInGameTutorial igt;

        /// <summary>
        /// 進行度.
        /// </summary>
        public string progress;

        /// <summary>
        /// お知らせリスト.
        /// </summary>
        public SCNotification[] notification_list;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="dungeon">ダンジョン.</param>
        /// <param name="quest">クエスト.</param>
        /// <param name="areaName">エリア名.</param>
        /// <param name="helper">ヘルパー.</param>
        /// <param name="igt">IGT情報</param>
        /// <param name="progress">チュートリアル進行度.</param>
        public Argument(
            SCDungeon dungeon,
            SCQuestStory quest,
            string areaName,
            SCHelper helper = null,
            SCInGameTutorial igt = null,
            string progress = null)
        {
            // Only the constructor's fields are set here. notification_list stays null unless set
            // afterward.
            this.dungeon = dungeon;
            this.quest = quest;
            this.areaName = areaName;
            this.helper = helper;
            this.igt = igt;
            this.progress = progress;
        }
    }
}
