namespace Peltevex.Scenes.BattlePartySelect
{
    using Peltevex.Game.Party;
    using Peltevex.Http.Tutorial;

    /// <summary>
    /// モデル.
    /// </summary>
    public class Model : Peltevex.Game.Party.Model
    {
        /// <summary>
        /// 召喚士.
        /// </summary>
        public int summoner = 0;

        /// <summary>
        /// 選択しているパーティの保持IDx.
        /// </summary>
        public int selectedIdx;

        /// <summary>
        /// SCInGameTutorial.
        /// </summary>
        public SCInGameTutorial igt;

        /// <summary>
        /// 進行度.
        /// </summary>
        public string progress;

        /// <summary>
        /// パーティ情報、スキンを設定.
        /// </summary>
        /// <param name="selectedIdx">選択したパーティ.</param>
        /// <param name="summoner">召喚士.</param>
        /// <param name="parties">Sc parties.</param>
        /// <param name="summoners">Sc summonerse.</param>
        /// <param name="limitType">使用制限タイプ.</param>
        /// <param name="limitSummonerIds">使用制限召喚士ID.</param>
        public void Initialize(int selectedIdx, int summoner, Peltevex.Http.Party.SCParty[] parties, Peltevex.Http.Summoner.SCSummoner[] summoners, int limitType, int[] limitSummonerIds)
        {
            // Passes false, false and 0 to the base class. The magatama and card flags are set
            // later through InitializeLimit.
            base.Initialize(parties, summoners, false, false, limitType, limitSummonerIds, 0);

            this.selectedIdx = selectedIdx;
            this.summoner = summoner;
        }
    }
}
