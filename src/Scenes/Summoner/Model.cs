/*
 * Holds the summoner scene's state: the summoner array, the selected index, the party slot with
 * its cached master data, and caches of awaken and detail responses. Initialize has to set the
 * array before PartyIndex, because the PartyIndex setter reads summoners[partyIndex].
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Common;

namespace Peltevex.Scenes.Summoner
{
	public class Model
	{
		// パーティーのインデックス
		private int partyIndex = - 1;

		public SCSummoner[] Summoners
		{
			get
			{
				return summoners;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public int PartyIndex
		{
			get
			{
				return partyIndex;
			}
			set
			{
				// The field starts at -1, so the first assignment of 0 or more triggers the
				// lookup, while assigning the current value skips it. The new value must be a
				// valid index into summoners.
				if (partyIndex != value)
				{
					partyIndex = value;
					bd = Common.Context.FindSummoner(summoners[partyIndex].id);
				}
			}
		}

		public SCBD CurrentBD
		{
			get
			{
				return bd;
			}
		}

		public string VoiceCueSheetName
		{
			get
			{
				if (CurrentBD == null)
					return string.Empty;

				return "vo_chr_" + CurrentBD.img;
			}
		}

		public string VoiceCueName
		{
			get
			{
				if (CurrentBD == null)
					return string.Empty;

				// Range excludes 5, so this yields party_000 to party_004; for example, 3 gives
				// "party_003".
				return "party_" + string.Format("{0:D3}", UnityEngine.Random.Range(0, 5));
			}
		}

		public Dictionary<long, SummonerAwakenInfoResponse> AwakenInfoCache
		{
			get
			{
				return awakenInfoCache;
			}
			set
			{
				awakenInfoCache = value;
			}
		}

		public Dictionary<int, SummonerDetailInfoResponse> DetailInfoCache
		{
			get
			{
				return detailInfoCache;
			}
			set
			{
				detailInfoCache = value;
			}
		}

		public SCInGameTutorial igt;
		public float scrollPos;
		public View.Tab startTab;
		public Argument arg;

		private SCSummoner[] summoners;
		protected int index;
		private SCBD bd;

		private Dictionary<long, SummonerAwakenInfoResponse> awakenInfoCache = new Dictionary<long, SummonerAwakenInfoResponse>();
		private Dictionary<int, SummonerDetailInfoResponse> detailInfoCache = new Dictionary<int, SummonerDetailInfoResponse>();

		public void Initialize(int selected, SCSummoner[] summoners, int partyIndex, SCInGameTutorial igt)
		{
			this.summoners = summoners;
			// This is -1 when no summoner has the selected id.
			this.index = Array.FindIndex(summoners, t => t.id == selected);
			this.PartyIndex = partyIndex;
			this.igt = igt;
		}

		public void UpdateSummoner(SCSummoner summoner)
		{
			// Matches by uniq and replaces the entry in place; a summoner that is not in the array
			// is ignored.
			int t = Array.FindIndex(summoners, T => T.uniq == summoner.uniq);
			if (t < 0) return;

			summoners[t] = summoner;
		}
	}
}
