/*
 * Extends the shared party model with this screen's state: the parties chosen for battle, tutorial
 * data, quest context, and a notification list deduplicated by type. Convenience properties turn
 * the one- or two-element battleParties array into main and sub summoner ids and slot indexes, and
 * they give 0 when a party is missing. GetPrefKeyPrefix feeds GetPrefKeySummoner and
 * GetPrefKeyIndex, which build the PlayerPrefs keys under which Control and Scene remember the
 * last summoner and party slot for each quest category and party count.
 */
using System.Collections.Generic;
using Peltevex.Game.Party;
using Peltevex.Http.Notification;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.BattleSpecialDungeonParty
{
    /// <summary>
    /// モデル.
    /// </summary>
    public class Model : Peltevex.Game.Party.Model
    {
        // 今回編成したクエストの各カテゴリのメインパーティの保持キー(サモナー)
        private const string PREF_KEY_ECLIPSE = "QuestECLIPSEParty";
        private const string PREF_KEY_MAGATAMA = "QuestMagatamaParty";
        private const string PREF_KEY_AWAKEN = "QuestAwakeParty";
        private const string PREF_KEY_SECRET = "QuestSecretParty";
        private const string PREF_KEY_HERO = "QuestHeroParty";
        private const string PREF_KEY_KIWAMI = "QuestKiwamiParty";
        /// <summary>
        /// Holds one or two parties depending on the quest's pty; an entry stays null when no owned
        /// party could be resolved for it.
        /// </summary>
        public Game.Party.Model.Party[] battleParties = null;

        /// <summary>
        /// Tutorial data set from the scene argument or the party response; Control clears it after
        /// tutorial 451.
        /// </summary>
        public Peltevex.Http.Tutorial.SCInGameTutorial igt = null;

        //手配所ノーティフィケーションが存在する場合

        private List<SCNotification> notification_list = new List<SCNotification>();

        /// <summary>コンストラクタ.</summary>
        public Model()
        {
        }

        /// <summary>Dungeon結果情報.</summary>
        public SCDungeon Dungeon { get; set; }

        /// <summary>クエスト情報.</summary>
        public SCQuestSpecialDungeon Quest { get; set; }

        /// <summary>ダンジョン名.</summary>
        public string AreaName { get; set; }

        /// <summary>助っ人.</summary>
        public SCHelper Helper { get; set; }

        /// <summary>手配所の通知データ.</summary>
        public SCNotification[] Notification_list
        {
            // Returns a new array on each call, so changing the returned array does not alter the
            // stored list.
            get => notification_list.ToArray();
            // Setting appends each entry through AddNotification instead of replacing the list,
            // and null is ignored, so earlier entries remain.
            set
            {
                // 通知は空じゃない
                if (value == null)
                {
                    return;
                }

                if (value != null)
                {
                    for (int i = 0; i < value.Length; ++i)
                    {
                        this.AddNotification(value[i]);
                    }
                }
            }
        }

        /// <summary>メインパーティ.</summary>
        public Game.Party.Model.Party MainParty
        {
            get
            {
                // Null when the array is missing or empty; MainPartySummoner and MainPartyIndex
                // turn that into 0.
                if (this.battleParties == null || this.battleParties.Length < 1)
                {
                    return null;
                }
                return this.battleParties[0];
            }
        }

        /// <summary>サブパーティ.</summary>
        public Game.Party.Model.Party SubParty
        {
            get
            {
                // Null for a one-party quest, so the sub summoner and sub index become 0.
                if (this.battleParties == null || this.battleParties.Length < 2)
                {
                    return null;
                }
                return this.battleParties[1];
            }
        }

        /// <summary>メインパーティサモナーID.</summary>
        public int MainPartySummoner
        {
            get
            {
                var party = this.MainParty;
                if (party == null)
                {
                    return 0;
                }
                return party.summoner.id;
            }
        }

        /// <summary>サブパーティサモナーID.</summary>
        public int SubPartySummoner
        {
            get
            {
                var party = this.SubParty;
                if (party == null)
                {
                    return 0;
                }
                return party.summoner.id;
            }
        }

        /// <summary>メインパーティのどれを選んだか.</summary>
        public int MainPartyIndex
        {
            get
            {
                // Current is the summoner's chosen party slot, as restored in Control.OnStart or
                // changed through the party index selector.
                var party = this.MainParty;
                if (party == null)
                {
                    return 0;
                }
                return party.Current;
            }
        }

        /// <summary>サブパーティのどれを選んだか.</summary>
        public int SubPartyIndex
        {
            get
            {
                var party = this.SubParty;
                if (party == null)
                {
                    return 0;
                }
                return party.Current;
            }
        }

        /// <summary>
        /// Skips null and any notification whose type is already held, so the first notification of
        /// each type wins.
        /// </summary>
        public void AddNotification(SCNotification notification)
        {
            if (notification != null && !notification_list.Exists(T => T.type == notification.type))
            {
                notification_list.Add(notification);
            }
        }
        /// <summary>パーティキーのカテゴリプレフィクス文字列を取得</summary>
        public string GetPrefKeyPrefix(int category)
        {
            string pre = string.Empty;
            // An unlisted category leaves the prefix empty, so keys reduce to their suffix, such
            // as 1_1 or Idx1_1.
            switch (category)
            {
                case 12:
                    pre = PREF_KEY_ECLIPSE;
                    break;
                case 5:
                    pre = PREF_KEY_MAGATAMA;
                    break;
                case 6:
                    pre = PREF_KEY_AWAKEN;
                    break;
                case 7:
                    pre = PREF_KEY_SECRET;
                    break;
                case 8:
                    pre = PREF_KEY_HERO;
                    break;
                case 16:
                    pre = PREF_KEY_KIWAMI;
                    break;
            }
            return pre;
        }

        /// <summary>1,2に合わせたパーティサモナーキー文字列を取得</summary>
        public string[] GetPrefKeySummoner(int partyNum, int category)
        {
            string pre = GetPrefKeyPrefix(category);

            // The array length is partyNum, and for a count other than 1 or 2 its entries stay
            // null. For example, (2, 8) gives QuestHeroParty2_1 and QuestHeroParty2_2.
            string[] keys = new string[partyNum];
            switch (partyNum)
            {
                case 1:
                    keys[0] = pre + "1_1";
                    break;
                case 2:
                    keys[0] = pre + "2_1";
                    keys[1] = pre + "2_2";
                    break;
            }

            return keys;
        }

        /// <summary>1,2に合わせたパーティインデックスキー文字列を取得</summary>
        public string[] GetPrefKeyIndex(int partyNum, int category)
        {
            // Uses the same layout with Idx after the prefix; for example, (1, 6) gives
            // QuestAwakePartyIdx1_1.
            string pre = GetPrefKeyPrefix(category) + "Idx";

            string[] keys = new string[partyNum];
            switch (partyNum)
            {
                case 1:
                    keys[0] = pre + "1_1";
                    break;
                case 2:
                    keys[0] = pre + "2_1";
                    keys[1] = pre + "2_2";
                    break;
            }

            return keys;
        }
    }
}
