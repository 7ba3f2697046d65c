/*
 * Turns a prize into a devil record for display. It copies the devil master data found by the
 * prize id, then applies overrides parsed from the prize's param string. The arc override may also
 * replace the skill in the awakening slot with that arche's skill at level 1.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Peltevex.Game.Prize {
  public class Utility {
		public static Peltevex.Http.Devil.SCDevil GetDevil(Peltevex.Http.Prize.SCPrize prize) {
			var devilSCBD = Common.Context.FindDevil(prize.id);
			if(devilSCBD == null) {
				return null;
			}

			var devil = new Peltevex.Http.Devil.SCDevil ();
			devil.createFrom(devilSCBD);

			// param holds comma-separated key:value pairs, so "arc:2,lv:10,is_awk:1" sets arc 2,
			// level 10 and awakened; a pair without exactly one colon is ignored, and a repeated
			// key keeps its last value.
			var param = prize.param;
			var dic = new Dictionary<string, string>();
			if (!string.IsNullOrEmpty (param)) {
				var pgs = param.Split(',');
				foreach(var pg in pgs) {
					var ps = pg.Split(':');
					if(ps.Length == 2) {
						dic[ps[0]] = ps[1];
					}
				}
			}

			string value = string.Empty;
			int iValue = 0;
		  // If the arc key is present but not an integer, devil.arc keeps its master value and the
		  // arche skill is still applied for that value.
		  if(dic.TryGetValue("arc", out value)) {
		    if(int.TryParse(value, out iValue)) {
		      devil.arc = iValue;
		    }
        SetArcheSkill(devil, GetArcheSkillId(devilSCBD, devil.arc), GetAwkIdx(devilSCBD));
		  }
		  if(dic.TryGetValue("rarity", out value) && int.TryParse(value, out iValue)) {
		    devil.rarity = iValue;
		  }
		  if(dic.TryGetValue("lv", out value) && int.TryParse(value, out iValue)) {
		    devil.lv = iValue;
			}
      if(dic.TryGetValue("is_awk", out value) && int.TryParse(value, out iValue)) {
        devil.is_awk = iValue != 0;
      }
			return devil;
		}

    /// <summary>
    /// Returns the skill id of the matching arche entry; -1 means none was found, and
    /// SetArcheSkill then does nothing.
    /// </summary>
    static int GetArcheSkillId(Peltevex.Http.Devil.SCBD dbd, int type) {
      if(dbd.arches != null) {
        var idx = Array.FindIndex(dbd.arches, T => T.type == type);

        return idx != -1 ? dbd.arches[idx].id : -1;
      }

      return -1;
    }

    static int GetAwkIdx(Peltevex.Http.Devil.SCBD dbd) {
      // Index of the first awakening skill in the master skill list, or -1 if there is none.
      if(dbd.skl != null) {
        var idx = Array.FindIndex(dbd.skl, T => T.is_awake);

        return idx;
      }
      return -1;
    }

    static Peltevex.Http.Devil.SCDevil SetArcheSkill(Peltevex.Http.Devil.SCDevil devil, int id, int awk_idx) {
      // Writes only when both an arche skill and an awakening slot were found and that slot exists
      // on this devil.
      if(devil != null && id != -1 && awk_idx != -1 && devil.skl.Length > awk_idx) {
        devil.skl[awk_idx].id = id;
        devil.skl[awk_idx].lv = 1;
      }
      return devil;
    }
	}
}
