namespace Peltevex.Scenes.Gacha {
    #region Scene

    /// <summary>
    /// フォーカス情報
    /// </summary>
    public class Argument {

        /// <summary>フォーカスID</summary>
        public int focusId;

        // Constructor
        //-------------------------------------------

        /// <summary>
        /// フォーカスIDを設定するコンストラクタ
        /// </summary>
        /// <param name="focusId">フォーカスID</param>
        public Argument(int focusId) {
            // focusId is stored as given, with no range check.
            this.focusId = focusId;
        }


    }

    #endregion
}
