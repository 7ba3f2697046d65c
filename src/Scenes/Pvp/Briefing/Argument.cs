/*
 * Carries the data that opens the pvp briefing. Each constructor stores the player and parties,
 * sets type to a different Scene.Type value, and fills only the field for that source: opponent,
 * rival, log or defense party. The fields for the other sources stay null. The win bonus is not
 * set by any constructor and is supplied afterwards through SetWinBonus.
 */
using Peltevex.Game.Pvp;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Pvp;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Http.User;

namespace Peltevex.Scenes.Pvp.Briefing {
	public class Argument {
		/// <summary>
		/// Used only by the DefenseTest constructor, which receives its devils, summoner and name
		/// from the caller.
		/// </summary>
		public class DefenseParty {
			public SCDevil[]	devils;				// 悪魔リスト
			public SCSummoner 	summoner;


			public string		user_name;	// ユーザー名じゃなくて防衛パーティーの名前
		
		}

		public Scene.Type 		type;

		public SCUser			player;
		public PartyResponse	parties;

		// 対戦相手の情報
		public SCOpponent		opponent	= null;
		public SCRival			rival		= null;
		public SCLog			log			= null;
		public SCInGameTutorial	igt			= null;		// インゲームチュートリアル

		/// 勝利ボーナスリミット
		public int 				win;
		public long 			win_bonus_end_ts;

		/// <summary>
		/// Stays at -1 unless a constructor is given a value, which is the case for the DefenseTest
		/// constructor.
		/// </summary>
		public float 			normalizePos 	= -1.0f;

		public DefenseParty		defenseParty	= null;

		/**
		 *	@brief 	引数を指定して挑む対戦相手の情報
		 */
		public Argument(SCUser player, PartyResponse parties, SCOpponent opponent, SCInGameTutorial igt, float normalizePos) {
			this.type		= Scene.Type.Opponent;

			this.player 	= player;
			this.parties	= parties;
			this.opponent	= opponent;
			this.igt		= igt;

			this.normalizePos =normalizePos;
		}

		/**
		 *	@brief ランキングで挑むライバルの情報
		 */
		public Argument(SCUser player, PartyResponse parties, SCRival rival, SCInGameTutorial igt, float normalizePos) {
			this.type		= Scene.Type.Rival;

			this.player 	= player;
			this.parties	= parties;
			this.rival  	= rival;
			this.igt		= igt;

			this.normalizePos =normalizePos;
		}

		/**
		 *	@brief バトルログから飛べるリベンジの情報
		 */
		public Argument(SCUser player, PartyResponse parties, SCLog log, SCInGameTutorial igt, float normalizePos) {
			this.type		= Scene.Type.Log;

			this.player 	= player;
			this.parties	= parties;
			this.log  		= log;
			this.igt		= igt;

			this.normalizePos =normalizePos;
		}

		/// <summary>
		/// Takes no tutorial or position, so igt stays null and normalizePos stays -1.
		/// </summary>
		public Argument(SCUser player, PartyResponse parties, DefenseParty defenseParty) {
			this.type		= Scene.Type.DefenseTest;

			this.player 		= player;
			this.parties	= parties;
			this.defenseParty	= defenseParty;
		}

		//-------------------------
		public void SetWinBonus(int win, long win_bonus_end_ts) {
			this.win 				= win;
			this.win_bonus_end_ts 	= win_bonus_end_ts;
		}
	}
}
