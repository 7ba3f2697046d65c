/*
 * Extends the party model with the Edit scene's state: the helper devil id, the shown party index
 * and tutorial fields that Scene sets. Update moves partyIndex to the updated party's position
 * when the base Update returns a non-negative index.
 */
using Http = Peltevex.Http;
using Game = Peltevex.Game;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Edit
{
	public class Model : Game.Party.Model
	{
		public long Helper { get { return this.helper; } }
		public SCInGameTutorial igt;
		public long tutorialPartyDevil;
		public string igtDramaSuffix;
		public float scrollPos;

		//使用中のフレンド悪魔を返す
		public Http.Devil.SCDevil HelperDevil
		{
			get { return this.GetDevil(this.helper); }
		}
		//現在表示中のパーティID
		public int PartyIndex { get { return this.partyIndex; } set{ partyIndex = value;} }

		protected long helper;
		protected int partyIndex;

        public void Initialize( Http.Party.SCParty[] parties, Http.Summoner.SCSummoner[] summoners, long helper, int partyIndex )
        {
			this.Initialize(parties, summoners );

			this.helper = helper;
			this.partyIndex = partyIndex;
        }

		public override int Update( Http.Party.SCParty party )
		{
			int idx = base.Update( party );
			// A negative result from the base Update leaves the shown party unchanged.
			if( 0 <= idx ) this.partyIndex = idx;

			return this.partyIndex;
		}

	} //class
} //namespace
