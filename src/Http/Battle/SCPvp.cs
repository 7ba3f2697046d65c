/*
 * Reads a PvP result from one JSON object: before and after values for tier, ranking points and
 * daily bonus, a nested daily bonus reward, and a point bonus rate. The scalars are plain ints,
 * and SCPrizeEx parses the reward on the same reader. Unknown keys are skipped.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Prize;

namespace Peltevex.Http.Battle {
	public class SCPvp {

		/// <summary>
		/// Each before/after pair arrives as separate keys. An absent key stays 0, so it can't be
		/// told apart from a real 0.
		/// </summary>
		public int tier_before;

		public int tier_after;

		public int ranking_point_before;

		public int ranking_point_after;

		public int daily_bonus_before;

		public int daily_bonus_after;

		public SCPrizeEx daily_bonus_reward;

		/// <summary>
		/// 今日の２倍ボーナスの発生した数値です
		/// </summary>
		public int point_bonus_rate;

		public SCPvp() {}
		
		public SCPvp(Reader __reader) {
			if (__reader == null) {
				return;
			}
			while (true) {
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "tier_before":
				this.tier_before = __reader.GetToken().Int;
				break;
			case "tier_after":
				this.tier_after = __reader.GetToken().Int;
				break;
			case "ranking_point_before":
				this.ranking_point_before = __reader.GetToken().Int;
				break;
			case "ranking_point_after":
				this.ranking_point_after = __reader.GetToken().Int;
				break;
			case "daily_bonus_before":
				this.daily_bonus_before = __reader.GetToken().Int;
				break;
			case "daily_bonus_after":
				this.daily_bonus_after = __reader.GetToken().Int;
				break;
			case "daily_bonus_reward":
				// SCPrizeEx reads the whole nested object and leaves the reader at the next key.
				this.daily_bonus_reward = new SCPrizeEx(__reader);
				break;
			case "point_bonus_rate":
				this.point_bonus_rate = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

}
