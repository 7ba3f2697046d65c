namespace Peltevex.Scenes.BattlePartySelect
{
    using Peltevex.Http.Party;
    using Peltevex.Http.Summoner;

    /// <summary>
    /// 結果.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// SCSummoners.
        /// </summary>
        public SCSummoner[] summoners;

        /// <summary>
        /// SC_Parties.
        /// </summary>
        public SCParty[] parties;

        /// <summary>
        /// 前回遷移する時に設定していた召喚士ID.
        /// </summary>
        public int prevSummoner;

        /// <summary>
        /// 次の場面で設定するデッキげんの保持している召喚士ID.
        /// </summary>
        public int summoner;

        /// <summary>
        /// 選択しているデッキの保持IDx.
        /// </summary>
        public int selectIdx;

        /// <summary>
        /// チュートリアル進行度.
        /// </summary>
        public string progress;

        /// <summary>
        /// マガタマ拡張状態.
        /// </summary>
        public bool is_magatama_max;

        /// <summary>
        /// カード拡張状態.
        /// </summary>
        public bool is_card_max;

        /// <summary>
        /// エリア制限.
        /// </summary>
        public int limit_type;

        /// <summary>
        /// 召喚士制限リスト.
        /// </summary>
        public int[] limit_smn_ids;
    }
}
