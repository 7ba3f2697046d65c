using Peltevex.Http.Party;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.BattlePartySelect
{
	/// <summary>
	/// 引数.
	/// </summary>
	public class Argument
	{
		/// <summary>
		/// 選択しているデッキの保持IDx.
		/// </summary>
		public int selectIdx;

		/// <summary>
		/// 現在所持している召喚士.
		/// </summary>
		public int summoner;

		/// <summary>
		/// SC_Party.
		/// </summary>
		public SCParty[] parties;

		/// <summary>
		/// SC_Summonerの配列.
		/// </summary>
		public SCSummoner[] summoners;

        /// <summary>
        /// SCInGameTutorial.
        /// </summary>
        public SCInGameTutorial igt;

        /// <summary>
        /// 進行度.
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

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="selectIdx">Selected Index.</param>
        /// <param name="summoner">Summoner.</param>
        /// <param name="parties">Party list.</param>
        /// <param name="summoners">Summoner list.</param>
        /// <param name="igt">IGT情報</param>
        /// <param name="progress">チュートリアル進行度.</param>
        public Argument(
			int selectIdx,
			int summoner,
			SCParty[] parties,
			SCSummoner[] summoners,
            SCInGameTutorial igt,
            string progress,
            bool is_magatama_max = false,            
            bool is_card_max = false,
            int limit_type = 0,
            int[] limit_smn_ids = null)
		{
			// The last four parameters are optional: with no area limit, limit_type is 0 and
			// limit_smn_ids is null.
			this.selectIdx = selectIdx;
			this.summoner = summoner;
			this.parties = parties;
			this.summoners = summoners;
            this.igt = igt;
            this.progress = progress;
           
            this.is_magatama_max = is_magatama_max;
            this.is_card_max = is_card_max;    
            this.limit_type = limit_type;
            this.limit_smn_ids = limit_smn_ids;
        }
    }
}
