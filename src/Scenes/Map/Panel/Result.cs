namespace Peltevex.Scenes.Map.Panel
{
    using Peltevex.Http.Map;
    using Peltevex.Http.Tutorial;

    /// <summary>
    /// マップ画面の結果です。
    /// </summary>
    public class Result
    {
        /// <summary>
        /// クイックリストです。
        /// </summary>
        public Peltevex.Http.Map.SCQuick quick;

        /// <summary>
        /// ゲートダンジョンです。
        /// </summary>
        public Peltevex.Http.Map.SCGateDungeon gd;

        /// <summary>
        /// 開催中のイベントダンジョンです。
        /// </summary>
        public Peltevex.Http.Map.SCDungeon[] dungeons;

        /// <summary>
        /// インゲームチュートリアルです。
        /// </summary>
        public SCInGameTutorial tutorial_data;

        /// <summary>
        /// ドラマ再生のインデックスです。
        /// </summary>
        public int drama_index;
    }
}
