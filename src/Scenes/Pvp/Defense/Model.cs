/*
 * Holds the editable defense party for the PvP defense scene and applies the picks that come back
 * from the devil and summoner selection scenes. Slot edits go to the first party in scParties, and
 * each change is committed through the base Update(party). OriginalParty records the summoner and
 * slot contents at scene start so that IsEditParty can compare against them. The static editCount
 * is shared by every instance. Callers snapshot it into selection arguments, and a returned result
 * is applied only if the count still matches.
 */
using Peltevex.Game.DevilList;
using Peltevex.Game.Party;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Pvp;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Pvp.Defense
{
    /// <summary>
    /// 防衛ミッション神姫選択
    /// </summary>
    public class Model : Game.Party.Model
    {
        /// <summary>
        /// Outcome of CheckParty: Success when at least one slot is filled, EmptyParty when every
        /// slot holds 0.
        /// </summary>
        public enum CheckPartyResponse
        {
            Success = 0,
            EmptyParty,
        }

        public Argument arg;

        /// <summary>
        /// シーン開始時の配置済みのサマナーID.
        /// </summary>
        public long org_summoner_uniq;

        /// <summary>
        /// シーン開始時の配置済みの神姫の配置場所にいる神姫のuniq.
        /// </summary>
        public long[] org_devils;

        /// <summary>
        /// 編集回数
        /// </summary>
        private static int editCount = 0;

        /// <summary>
        /// ゲームチュートリアル情報.
        /// </summary>
        public SCInGameTutorial igt;

        /// <summary>
        /// Set to true by the scene once a summoner result has been applied.
        /// </summary>
        public bool isResultSetSummoner = false;

        /// <summary>
        /// 神姫配置同じ神姫できない確認.
        /// </summary>
        private bool invalidSameDevil = false;

        /// <summary>
        /// 選択済みのパーティ情報.
        /// </summary>
        public Game.Party.Model.Party Party
        {
            get
            {
                return parties[PartyIndex];
            }
        }

        /// <summary>
        /// パーティインデックス.
        /// </summary>
        public int PartyIndex
        {
            get
            {
                // Only one defense party is edited, so the index is fixed at 0.
                return 0;
            }
        }
        /// <summary>
        /// 同じ神姫が設定された場合のフラグ
        /// </summary>
        public bool InvalidSameDevil
        {
            get
            {
                return invalidSameDevil;
            }
            set
            {
                // Update sets this to true when it refuses a devil, and nothing in this class
                // resets it, so it is only cleared through this setter.
                invalidSameDevil = value;
            }
        }

        /// <summary>
        /// 編集回数.
        /// </summary>
        public int EditCount
        {
            get
            {
                // Static, so the value survives across instances of this model.
                return editCount;
            }
        }

        public void Initialize(SCParty[] parties, SCSummoner[] summoners)
        {
            // Forwards to the base overload with both flags false.
            Initialize(parties, summoners, false, false);

        }


        /// <summary>
        /// Places devil_uniq into slot idx. A uniq of 0 changes nothing. Picking the devil already
        /// in that slot empties the slot. A devil whose id (not uniq) matches a devil in another
        /// slot is refused and sets InvalidSameDevil. A devil already in another slot swaps places
        /// with slot idx. Anything else overwrites the slot.
        /// </summary>
        public void Update(int idx, long devil_uniq)
        {
            SCParty party = scParties[0];
            if (devil_uniq == 0)
            {
                return;
            }
            //スワップ選択
            if (party.currentDevils[idx] == devil_uniq)
            {
                // Picking the same devil again clears the slot: with [A,B,0], picking A for slot 0
                // gives [0,B,0].
                party.currentDevils[idx] = 0;
                Update(party);
                return;
            }
            //防衛ミッションのデッキに配置神姫が存在し、同じ神姫を配置しようとしていないか。
            SCDevil[] defDevils = Game.DevilList.Model.OrgDevils;
            // The duplicate check only applies when the chosen uniq is found in OrgDevils;
            // otherwise it is skipped entirely.
            int defIdx = System.Array.FindIndex(defDevils, T => T.uniq == devil_uniq);
            if (defIdx >= 0)
            {
                int selectDefId = defDevils[defIdx].id;
                for (int i = 0; i < party.currentDevils.Length; i++)
                {
                    long devil = party.currentDevils[i];
                    // The target slot and any slot already holding the same uniq are skipped,
                    // because those are replaced or swapped rather than duplicated.
                    if (i == idx)
                    {
                        continue;
                    }
                    if (devil == devil_uniq)
                    {
                        continue;
                    }
                    // Finds another slot holding a different copy with the same id. For example,
                    // uniqs 11 and 12 both have id 5: placing 12 while 11 sits in another slot is
                    // refused.
                    SCDevil data = System.Array.Find(defDevils, T => T.uniq == devil);
                    if (data != null && data.id == selectDefId)
                    {
                        //同じ神姫を配置しているので拒否
                        invalidSameDevil = true;
                        // Returns without calling Update(party), so the party is left exactly as
                        // it was.
                        return;
                    }
                }

            }
            int i2 = System.Array.FindIndex(party.currentDevils, T => T == devil_uniq);
            if (i2 >= 0) //非スワップ確定で、ミッションデッキの中に、未配置神姫が存在する場合はスワップ.
            {
                // A swap keeps every devil once: with [A,B,C], picking B for slot 0 gives i2 = 1,
                // and the party becomes [B,A,C].
                long tmp = party.currentDevils[i2];
                party.currentDevils[i2] = party.currentDevils[idx];
                party.currentDevils[idx] = tmp;
                Update(party);
                return;
            }

            //通常の置き換え.
            party.currentDevils[idx] = devil_uniq;
            // Every path that changes a slot ends with Update(party), so the base model sees the
            // new party.
            Update(party);
        }

        /// <summary>
        /// Looks the summoner up by uniq but stores the summoner's id, not its uniq, into the
        /// party.
        /// </summary>
        public void Update(long summoner_uniq)
        {
            if (scParties != null && scParties.Length > 0)
            {
                SCSummoner summoner = System.Array.Find(scSummoners, T => T.uniq == summoner_uniq);
                // An unknown uniq leaves the party's summoner unchanged.
                if (summoner != null)
                {
                    scParties[0].summoner = summoner.id;
                    Update(scParties[0]);
                }
            }
        }

        /// <summary>
        /// シーン表示時のepに選択済みの神姫を保持しておく。
        /// </summary>
        /// <param name="org_summoner_uniq"></param>
        /// <param name="org_devils"></param>
        public void OriginalParty(long org_summoner_uniq, long[] org_devils)
        {
            // IsEditParty compares against these values, so this must be called before
            // IsEditParty.
            this.org_summoner_uniq = org_summoner_uniq;
            this.org_devils = org_devils;
        }

        /// <summary>
        /// ユーザ操作によって、防衛デッキが変更されているか。
        /// </summary>
        /// <returns></returns>
        public bool IsEditParty()
        {
            // Returns true as soon as the summoner or any slot differs from what OriginalParty
            // stored.
            SCParty party = scParties[0];
            // The party holds a summoner id, so the summoner is found by id to get its uniq for
            // the comparison. If no summoner is found, the summoner check is skipped.
            SCSummoner summoner = System.Array.Find(SCSummoners, T => T.id == party.summoner);

            if (summoner != null && summoner.uniq != org_summoner_uniq)
            {
                return true;
            }
            // A different slot count counts as an edit. It also keeps the loop below within the
            // bounds of org_devils.
            if (party.currentDevils.Length != org_devils.Length)
            {
                return true;
            }
            for (int i = 0; i < party.currentDevils.Length; i++)
            {
                if (party.currentDevils[i] != org_devils[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 操作回数追加.
        /// </summary>
        public void AddEditCount()
        {
            // Raising the count makes any result that carries the old value be ignored in
            // Defense.Scene.ReceiveResult.
            editCount++;
        }

        /// <summary>
        /// 変更パーティの選択状態を確認する。
        /// </summary>
        /// <returns></returns>
        public CheckPartyResponse CheckParty()
        {
            int currentNum = 0;
            SCParty party = scParties[PartyIndex];
            // Empty slots hold 0, so only nonzero uniqs are counted. For example, [0,42,0] gives 1
            // and returns Success.
            foreach (long uniq in party.currentDevils)
            {
                if (uniq != 0)
                {
                    currentNum++;
                }
            }
            if (currentNum == 0)
            {
                return CheckPartyResponse.EmptyParty;
            }

            //正常終了
            return CheckPartyResponse.Success;
        }
    }
}
