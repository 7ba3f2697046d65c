/*
 * Holds the outcome of a guild creation. Setup copies each part of a GuildCreateResponse into
 * public fields and sets created to true, so a freshly constructed Result reads as not created
 * until Setup has run.
 */
namespace Peltevex.Scenes.Guild.Create
{
	public class Result
	{
		public bool created;

		public int state;
		public Peltevex.Http.Guild.SCLog			log;
		public Peltevex.Http.Guild.SCReport		report;
		public Peltevex.Http.Guild.SCSymbol		symbol;
		public Peltevex.Http.Guild.SCMember		member;
		public Peltevex.Http.Guild.SCAvator		avator;
		public Peltevex.Http.Guild.SCInfo			info;
		public Peltevex.Http.Guild.SCActivity		activity;

		public Result()
		{
		}

		public void Setup( Peltevex.Http.Guild.GuildCreateResponse res )
		{
			created = true;
			state = res.state;
			//--- ログ ---//
			log = res.log;
			report = res.report;
			//--- エンブレム ---//
			symbol = res.symbol;
			//--- メンバー ---//
			member = res.member;
			avator = res.avator;
			//--- ギルド情報 ---//
			info = res.info;
			//--- 交流 ---//
			activity = res.activity;
		}
	}
}
