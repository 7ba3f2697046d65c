namespace Peltevex.Scenes.Map.QuickList
{
    /// <summary>
    /// ランチャー 結果
    /// </summary>
    public class Result
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Result()
        {
        }
    }
}
