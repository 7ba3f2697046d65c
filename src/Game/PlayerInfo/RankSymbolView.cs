/*
 * Creates a rank symbol under a root and writes the rank text into it. The prefab is chosen from
 * the rank and an on/off flag. It falls back to the s prefab when creating the chosen one returns
 * null.
 */
using System;
using Peltevex.Common;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Game.PlayerInfo
{
	public class RankSymbolView : MonoBehaviour {

		[SerializeField] private Text	rank_txt;

		public static RankSymbolView Create(string rank, Transform root, bool isRankuped = true) {
			// A null or empty rank creates nothing and returns null.
			if (string.IsNullOrEmpty(rank)) {
				return null;
			}

			// プレハブ名
			string lower_rank = rank.ToLower();
			// Ranks starting with s keep their full lowercase text, while others are cut to one
			// letter: "A+" uses symbol_a_on_item.
			if (!lower_rank.StartsWith("s")) { // s, ss, sss
				lower_rank = lower_rank.Substring(0, 1);
			}

			// プレハブ
			string sub_name = string.Empty;
			if (isRankuped) {
				sub_name += "_on";
			} else {
				sub_name += "_off";
			}
			RankSymbolView view = Manager.Create<RankSymbolView>("Prefabs/Society/Rankup/symbol_" + lower_rank + sub_name + "_item", root, "society_rankup");
			if (view == null) {
				view = Manager.Create<RankSymbolView>("Prefabs/Society/Rankup/symbol_s" + sub_name + "_item", root, "society_rankup");
			}

			view.Setup(rank);
            
			return view;
		}
        
		private void Setup(string rank) {
			rank_txt.text = rank;
		}


	}
}
