/*
 * Static accessors for values held in a skill's active block: the passive flag, the MP and
 * press-turn amounts read through GetOtherBool/GetOtherInt, the heal MP amount, and a random stat
 * buff. Each returns false or 0 when IsNullActive reports a missing skill or active part, so
 * callers need no null checks of their own.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Http.DevilSkill;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// 悪魔スキル情報は結構汎用的に使うため集約してみる
    /// うまく使ってバトルと交換と融合は汎用化したい
    /// </summary>
    public class SkillActive
    {
        /// <summary>
        /// パッシブスキルか
        /// </summary>
        public static bool IsPassSkill(SCObsBD skill)
        {
            // Only the flag read through GetOtherBool decides this, and a missing skill or active
            // part counts as not passive.
            if (IsNullActive(skill) || (!skill.active.GetOtherBool(10)))
            {
                return false;
            }
            return true;
        }

        public static int MPDamage(SCObsBD skill)
        {
            if (IsNullActive(skill))
            {
                return 0;
            }
            return skill.active.GetOtherInt(11);
        }

        /// <summary>
        /// 追加ターン数を取得
        /// </summary>
        public static int PressturnDamage(SCObsBD skill)
        {
            if (IsNullActive(skill))
            {
                return 0;
            }
            return skill.active.GetOtherInt(6);
        }

        /// <summary>
        /// 減少ターン数を取得
        /// </summary>
        public static int PressturnHeal(SCObsBD skill)
        {
            if (IsNullActive(skill))
            {
                return 0;
            }
            return skill.active.GetOtherInt(5);
        }

        /// <summary>
        /// MP回復値を取得
        /// </summary>
        public static int MPHeal(SCObsBD skill)
        {
            if (IsNullActive(skill))
            {
                return 0;
            }
            var healData = skill.active.heal;
            // A skill without a heal payload restores no MP.
            if (healData == null)
            {
                return 0;
            }
            return healData.mp;
        }

        /// <summary>
        /// 乱数補正取得
        /// </summary>
        public static bool RandomBuff(SCObsBD skill, out sbyte buff_atk, out sbyte buff_vit, out sbyte buff_agi)
        {
            buff_atk = 0;
            buff_vit = 0;
            buff_agi = 0;

            if (IsNullActive(skill))
            {
                return false;
            }

            SCObsActive active = skill.active;
            SCObsAtvBuff buff = active.buff;
            // The buff only applies when random is positive; a skill with a buff but random 0
            // returns false, with all three outputs at 0.
            if ((buff != null) && (buff.random > 0))
            {
                // Ordering by fresh GUIDs shuffles the three stat slots, and the first min(random,
                // 3) of them are copied from the buff. With random 2, two of attack, vitality
                // (taken from buff.def) and agility get their buff values and the third stays 0;
                // random above 3 still fills only all three.
                var list = new int[] { 1, 2, 3 }.OrderBy(i => Guid.NewGuid()).ToArray();
                for (int i = 0, loop = Math.Min((int)buff.random, 3); i < loop; ++i)
                {
                    switch (list[i])
                    {
                        case 1:
                            buff_atk = buff.atk;
                            break;
                        case 2:
                            buff_vit = buff.def;
                            break;
                        case 3:
                            buff_agi = buff.agi;
                            break;
                    }
                }
                return true;
            }

            return false;
        }

        public static bool IsNullActive(SCObsBD skill)
        {
            return (skill == null) || (skill.active == null);
        }

        // End of Methods
    }
}
