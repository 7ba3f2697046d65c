/*
 * Carries a finished battle's data into the result scene. The constructor sets the battle model,
 * id and defeated count, and the other fields hold dungeon position, tutorial data and battle
 * statistics. Each of the four battle kinds has its own wrapper around its typed server response,
 * exposed through Normal, GD, Pvp and Tutorial. The connection-error flag and response code sit
 * alongside them.
 */
using Peltevex.Http.Dungeon;
using Peltevex.Http.Event;
using Peltevex.Http.Friend;
using Peltevex.Http.Mission;

namespace Peltevex.Scenes.Result
{
	/// <summary>
	/// 引数情報.
	/// </summary>
	public class Argument
	{
		/// <summary>
		/// Each wrapper holds one response object, which is set through its property after
		/// construction.
		/// </summary>
		public class ResNormal
		{
			public ResNormal()
			{
			}
			public Http.Battle.BattleResultResponse Responce
			{
				get;
				set;
			}
		}
		public class ResGateDungeon
		{
			public ResGateDungeon()
			{
			}
			public Http.Battle.GateDungeonBattleResultResponse Responce
			{
				get;
				set;
			}
		}
        public class ResPvp
        {
            public ResPvp()
            {
            }
            public Http.Battle.PvpBattleResultResponse Responce
            {
                get;
                set;
            }
        }
		public class ResTutorial
		{
			public ResTutorial()
			{
			}
			public Http.Tutorial.TutorialBattleResultResponse Responce
			{
				get;
				set;
			}
		}

		public Battle.Model			model = null;
		public int					id = 0;
		public int					defeatedCount = 0;
		public ResNormal			Normal
		{
			get;
			set;
		}
		public ResGateDungeon		GD
		{
			get;
			set;
		}
        public ResPvp               Pvp
        {
            get;
            set;
        }
		public ResTutorial			Tutorial
		{
			get;
			set;
		}
		public int					dungeonId = 0;
		public int					dungeonPos = 0;
		public int					dungeonDir = 0;
		public int					dungeonFloor = 0;
		public Http.Tutorial.SCInGameTutorial	ingameTutorial = null;
		public int						smnChange = 0;
		public long				maxDamage = 0;
		public int				turn = 0;
		public int				p_act = 0;
		public int				e_act = 0;
		public int				mem_cnt = 0;
		public int				dtcr_err;

		/// <summary>
		/// コネクトに失敗した
		/// </summary>
		public bool IsConnectError
		{
			get;
			set;
		}
		/// <summary>
		/// レスポンスコード
		/// </summary>
		public int ResCode
		{
			get;
			set;
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Argument(Battle.Model model, int id, int defeatedCount)
		{
			// Only these three values are set here. Every other field and property keeps its
			// default of 0, null or false until assigned.
			this.model = model;
			this.id = id;
			this.defeatedCount = defeatedCount;
		}
	}
}
