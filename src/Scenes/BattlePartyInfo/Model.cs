namespace Peltevex.Scenes.BattlePartyInfo
{
    using Http;

    /// <summary>
    /// モデル.
    /// </summary>
    public class Model
    {
        /// <summary>
        /// 召喚士.
        /// </summary>
        public Peltevex.Http.Summoner.SCSummoner summoner = null;
    }
}
