/*
 * Carries the party contents, name and Result that a previous scene passes in;
 * Scene.ReceiveArgument reads every field.
 */
namespace Peltevex.Scenes.Pvp.ChallengedParty
{
	public class Argument
	{
		// パーティーに表示する悪魔とその召喚士
		public Http.Devil.SCDevil[]     devils;
		public Http.Summoner.SCSummoner summoner;

		// パーティーに表示するユーザ情報
		public string name;

		// プレイをしたのか戻ったのか
		public Result result;

		/// <summary>
		/// Stores each argument as given, so the devils array and the Result are shared with the
		/// caller by reference.
		/// </summary>
		public Argument (Http.Devil.SCDevil[] devils, Http.Summoner.SCSummoner summoner, string name, Result result)
		{
			this.devils  = devils;
			this.summoner = summoner;
			this.name    = name;
			this.result  = result;
		}
	}
}
