/*
 * Computes healing amounts for devils from the shared constants, reducing the heal when the devil
 * has condition type 5.
 */
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// ディ用計算式
    /// </summary>
    public static class DevilCalc
    {
        public static int Ridea(ModelDevil devil)
        {
            // The base heal is HPMax times the ratio built from redia_heal_rate, truncated to an
            // integer.
            int value = Number.truncate(devil.HPMax * Number.percentToRatio(Common.Context.consts.redia_heal_rate));

            // 回復増減
            value = Curse(value, devil, SkillSummoner.CurseUp(devil));

            return value;
        }

        public static int Curse(int value, ModelDevil devil, int summonerUp)
        {
            ModelDevil.ConditionArray conditions = devil.Conditions;

            // 回復量減少
            if (conditions.hasType(5) == true)
            {
                // The cut uses the constant rate plus the summoner's bonus. For example, 200 with
                // a ratio of 0.3 loses truncate(60) and gives 140; the Max keeps the result from
                // going below 0.
                value = UnityEngine.Mathf.Max(value - Number.truncate(value * Number.percentToRatio(Common.Context.consts.curse_decrease_rate + summonerUp)), 0);
            }

            return value;
        }
    }
}
