/*
 * Holds the park party's summoner, five devil slots and area data. It saves the choice to
 * PlayerPrefs under QuestParkParty as the summoner uniq followed by one slash-separated uniq per
 * slot, with 0 for an empty slot. SetParty reads that string back and falls back to the first
 * non-null summoner.
 */
using System;
using UnityEngine;
using Peltevex.Http.Quest;
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.BattleParkParty
{
	public class Model
	{
		public string progress;
		public SCSummoner[] smns;

		public SCQuestPark QuestPark { get; set; }

		public string AreaName { get; set; }
		public string AreaGimmick { get; set; }

		public SCParty Party { get; set; }

		public SCSummoner Smn { get; set; }

		/// <summary>
		/// Fixed at five slots; saved strings and the uniq arrays built from them follow this
		/// length.
		/// </summary>
		private SCDevil[] dvls = new SCDevil[5];
		public SCDevil[] Dvls { get { return dvls; } }

		/// <summary>
		/// Summoner 12 with devils 34 and 56 in slots 0 and 2 saves "12/34/0/56/0/0". With no
		/// summoner, the string starts with a slash.
		/// </summary>
		public void SavePrefs()
		{
			string save_str = string.Empty;
			if(Smn != null)
			{
				save_str = Smn.uniq.ToString();
			}
			if (dvls != null) {
				for (int i = 0; i < dvls.Length; ++i)
				{
					if(dvls[i] != null)
					{
						save_str += "/" + dvls[i].uniq.ToString();
					}
					else
					{
						save_str += "/0";
					}
				}
			}
			PlayerPrefs.SetString("QuestParkParty", save_str);
		}

		public string LoadPrefs()
		{
			return PlayerPrefs.GetString("QuestParkParty", string.Empty);
		}

		public void SetParty()
		{
			string party_str = LoadPrefs();

			if (!string.IsNullOrEmpty(party_str)) {
				long smn_uniq, dvl_uniq;
				// A leading slash (no saved summoner) gives index 0. The whole string then fails
				// to parse, the first non-null summoner is used, and Substring(1) drops that
				// slash.
				int str_index = party_str.IndexOf("/");
				string smn_str = party_str;
				if(str_index > 0)
				{
					smn_str = party_str.Substring(0, str_index);
				}
				// A summoner that is already chosen is kept.
				if(long.TryParse(smn_str, out smn_uniq) && Smn == null)
				{
					Smn = Array.Find(smns, delegate(SCSummoner T) {
						return T != null && T.uniq == smn_uniq;
					});
				}
				if(Smn == null)
				{
					Smn = Array.Find(smns, delegate(SCSummoner T) {
						return T == null ? false : true;
					});
				}
				party_str = party_str.Substring(str_index + 1);

				// Each token fills one slot, and a token that fails to parse clears its slot. Once
				// the last token is consumed the loop stops, and any later slots keep their
				// values.
				for (int i = 0; i < dvls.Length; ++i) {
					str_index = party_str.IndexOf("/");

					string dvl_str;
					if (str_index > 0) {
						dvl_str = party_str.Substring(0, str_index);
					} else {
						dvl_str = party_str;
					}

					if (long.TryParse (dvl_str, out dvl_uniq)) {
						// Array.Find yields null when no owned devil has that uniq, so a devil
						// that is no longer owned empties its slot.
						dvls [i] = Array.Find (Game.DevilList.Model.OrgDevils, delegate(SCDevil T) {
							return T.uniq == dvl_uniq;
						});
					} else {
						dvls [i] = null;
					}
					if (str_index > 0) {
						party_str = party_str.Substring (str_index + 1);
					} else {
						break;
					}
				}
			}
			else
			{
				if(Smn == null)
				{
					Smn = Array.Find(smns, delegate(SCSummoner T) {
						return T == null ? false : true;
					});
				}
			}
		}
	}
}
