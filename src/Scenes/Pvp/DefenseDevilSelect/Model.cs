/*
 * Devil list model used to choose the devil for one defense slot. It stores the party, slot index,
 * currently selected devil and edit-count snapshot. It then initializes the base list with the
 * "DevilSelect" key, Order sort, descending order and a race filter. After each sort, the selected
 * devil is moved to the front of orderedDevils; SortTop does the same for any uniq.
 */
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Party;
using System;
namespace Peltevex.Scenes.Pvp.DefenseDevilSelect
{
    /// <summary>
    /// 防衛対象神姫選択モデルクラス.
    /// </summary>
    public class Model : Game.DevilList.Model
    {
        /// <summary>
        /// 選択状態のパーティ情報.
        /// </summary>
        private SCParty party;

        /// <summary>
        /// パーティ上の配置位置.
        /// </summary>
        private int devilIndex;

        /// <summary>
        /// 選択状態の神姫.
        /// </summary>
        private long selected;

        /// <summary>
        /// 編集回数.
        /// </summary>
        private int editCount;

        /// <summary>
        /// 防衛対象選択中のパーティ情報.
        /// </summary>
        public SCParty Party
        {
            get
            {
                return party;
            }
        }

        /// <summary>
        /// パーティインデックス.
        /// </summary>
        public int DevilIndex
        {
            get
            {
                return devilIndex;
            }
        }

        /// <summary>
        /// 防衛選択状態の神姫.
        /// </summary>
        public long Selected
        {
            get
            {
                return selected;
            }
        }

        /// <summary>
        /// This is the snapshot passed in through the argument and handed back in Result unchanged.
        /// </summary>
        public int EditCount
        {
            get
            {
                return editCount;
            }

        }

        public bool IsVisibleMenu { get; set; }


        public void Initialize(SCParty party, int devilIndex, long selected, int editCount)
        {
            this.party = party;
            this.devilIndex = devilIndex;
            this.selected = selected;
            this.editCount = editCount;
            // selected is stored before this call because SortAndFilter reads it.
            Initialize("DevilSelect", Sort.Order, Order.Descend, Filter.Race);
        }

        public override void SortAndFilter()
        {
            base.SortAndFilter();
            // Adjacent swaps move the match to index 0 while keeping the others in order:
            // [A,B,S,C] becomes [A,S,B,C], then [S,A,B,C]. An index of 0 (already first) or -1
            // (not listed) changes nothing.
            int idx = Array.FindIndex(orderedDevils, t => t.uniq == selected);
            if (idx > 0)
            {
                for (int i = idx; i >= 1; i--)
                {
                    var tmp = orderedDevils[i];
                    orderedDevils[i] = orderedDevils[i - 1];
                    orderedDevils[i - 1] = tmp;
                }
            }
        }

        /// <summary>
        /// Same move-to-front as in SortAndFilter, for any uniq, without re-sorting the list.
        /// </summary>
        public void SortTop(long uniq)
        {
            int idx = Array.FindIndex(orderedDevils, t => t.uniq == uniq);
            if (idx > 0)
            {
                for (int i = idx; i >= 1; i--)
                {
                    var tmp = orderedDevils[i];
                    orderedDevils[i] = orderedDevils[i - 1];
                    orderedDevils[i - 1] = tmp;
                }
            }
        }
    }
}
