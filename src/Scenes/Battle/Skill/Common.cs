/*
 * Static checks that decide whether a devil skill would take effect on given targets, plus helpers
 * that derive a skill's attack value and hit count. The per-effect *Worked methods each read one
 * payload of skill.active and test a single target. They report through callbacks: workedAction
 * gets the overall answer and checkAction gets each matching condition or status. When the payload
 * is missing they return without calling either callback. IsInvocableSkill and IsSmnInvocableSkill
 * run these methods over a group, capture the callback result in a shared nullable flag, and stop
 * at the first target that reports true.
 */
using System;
using UnityEngine;
using Peltevex;
using Peltevex.Game.Devil;
using Peltevex.Http.DevilSkill;

namespace Peltevex.Scenes.Battle.Skill
{
    /// <summary>
    /// 悪魔合体スキル処理の共通処理クラス
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 解除反射ワーク
        /// </summary>
        public static void GoodCancelWorked(ModelDevil target, SCObsBD skill, Action<bool> workedAction = null, Action<short> checkAction = null)
        {
            // Without a good_cancel payload neither callback is called, so a caller waiting on
            // workedAction gets no answer at all.
            if ((skill == null) || (skill.active == null) || skill.active.good_cancel == null)
            {
                return;
            }

            SCObsActive active = skill.active;
            SCObsAtvGoodCancel good_cancel = active.good_cancel;

            // Shared test for each flag: a dead target never matches; otherwise a flag that is
            // set, whose condition type is present on the target, reports that type through
            // checkAction and counts as a match.
            Func<bool, short, bool> _workCondition = (bool isCheck, short type) =>
            {
                if (target.IsDead())
                {
                    return false;
                }
                else if (isCheck && target.Conditions.hasType(type))
                {
                    checkAction?.Invoke(type);
                    return true;
                }
                return false;
            };

            // Only cancel-type skills report a result; any other skill that carries a good_cancel
            // payload returns silently.
            if (active.IsGoodCancel()) // 解除系
            {
                // Every test below runs whatever the earlier ones returned, so checkAction fires
                // once per present condition rather than only for the first; isCheck ends true if
                // any one matched.
                bool isCheck = false;
                if (_workCondition(good_cancel.charge_phy, 11))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.charge_mag, 12))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.force_cri, 13))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.repel_phy, 8))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.repel_mag, 9))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.barrier, 14))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.redia, 15))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.repel_mag, 16))
                {
                    isCheck = true;
                }
                if (_workCondition(good_cancel.avoid_death, 10))
                {
                    isCheck = true;
                }
                workedAction?.Invoke(isCheck);
            }
        }

        /// <summary>
        /// 蘇生反射ワーク
        /// </summary>
        public static void RessurectWorked(ModelDevil target, SCObsBD skill, Action<bool> workedAction = null)
        {
            if ((skill == null) || (skill.active == null) || skill.active.heal == null)
            {
                return;
            }

            SCObsActive active = skill.active;
            SCObsAtvHeal heal = active.heal;
            // Reports only for skills whose heal payload has a positive ressurect value: false for
            // a living target, true for a dead one. A zero value leaves workedAction uncalled.
            if (heal.ressurect > 0)
            {
                if (!target.IsDead())
                {
                    workedAction?.Invoke(false);
                    return;
                }

                workedAction?.Invoke(true);
            }
        }

        /// <summary>
        /// Works like the other *Worked methods, but tests the target's bad-resist enhancement
        /// instead of its conditions and has no skill-type gate, so any skill carrying a bad_resist
        /// payload always gets an answer through workedAction.
        /// </summary>
        public static void BadResistWorked(ModelDevil target, SCObsBD skill, Action<bool> workedAction = null, Action<int, int> checkAction = null)
        {
            if ((skill == null) || (skill.active == null) || skill.active.bad_resist == null)
            {
                return;
            }

            SCObsActive active = skill.active;
            SCObsAtvBadResist bad_resist = active.bad_resist;

            // Each payload value is narrowed to short before BadResist.IsCheck, while checkAction
            // receives the status first and then the unnarrowed value; a dead target matches
            // nothing.
            Func<int, int, bool> _workCondition = (int value, int status) =>
            {
                if (target.IsDead())
                {
                    return false;
                }
                else if (target.Enhance.BadResist.IsCheck(status, (short)value))
                {
                    checkAction?.Invoke(status, value);
                    return true;
                }
                return false;
            };

            // All six checks run in sequence, so checkAction can fire several times for one
            // target.
            bool isCheck = false;// 毒 < 1
            if (_workCondition(bad_resist.poison, 1)) isCheck = true;
            if (_workCondition(bad_resist.bind, 2)) isCheck = true;// 呪縛 < 2
            if (_workCondition(bad_resist.charm, 3)) isCheck = true;// 魅了 < 3
            if (_workCondition(bad_resist.close, 4)) isCheck = true;// 封印 < 4
            if (_workCondition(bad_resist.curse, 5)) isCheck = true;// 呪い < 5
            if (_workCondition(bad_resist.infirmity, 6)) isCheck = true;// 衰弱 < 6
            workedAction?.Invoke(isCheck);
        }

        /// <summary>
        /// 毒回復反射ワーク
        /// </summary>
        public static void BadHealWorked(ModelDevil target, SCObsBD skill, Action<bool> workedAction = null, Action<short> checkAction = null)
        {
            // A missing heal payload, or a skill that fails IsBadHeal further down, leaves both
            // callbacks uncalled.
            if ((skill == null) || (skill.active == null) || skill.active.heal == null)
            {
                return;
            }

            SCObsActive active = skill.active;
            SCObsAtvHeal heal = skill.active.heal;

            // Same rule as in GoodCancelWorked: skip dead targets, and match when the heal flag is
            // set and the target currently has that condition.
            Func<bool, short, bool> _workCondition = (bool isCheck, short type) =>
            {
                if (target.IsDead())
                {
                    return false;
                }
                else
                    if (isCheck && target.Conditions.hasType(type))
                {
                    checkAction?.Invoke(type);
                    return true;
                }
                return false;
            };

            if (active.IsBadHeal())
            {
                bool isCheck = false;// 毒
                if (_workCondition(heal.poison, 1)) isCheck = true;
                if (_workCondition(heal.bind, 2)) isCheck = true;// 呪縛
                if (_workCondition(heal.charm, 3)) isCheck = true;// 魅了
                if (_workCondition(heal.close, 4)) isCheck = true;// 封印
                if (_workCondition(heal.curse, 5)) isCheck = true;// 呪い
                if (_workCondition(heal.infirmity, 6)) isCheck = true;// 衰弱
                workedAction?.Invoke(isCheck);
            }
        }

        /// <summary>
        /// A null devil gives false without consulting the flag loop.
        /// </summary>
        public static bool IsAnalyzeBlindCheck(ModelDevil devil)
        {
            if (devil == null)
            {
                return false;
            }

            // The predicate handed to BattleCommon.AnalyzeFlagLoop is true for a flag whose bit is
            // clear in devil.Analyze.attr and false when Analyze is null; whatever the loop makes
            // of those answers is returned as is.
            bool result = BattleCommon.AnalyzeFlagLoop((int index, int flag) =>
            {
                Analyze analyze = devil.Analyze;
                if (analyze == null)
                    return false;
                else if ((analyze.attr & flag) == 0)
                    return true;
                return false;
            }, false);

            return result;
        }

        /// <summary>
        /// Reports whether any living devil in the group is blind to analysis, and does so only for
        /// skills that open analysis on one or all targets; other skills get no callback.
        /// </summary>
        public static void AnalyzeOpenWorked(SCObsBD skill, ModelGroup target, Action<bool> action)
        {
            if ((skill == null) || (skill.active == null))
            {
                return;
            }

            SCObsActive active = skill.active;
            if (!(active.IsAnalyzeOneOpen() || active.IsAnalyzeAllOpen()))
            {
                return;
            }

            bool isCheck = false;
            // Dead devils are skipped and the scan stops at the first blind one; an empty group,
            // or one with no blind devil, reports false.
            foreach (ModelDevil devil in target)
            {
                if (devil.IsDead()) continue;

                bool isBlind = IsAnalyzeBlindCheck(devil);
                if (isBlind)
                {
                    isCheck = true;
                    break;
                }
            }

            action?.Invoke(isCheck);
        }

        /// <summary>
        /// 使用可否
        /// </summary>
        public static bool IsInvocableSkill(SCObsBD skill, ModelGroup part, ModelGroup opp)
        {
            // A null skill or active part is never usable.
            if ((skill == null) || (skill.active == null))
            {
                return false;
            }

            SCObsActive active = skill.active;
            bool? isResult = null;

            // バトル画面からしか呼ばれないチェックだから
            // 下がんばればムリやり合体でもチェックできるけど
            if (!active.IsTargetPartAll && !active.IsTargetPartRandom)
            {
                // Skills that target neither a whole side nor random members are treated as usable
                // without looking at any target.
                return true;
            }

            // Targets default to the opposing group; IsTargetPart switches them to the user's own
            // group.
            ModelGroup target_group = opp;
            if (active.IsTargetPart)
            {
                target_group = part;
            }

            // Any damage, buff, good, good-cancel or bad payload makes the skill usable outright;
            // only skills with none of these go on to the revive check.
            if (active.damage != null)
            {
                return true;
            }

            if (active.buff != null)
            {
                return true;
            }

            if (active.good != null)
            {
                return true;
            }

            if (active.good_cancel != null)
            {
                return true;
            }

            if (active.bad != null)
            {
                return true;
            }

            // Runs a check, then reads isResult, which the check's callback may have overwritten;
            // a value left over from an earlier call is never true here, because a true result
            // returns at once.
            Func<System.Action, bool> call_check = (System.Action _act) =>
            {
                _act.Invoke();
                if ((isResult != null) && (bool)isResult)
                {
                    return true;
                }
                return false;
            };

            // 蘇生
            foreach (ModelDevil elm in target_group)
            {
                // Returns at the first dead member when the skill revives; each living member sets
                // isResult to false.
                if (call_check(() =>
                {
                    RessurectWorked(elm, skill, (bool isWorked) =>
                    {
                        isResult = isWorked;
                    });
                }))
                {
                    return true;
                }
            }

            // isResult is false only when the skill revives and every member of a non-empty group
            // is alive, so a fly text tells the player why the skill is refused. With no revive
            // effect or an empty group it stays null, and the skill counts as usable.
            if ((isResult != null) && !(bool)(isResult))
            {
                Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("battle_skill_resurrect_unusable"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// サマナー用使用可否
        /// </summary>
        public static bool IsSmnInvocableSkill(SCObsBD skill, ModelGroup part, ModelGroup opp)
        {
            // A null skill or active part is never usable.
            if ((skill == null) || (skill.active == null))
            {
                return false;
            }

            SCObsActive active = skill.active;
            bool? isResult = null;

            // 暗視眼
            AnalyzeOpenWorked(skill, opp, (bool isWorked) =>
            {
                isResult = isWorked;
            });

            // A living opponent blind to analysis makes an analysis-opening skill usable at once;
            // a false answer stays in isResult and decides the outcome if no later check reports.
            if ((isResult != null) && (bool)isResult)
            {
                return true;
            }

            // Targets are chosen as in IsInvocableSkill: opponents unless IsTargetPart selects the
            // user's side.
            ModelGroup target_group = opp;
            if (active.IsTargetPart)
            {
                target_group = part;
            }

            Func<System.Action, bool> call_check = (System.Action _act) =>
            {
                _act.Invoke();
                if ((isResult != null) && (bool)isResult)
                {
                    return true;
                }
                return false;
            };

            // For each member, cure, cancel and revive are tried in that order and the first true
            // answer returns; checkAction gets an empty handler because only the overall answer
            // matters here.
            foreach (ModelDevil elm in target_group)
            {
                // 解毒
                if (call_check(() =>
                {
                    BadHealWorked(elm, skill, (bool isWorked) =>
                    {
                        isResult = isWorked;
                    }, (short type) =>
                    { });
                }))
                {
                    return true;
                }

                // 解除
                if (call_check(() =>
                {
                    GoodCancelWorked(elm, skill, (bool isWorked) =>
                    {
                        isResult = isWorked;
                    }, (short type) =>
                    { });
                }))
                {
                    return true;
                }

                // 蘇生
                if (call_check(() =>
                {
                    RessurectWorked(elm, skill, (bool isWorked) =>
                    {
                        isResult = isWorked;
                    });
                }))
                {
                    return true;
                }
            }

            // The final answer comes from whichever check reported last: false refuses the skill,
            // while a skill no check applied to keeps isResult null and counts as usable. Unlike
            // IsInvocableSkill, no message is shown.
            if ((isResult != null) && !(bool)(isResult))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills atk with the skill's attack value and returns true; with no devil or no damage
        /// payload, atk stays 0 and the result is false.
        /// </summary>
        public static bool CalcDamageAtk(ModelDevil devil, SCObsBD skill, out float atk)
        {
            atk = 0f;
            if (devil == null)
            {
                return false;
            }

            if ((skill == null) || (skill.active == null) || skill.active.damage == null)
            {
                return false;
            }

            var damage = skill.active.damage;
            var coef = damage.atk_coef;
            float value_base;
            // Physical skills scale PATK by atk_coef and magic skills scale MATK by it; any other
            // type adds no base value. For example, PATK 100 with coef 1.5 gives 150.
            if (skill.active.IsPhy())
            {
                value_base = devil.PATK * coef;
            }
            else if (skill.active.IsMag())
            {
                value_base = devil.MATK * coef;
            }
            else
            {
                value_base = 0;
            }

            // A second term adds the devil's value for status atk_s_st times atk_s_coef; a status
            // value of 20 with coef 0.5 turns the example total into 150 + 10 = 160.
            float value_status = devil.GetStatusValue(damage.atk_s_st) * damage.atk_s_coef;
            atk = value_base + value_status;
            return true;
        }

        /// <summary>
        /// Draws a random hit count for the skill, or returns 0 when the skill or its active part
        /// is null.
        /// </summary>
        public static int CalcRandomHit(SCObsBD skill, ModelSummoner summoner)
        {
            if ((skill == null) || (skill.active == null))
            {
                return 0;
            }

            // The summoner bonus from SkillSummoner.RandomMinUp raises only the lower bound, which
            // is then capped at hit_max so the range cannot invert: hit_min 2, bonus 3 and hit_max
            // 4 give a lower bound of 4.
            int minimum_hit = skill.active.hit_min + SkillSummoner.RandomMinUp(summoner);
            int maximum_hit = skill.active.hit_max;
            minimum_hit = Mathf.Min(minimum_hit, maximum_hit);
            int randHit = Peltevex.Common.RandomWELL.Range(minimum_hit, maximum_hit + 1);
            return randHit;
        }

        // End of Methods
    }
}
