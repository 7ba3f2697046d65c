/*
 * Argument carries the slot index, party, current devil, message, tutorial data and focus into the
 * scene; isVisibleMenu defaults to true and the constructor does not set it. Model adds the party,
 * the slot index and the current devil to the list model, and it keeps that devil first after
 * every sort. Result hands the party back to the caller.
 */
using TALVORA;
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.DevilSelect
{
	public class Argument
	{
		public int idx;
		public SCParty party;
		public long selected;
		public string msg;
		public SCInGameTutorial igt;
		public long tutorialPartyDevil;
		public int focus;
		public bool isVisibleMenu = true;

		public Argument(int idx, SCParty party, long selected, string msg, SCInGameTutorial igt, long tutorialPartyDevil, int focus = 0) {
			this.idx = idx;
			this.party = party;
			this.selected = selected;
			this.msg = msg;
			this.igt = igt;
			this.tutorialPartyDevil = tutorialPartyDevil;
			this.focus = focus;
		}
	}

	public class Model : Peltevex.Game.DevilList.Model
	{
		public long tutorialPartyDevil;

		private SCParty party;

		private int devilIndex;

		private long selected;

		public SCParty Party {
			get { return party; }
		}

		public int DevilIndex {
			get { return devilIndex; }
		}

		public long Selected {
			get { return selected; }
		}

		public bool IsVisibleMenu { get; set; }

		public void Initialize (SCParty party, int devilIndex, long selected)
		{
			this.party = party;
			this.devilIndex = devilIndex;
			this.selected = selected;

			// The slot state is stored first, then the base list is initialised with the order
			// sort, descending, and the race filter.
			Initialize ("DevilSelect", Model.Sort.Order, Model.Order.Descend, Model.Filter.Race);
		}

		/// <summary>
		/// After the base sort, the selected devil is moved to index 0 by adjacent swaps, and the
		/// others keep their relative order. [A, B, S, C] becomes [S, A, B, C]. When the index is 0
		/// or -1 nothing moves.
		/// </summary>
		public override void SortAndFilter () {
			base.SortAndFilter ();

			int found_idx = System.Array.FindIndex (orderedDevils, t => t.uniq == selected);
			if (found_idx > 0) {
				for (int j = found_idx; j >= 1; --j) {
					var removeTo = orderedDevils[j];
					orderedDevils[j] = orderedDevils[j-1];
					orderedDevils[j-1] = removeTo;
				}
			}
		}

        /// <summary>
        /// Applies the same move-to-front to any uniq without re-sorting; an unknown uniq leaves
        /// the order as it is.
        /// </summary>
        public void SortTop(long uniq)
        {
            int found_idx = System.Array.FindIndex(orderedDevils, t => t.uniq == uniq);
            if (found_idx > 0)
            {
                for (int j = found_idx; j >= 1; --j)
                {
                    var removeTo = orderedDevils[j];
                    orderedDevils[j] = orderedDevils[j-1];
                    orderedDevils[j-1] = removeTo;
                }
            }
        }
	}

	public class Result
	{
		public SCParty party;
	}
}
