/*
 * Holds the state of the dungeon party screen on top of the shared party model: the chosen
 * dungeon, stage index, moon and floor, up to two battle parties, tutorial data and pending
 * notifications. Stage is looked up from Dungeon by StageIdx, so both must be set before it is
 * read. The main and sub party accessors fall back to null or 0 when a party is missing. The key
 * helpers build preference names for each party's summoner and index.
 */
using Peltevex.Common;
using Peltevex.Game.Party;
using System.Collections.Generic;
using Peltevex.Http.Party;
using System.Linq;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using SCDungeon = Peltevex.Http.Dungeon.SCDungeon;
using SCStage = Peltevex.Http.Dungeon.SCStage;
using SCMoon = Peltevex.Http.Dungeon.SCMoon;
using Peltevex.Http.Notification;

namespace Peltevex
{
    namespace Scenes
    {
        namespace BattleDungeonParty
        {
            public class Model : Game.Party.Model
            {
                /// <summary>
                /// Prefix for every key from the two helpers below, e.g. "GateDungeonParty_1" and
                /// "GateDungeonPartyIdx_2".
                /// </summary>
                const string PREF_KEY = "GateDungeonParty";

                public Http.Tutorial.SCInGameTutorial igt;    // 初期チュートリアル

                public int AreaID
                { get; set; }

                /// <summary>
                /// Index 0 is the main party and index 1 the sub party; a null or shorter array
                /// makes the matching accessors return null or 0.
                /// </summary>
                public Game.Party.Model.Party[] battleParties;

                public Http.Dungeon.SCDungeon Dungeon
                { get; set; }
                /// <summary>
                /// Throws if Dungeon is null or StageIdx is outside its stages array.
                /// </summary>
                public Http.Dungeon.SCStage Stage
                { get { return Dungeon.stages[StageIdx]; } }

                public Http.Dungeon.SCMoon Moon
                { get; set; }
                public int StageIdx
                { get; set; }
                public int FloorNum
                { get; set; }

                /// <summary>
                /// Holds at most one notification per type; the first one added for a type is kept
                /// and later ones are dropped.
                /// </summary>
                List<SCNotification> notification_list = new List<SCNotification>();
                public SCNotification[] Notification_list
                {
                    // Returns a new array each time, so changing it does not change the list.
                    get { return notification_list.ToArray(); }
                    // Appends rather than replaces: each element goes through AddNotification, so
                    // null entries and types already held are skipped, and assigning null does
                    // nothing.
                    set
                    {
                        if (null == value)
                            return;

                        for (int i = 0; i < value.Length; ++i)
                            AddNotification(value[i]);
                    }
                }
                public void AddNotification(SCNotification notification)
                {
                    if (null == notification) return;
                    if (!notification_list.Exists(T => T.type == notification.type))
                        notification_list.Add(notification);
                }

                public Game.Party.Model.Party MainParty
                {
                    get
                    {
                        if (null == battleParties || battleParties.Length < 1)
                            return null;

                        return battleParties[0];
                    }
                }
                public Game.Party.Model.Party SubParty
                {
                    get
                    {
                        if (null == battleParties || battleParties.Length < 2)
                            return null;

                        return battleParties[1];
                    }
                }

                /// <summary>
                /// Gives 0 when there is no main party, otherwise the summoner id of
                /// battleParties[0].
                /// </summary>
                public int MainPartySummoner
                {
                    get
                    {
                        var party = this.MainParty;
                        if (null == party)
                            return 0;

                        return party.summoner.id;
                    }
                }
                public int SubPartySummoner
                {
                    get
                    {
                        var party = this.SubParty;
                        if (null == party)
                            return 0;

                        return party.summoner.id;
                    }
                }
                /// <summary>
                /// Gives the main party's Current, or 0 without one, so a result of 0 alone does
                /// not show whether a main party exists.
                /// </summary>
                public int MainPartyIndex
                {
                    get
                    {
                        var party = this.MainParty;
                        if (null == party)
                            return 0;

                        return party.Current;
                    }
                }
                public int SubPartyIndex
                {
                    get
                    {
                        var party = this.SubParty;
                        if (null == party)
                            return 0;

                        return party.Current;
                    }
                }

                public string[] GetPrefKeySummoner()
                {
                    return new string[] 
                    {
                        PREF_KEY + "_1",
                        PREF_KEY + "_2"
                    };
                }

                /// <summary>
                /// Inserts "Idx" before the suffix, giving "GateDungeonPartyIdx_1" and
                /// "GateDungeonPartyIdx_2", separate from the summoner keys.
                /// </summary>
                public string[] GetPrefKeyIndex()
                {
                    string key = PREF_KEY + "Idx";
                    return new string[]
                    {
                        key + "_1",
                        key + "_2"
                    };
                }
            }
        }
    }
}
