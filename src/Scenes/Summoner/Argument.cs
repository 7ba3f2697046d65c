// Argument.cs

using UnityEngine;

namespace Peltevex.Scenes.Summoner {
    /// <summary>
    /// Arguments for the Summoner scene: an index into summoners, plus an optional party slot,
    /// tutorial and scroll position.
    /// </summary>
    public class Argument
    {
        #region Field

        public int selected;

        public Http.Summoner.SCSummoner[] summoners;

        /// <summary>
        /// 配置座標
        /// </summary>
        public int partyIndex;

        /// <summary>
        /// チュートリアル
        /// </summary>
        public Http.Tutorial.SCInGameTutorial igt;

        /// <summary>
        /// スクロール位置
        /// </summary>
        public float scrollPos;

        #endregion

        /// <summary>
        /// 引数をセット
        /// </summary>
        /// <param name="selected">選択インデックス</param>
        /// <param name="summoners">召喚獣一覧</param>
        public Argument( int selected, Http.Summoner.SCSummoner[] summoners, int partyIndex = -1, Http.Tutorial.SCInGameTutorial igt = null)
        {
            this.selected = selected;
            this.summoners = summoners;
            // partyIndex defaults to -1 and igt to null. scrollPos is not set here and starts at
            // 0.
            this.partyIndex = partyIndex;
            this.igt = igt;
        }
    }
}
