/*
 * Carries what the Edit scene needs on entry: party index, summoners, parties, helper id, tutorial
 * state, the tutorial's party devil and a scroll position; Scene.ReceiveArgument copies all of
 * them into the Model.
 */
using Http = Peltevex.Http;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Edit
{
	public class Argument
	{
		public int idx;
		public Http.Summoner.SCSummoner[] summoners;
		public Http.Party.SCParty[] parties;
		public long helper;
		public SCInGameTutorial igt;
		public long tutorialPartyDevil;
        public float scrollPos;

		public Argument( int idx, Http.Summoner.SCSummoner[] summoners, Http.Party.SCParty[] parties, long helper, SCInGameTutorial inGameTutorial, long tutorialPartyDevil, float scrollPos )
		{
			this.idx = idx;
			this.summoners = summoners;
			this.parties = parties;
			this.helper = helper;
			this.igt = inGameTutorial;
			this.tutorialPartyDevil = tutorialPartyDevil;
            this.scrollPos = scrollPos;
		}
	}
}
