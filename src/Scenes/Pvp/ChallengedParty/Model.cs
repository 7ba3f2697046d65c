/*
 * Holds the challenged player's name and one Party built from their devils and summoner for the
 * edit view. Initialize must run before Friend_party is read; until then its single element is
 * null.
 */
namespace Peltevex.Scenes.Pvp.ChallengedParty
{
	public class Model
	{
		// プレイをしたのか戻ったのか
		public Result result;
		public string User_name {
			get {
				return this.user_name;
			}
		}
		public Game.Party.Model.Party[] Friend_party {
			get {
				return this.friend_party;
			}
		}
		string user_name;

		Game.Party.Model.Party[] friend_party = new Game.Party.Model.Party[ 1 ];

		public void Initialize( Http.Devil.SCDevil[] devils, Http.Summoner.SCSummoner summoner, string user_name )
		{
			this.user_name = user_name;

			Http.Party.SCParty part = new Http.Party.SCParty ();
			part.current   = 1;
			part.is_leader = true;
			part.is_gd     = false;
			part.data      = new Http.Party.SCPartyData[ 1 ];

			// パーティ詳細情報
			Http.Party.SCPartyData pdata = new Http.Party.SCPartyData ();
			pdata.idx    = 1;
			// The party data ids come from GetUniqIds on the devils, and idx 1 matches current 1
			// above.
			pdata.devils = Game.DevilList.Model.GetUniqIds( devils );
			part.data[ 0 ] = pdata;

			Http.Devil.SCDevil[][] enemy_devils = new Http.Devil.SCDevil[ 1 ][];
			enemy_devils [ 0 ]  = new Http.Devil.SCDevil[ 4 ];
			// The row has four slots: more than four devils make Array.Copy throw, and fewer leave
			// trailing nulls.
			System.Array.Copy ( devils, enemy_devils [ 0 ], devils.Length);

			this.friend_party [ 0 ] = new Game.Party.Model.Party ( summoner, enemy_devils, part, false, -1 );
		}
	}
}
