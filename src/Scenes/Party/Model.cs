/*
 * Argument carries the isBack flag into the party scene. Model extends the shared party model with
 * the chosen helper id, in-game tutorial data and a saved scroll position, and can move the leader
 * flag between parties.
 */
using System;
using UnityEngine;
using TALVORA;
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;


namespace Peltevex.Scenes.Party
{
	public class Argument
	{
		public bool isBack;

		public Argument(bool isBack)
		{
			this.isBack = isBack;
		}
	}

	public class Model : Peltevex.Game.Party.Model
	{
		protected long helper = default(long);
		public long Helper { get { return this.helper; } }
		/// <summary>
		/// Resolved through GetDevil on every read.
		/// </summary>
		public SCDevil HelperDevil { get{ return this.GetDevil(this.helper); } }
        public SCInGameTutorial igt;
        public long tutorialPartyDevil;
        public bool isBack;
        public float scrollPos;
		public void Initialize(SCParty[] parties, SCSummoner[] summoners, long helper)
		{
			this.Initialize(parties, summoners);
			this.helper = helper;
		}

        /// <summary>
        /// Moves the leader flag to the party whose summoner matches; nothing changes if that party
        /// or a current leader is missing. If the summoner is already leader, old and party are the
        /// same entry, so it ends still marked as leader.
        /// </summary>
        public void SetLeader(int summoner) {
            var party = Array.Find(this.scParties, (t) => t.summoner == summoner);
            if (party == null) {
                return;
            }
            var old = Array.Find(this.scParties, (t) => t.is_leader);
            if (old == null) {
                return;
            }
            old.is_leader = false;
            this.Update(old);

            party.is_leader = true;
            this.Update(party);
        }
	}
}
