/*
 * Holds the briefing screen's data on top of the party base model: the scene type, the player, and
 * whichever of opponent, rival or log the battle targets. It also keeps the tutorial entry, the
 * win bonus and the return position. Scene fills it from the incoming argument and from later
 * server replies. Control reads the main party's summoner and index from it when starting a
 * battle. Battle slot 0 is the main party and slot 1 the sub party; a missing slot reads as null
 * or 0.
 */
using System;
using TALVORA.Http;
using TALVORA.Common;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.User;
using Peltevex.Http.Pvp;
using Peltevex.Game.Drama;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Pvp.Briefing
{
    public class Model : Game.Party.Model
    {
        private const string PREF_KEY         = "PvpDefParty";
        /// <summary>
        /// These keys equal what string.Format("{0}{1}_{2}", "PvpDefParty", 1, 1) builds in Control
        /// and Scene, giving "PvpDefParty1_1", and "PvpDefPartyIdx1_1" for the index.
        /// </summary>
        public  const string PREF_KEY_1_1     = "PvpDefParty1_1";
        public  const string PREF_KEY_IDX_1_1 = "PvpDefPartyIdx1_1";

        private SCUser     player;
        private SCOpponent opponent;
        private SCRival    rival;
        private SCLog      log;
        public  Scene.Type type;

        /// <summary>
        /// -1 is kept when no position is passed, as in a defense test. It is copied into Result on
        /// the way back.
        /// </summary>
        public float normalizePos = -1;

        public Http.Tutorial.SCInGameTutorial igt;

        public Argument.DefenseParty defenseParty;

        public SCUser Player
        {
            get
            {
                return player;
            }
        }

        public SCOpponent Opponent
        {
            get
            {
                return opponent;
            }
        }

        public SCRival Rival
        {
            get
            {
                return rival;
            }
        }

        public SCLog Log
        {
            get
            {
                return log;
            }
        }

        /// <summary>
        /// Null when battleParties was never allocated or is empty.
        /// </summary>
        public Game.Party.Model.Party MainParty
        {
            get
            {
                if (battleParties == null || battleParties.Length < 1)
                {
                    return null;
                }

                return battleParties[0];
            }
        }

        public Game.Party.Model.Party SubParty
        {
            get
            {
                if (battleParties == null || battleParties.Length < 2)
                {
                    return null;
                }

                return battleParties[1];
            }
        }

        /// <summary>
        /// Returns 0 when there is no main party; Control passes this value straight into the entry
        /// request.
        /// </summary>
        public int MainPartySummoner
        {
            get
            {
                var main = MainParty;
                if (main == null)
                {
                    return 0;
                }

                return main.summoner.id;
            }
        }

        /// <summary>
        /// Control.OnStart allocates a single battle slot, so after it runs this returns 0.
        /// </summary>
        public int SubPartySummoner
        {
            get
            {
                var sub = SubParty;
                if (sub == null)
                {
                    return 0;
                }

                return sub.summoner.id;
            }
        }

        public int MainPartyIndex
        {
            get
            {
                var main = MainParty;
                if (main == null)
                {
                    return 0;
                }

                return main.Current;
            }
        }

        public int SubPartyIndex
        {
            get
            {
                var sub = SubParty;
                if (sub == null)
                {
                    return 0;
                }

                return sub.Current;
            }
        }

        public Game.Party.Model.Party[] battleParties;

        public int  win;
        public long win_bonus_end_ts;

        /// <summary>
        /// Sets the target data alongside the base Initialize that loads parties and summoners;
        /// Scene calls both, in that order.
        /// </summary>
        public void Initialize(Scene.Type type, SCUser player, SCOpponent opponent, SCRival rival, SCLog log, SCInGameTutorial igt)
        {
            this.type     = type;
            this.player   = player;
            this.opponent = opponent;
            this.rival    = rival;
            this.log      = log;
            this.igt      = igt;
        }

        public void SetWinBonus(int win, long win_bonus_end_ts)
        {
            this.win = win;
            this.win_bonus_end_ts = win_bonus_end_ts;
        }

        /// <summary>
        /// Replaces only the target data with the briefing reply; type and player stay as the
        /// argument set them.
        /// </summary>
        public void UpdateParty(SCOpponent opponent, SCRival rival, SCLog log)
        {
            this.opponent = opponent;
            this.rival    = rival;
            this.log      = log;
        }
    }
}
