namespace Peltevex.Scenes.Pvp.DefenseSummonerList
{
    /// <summary>
    /// 防衛対象サマナー選択コネクトクラス.
    /// </summary>
    public class Connect
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Connect()
        {

        }

    }
}
