/*
 * Builds a list of level-floor EXP values for a devil. It starts at the level that contains
 * exp_min and walks upward one level at a time through Common.Context.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Peltevex
{
	namespace Game
	{
		namespace Result
		{
			public class Utility
			{
				/// <summary>
				/// 悪魔のEXPテーブル作成
				/// </summary>
				/// <param name="exp_min">レベルを決定するEXPの最低値</param>
				/// <param name="exp_max">レベルを決定するEXPの最大値</param>
				/// <param name="level_max">この値を超えるレベルは積極的に配列に追加しない</param>
				/// <param name="addNextLevel">exp_maxを超える値の次のEXPを配列に追加</param>
				/// <returns>悪魔のレベル増加分のEXP値配列</returns>
				public static int[] MakeDevilExpTable(
					int exp_min,
					int exp_max,
					int level_max,
					bool addNextLevel
				) {
					List<int> exps = new List<int>();
					int exp = exp_min;
					int lv = Common.Context.GetLevel(exp);

					// Each pass appends the floor of lv, then stops at level_max, at the end of
					// devil_level, or once the appended floor passes exp_max. For example, exp_min
					// in level 3 with exp_max between the floors of 5 and 6 yields floors 3, 4, 5,
					// 6.
					while (true) {
						exp = Common.Context.GetExpFloor(lv);
						exps.Add(exp);
						if (lv + 1 > level_max) {
							break;
						}
						if (lv + 1 > Common.Context.devil_level.Length - 1) {
							break;
						}
						if (exp > exp_max) {
							break;
						}
						lv++;
					}

					// This is only taken when exp is still at or below exp_max, meaning a cap
					// stopped the loop. Both clamps keep lv inside level_max and the devil_level
					// table.
					if (addNextLevel && exp <= exp_max) {
						lv++;
						lv = Mathf.Clamp(lv, 0, level_max);
						lv = Mathf.Clamp(lv, 0, Common.Context.devil_level.Length - 1);
						exp = Common.Context.GetExpFloor(lv);
						exps.Add(exp);
					}

					return exps.ToArray();
				}

			}
		}
	}
}
