/*
 * Gathers battle modifiers from a unit's passive skills: summed MP, damage, critical and boost
 * adjustments, chance-based press-turn and ailment effects, an attack attribute flag, and whether
 * an attribute hit gets past a resistance. Each public method hands a lambda to PassiveFunc or
 * PassiveFuncOne. PassiveFunc visits every passive so the lambda can add to a captured total.
 * PassiveFuncOne stops at the first passive whose lambda returns true. Both walk the same sources
 * in order: the unit's SkillBD array, its sub-passive level skills, its sub-passive state skills,
 * then its group's world passives. IsPntResist calls CanPenatrateAttr, which falls back to
 * IsAlivePnt.
 */
using System;
using System.Collections.Generic;
using Peltevex.Scenes.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.Config;
using Peltevex.Game;
using Peltevex.Game.Battle;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// Stateless; every member is static and results live only in locals captured by the lambdas.
    /// </summary>
    public class SkillPassive
    {
        /// <summary>
        /// MP回復量増加
        /// </summary>
        public static int MPRecoveryInc(ModelDevil model)
        {
            int result = 0;

            // Values from every source are summed, so passives stack; for example, two passives
            // with 5 and 3 at index 7 give 8. A passive with 0 adds nothing and is not logged.
            PassiveFunc(model, null, (passive, skill) =>
            {
                int val = passive.GetOtherInt(7);
                if (val != 0)
                {
                    Manager.EventTriggerRateLog("パッシブ増加 : " + skill.name + " " + val, false);
                }
                result += val;
            });

            return result;
        }

        /// <summary>
        /// MP消費量減少
        /// </summary>
        public static int MPCostDown(ModelDevil model)
        {
            int result = 0;

            // Same summing as MPRecoveryInc, but over index 6 of GetOtherInt.
            PassiveFunc(model, null, (passive, skill) =>
            {
                int val = passive.GetOtherInt(6);
                if (val != 0)
                {
                    Manager.EventTriggerRateLog("パッシブ消費減 : " + skill.name + " " + val, false);
                }
                result += val;
            });

            return result;
        }

        /// <summary>
        /// プレスターン増加
        /// </summary>
        public static int PressturnBonus(ModelDevil model)
        {
            int result = 0;

            PassiveFunc(model, null, (passive, skill) =>
            {
                // Only passives whose index 11 equals 1 take part; the others return before any
                // roll.
                var type = passive.GetOtherInt(11);
                if (type != 1) return;
                var num = passive.GetOtherInt(12);
                var rate = passive.GetOtherFloat(13);
                // Each qualifying passive rolls on its own, so bonuses can partly apply: two
                // passives worth 1 each may add 0, 1 or 2. The log line is written before the
                // roll, whether or not it succeeds.
                if (num != 0)
                {
                    Manager.EventTriggerRateLog("パッシブボーナス : " + skill.name + " 確率 " + rate + " 値 " + num, false);
                    if (BattleCommon.Random.LE(rate, true))
                        result += num;
                }
            });

            return result;
        }

        /// <summary>
        /// ターン消費無し系スキル取得
        /// </summary>
        public static SCObsBD PressturnKeep(ModelDevil model, ModelDevil target, ActionResultType actRes)
        {
            SCObsBD result = null;
            var condManager = BattleCommon.Singleton<ConditionalManager>.Instance;

            // Stops at the first passive whose ConditionalManager.AttackValue (mode 2) is positive
            // and whose roll succeeds; later passives are not rolled. The returned value is that
            // skill itself, or null if none fired.
            PassiveFuncOne(model, (passive, skill) =>
            {
                float value = condManager.AttackValue(passive, 2, actRes, model, target);
                if (value > 0)
                {
                    Manager.EventTriggerRateLog("パッシブ消費無し : " + skill.name + " 確率 " + value, false);
                    if (BattleCommon.Random.LE(value, true))
                    {
                        result = skill;
                        return true;
                    }
                }

                return false;
            });

            return result;
        }

        /// <summary>
        /// 与ダメージ上昇
        /// </summary>
        public static float DamageUpBonus(ModelDevil model, ModelDevil target, ActionResultType actRes, int targetType)
        {
            float result = 0;

            var condManager = BattleCommon.Singleton<ConditionalManager>.Instance;
            // target is passed on so that sub-passive state skills and world passives can depend
            // on it.
            PassiveFunc(model, target, (passive, skill) =>
            {
                // The conditional value is added for every passive, before the damage filter
                // below, so an early return only skips the flat up_rate part.
                result += condManager.AttackValue(passive, 1, actRes, model, target);

                SCObsPsvDamage damage = passive.damage;
                if (damage != null)
                {
                    // up_type 3 applies to every attack, 2 only when targetType is single-target,
                    // and 1 only otherwise. For example, up_type 1 with a single-target attack
                    // returns here and its up_rate is not added.
                    if (damage.up_type != 3)
                    {
                        if (BattleCommon.IsTargetSingle(targetType))
                        {
                            if (damage.up_type != 2) return;
                        }
                        else
                        {
                            if (damage.up_type != 1) return;
                        }
                    }
                    if (damage.up_rate != 0)
                    {
                        Manager.EventTriggerRateLog("パッシブダメージ増 : " + skill.name + " " + damage.up_rate, false);
                    }
                    result += damage.up_rate;
                }
            });

            return result;
        }

        /// <summary>
        /// 被ダメージ減少
        /// </summary>
        public static float DamageCut(ModelDevil model, ModelDevil opp, ActionResultType actRes, int target, bool isPhysical)
        {
            float result = 0;

            var condManager = BattleCommon.Singleton<ConditionalManager>.Instance;
            PassiveFunc(model, opp, (passive, skill) =>
            {
                // Mirrors DamageUpBonus on the defending side. The DamageValue result (mode 1) is
                // always added, then cut_rate is added only if cut_type matches the attack's
                // target shape under the same 3/2/1 rule.
                result += condManager.DamageValue(passive, 1, actRes, model, opp, isPhysical);

                SCObsPsvDamage damage = passive.damage;
                if (damage == null) return;
                if (damage.cut_type != 3)
                {
                    if (BattleCommon.IsTargetSingle(target))
                    {
                        if (damage.cut_type != 2) return;
                    }
                    else
                    {
                        if (damage.cut_type != 1) return;
                    }
                }
                if (damage.cut_rate != 0)
                {
                    Manager.EventTriggerRateLog("パッシブダメージ減 : " + skill.name + " " + damage.cut_rate, false);
                }
                result += damage.cut_rate;
            });

            return result;
        }

        /// <summary>
        /// 被ダメージ時の状態異常付与
        /// </summary>
        public static short AddBadCondition(ModelDevil model, ModelDevil opp, ActionResultType actRes, bool isPhysical)
        {
            short result = 0;
            var condManager = BattleCommon.Singleton<ConditionalManager>.Instance;
            // Stops at the first passive that lands an ailment. Within one passive the checks run
            // in the fixed order DamageValue modes 2, 3, 4, 5, and the first successful roll wins.
            PassiveFuncOne(model, (passive, skill) =>
            {
                float value0 = condManager.DamageValue(passive, 2, actRes, model, opp, isPhysical);
                if (value0 > 0)
                {
                    Manager.EventTriggerRateLog("パッシブ毒付与 : " + skill.name, false);
                    if (BattleCommon.Random.LE(value0, true))
                    {
                        // Mode numbers and returned codes differ: mode 2 returns 1, mode 3 returns
                        // 3, mode 4 returns 2 and mode 5 returns 4. Callers get 0 when nothing
                        // lands.
                        result = 1;
                        return true;
                    }
                }

                float value1 = condManager.DamageValue(passive, 3, actRes, model, opp, isPhysical);
                if (value1 > 0)
                {
                    Manager.EventTriggerRateLog("パッシブ魅了付与 : " + skill.name, false);
                    if (BattleCommon.Random.LE(value1, true))
                    {
                        result = 3;
                        return true;
                    }
                }

                float value2 = condManager.DamageValue(passive, 4, actRes, model, opp, isPhysical);
                if (value2 > 0)
                {
                    Manager.EventTriggerRateLog("パッシブ緊縛付与 : " + skill.name, false);
                    if (BattleCommon.Random.LE(value2, true))
                    {
                        result = 2;
                        return true;
                    }
                }

                float value3 = condManager.DamageValue(passive, 5, actRes, model, opp, isPhysical);
                if (value3 > 0)
                {
                    Manager.EventTriggerRateLog("パッシブ魔封付与 : " + skill.name, false);
                    if (BattleCommon.Random.LE(value3, true))
                    {
                        result = 4;
                        return true;
                    }
                }

                return false;
            });

            return result;
        }

        /// <summary>
        /// クリティカル確率上昇
        /// </summary>
        public static float CriticalUp(ModelDevil model, ModelDevil target)
        {
            float result = 0f;
            PassiveFunc(model, target, (passive, skill) =>
            {
                // Only passives whose index 9 is 1 count; index 10 is added and logged even when
                // it is 0.
                int target_num = passive.GetOtherInt(9);
                if (target_num != 1) return;
                int value = passive.GetOtherInt(10);
                Manager.EventTriggerRateLog("パッシブ確率増 : " + skill.name + " " + value, false);
                result += value;
            });
            return result;
        }

        /// <summary>
        /// クリティカル確率低下
        /// </summary>
        public static float CriticalDown(ModelDevil model, ModelDevil target)
        {
            float result = 0f;
            PassiveFunc(model, target, (passive, skill) =>
            {
                int target_num = passive.GetOtherInt(9);
                // Picks passives whose index 9 is 2 and subtracts index 10, so the result is zero
                // or negative; values 10 and 5 give -15. Callers receive the sign already applied.
                if (target_num != 2) return;
                int value = passive.GetOtherInt(10);
                Manager.EventTriggerRateLog("パッシブ確率減 : " + skill.name + " " + value, false);
                result -= value; 
            });
            return result;
        }

        /// <summary>
        /// 属性付与
        /// </summary>
        public static int AttackEnchant(ModelDevil unit)
        {
            // デフォルトは物理扱い
            int result = 1;

            // The first passive with a nonzero index 14 decides the attribute. Its value is turned
            // into a flag with Attribute.toFlag and later passives are ignored; with no such
            // passive the default 1 is returned.
            PassiveFuncOne(unit, (passive, skill) =>
            {
                int value = passive.GetOtherInt(14);
                if (value != 0)
                {
                    Manager.EventTriggerRateLog("パッシブ属性付与 : " + skill.name + " " + value, false);
                    result = Peltevex.Game.Attribute.toFlag(value);
                    return true;
                }

                return false;
            });
            
            return result;
        }

        /// <summary>
        /// 状態異常回復時追加回復率
        /// </summary>
        public static float BadStatusRecoveryRatio(ModelDevil unit, int badStatusType)
        {
            float result = 0f;
            // Sums rate_up.status_recover from every passive that has a rate_up block;
            // badStatusType is not consulted here.
            PassiveFunc(unit, null, (passive, skill) =>
            {
                SCObsPsvRateUp rateUp = passive.rate_up;
                if (rateUp == null) return;
                if (rateUp.status_recover != 0)
                {
                    Manager.EventTriggerRateLog("パッシブバッド回復率増 : " + skill.name + " " + rateUp.status_recover, false);
                }
                result += rateUp.status_recover;
            });

            return result;
        }

        /// <summary>
        /// 有利属性発動
        /// </summary>
        /// <param name="unit">付与者</param>
        /// <param name="target">被攻撃者</param>
        /// <param name="attr">属性</param>
        /// <returns></returns>
        public static bool IsAlivePnt(ModelDevil unit, ModelDevil target, int attr)
        {
            // Returns true as soon as any living member of unit's group has an AlivePnt entry
            // whose condition check passes for attr.
            if (unit == null) return false;
            // 複数攻撃者
            foreach (ModelDevil devil in unit.Group)
            {
                if (devil == null) continue;

                // 生きていない
                if (devil.IsDead()) continue;

                // 判定
                var key = devil.Enhance.AlivePnt;
                // IsPnt is given a callback that takes a target kind and a status; the callback
                // reports whether that status is present on the units the kind selects.
                if (key.IsPnt(attr, (_target, _status) =>
                {
                    // 判定を行ったか
                    var isCheck = false;

                    var result = false;
                    Func<ModelDevil, bool> func = (_devil) =>
                    {
                        // nullチェック
                        if (_devil == null) return false;
                        // 死んでいないチェック
                        if (_devil.IsDead()) return false;
                        // 判定を実施
                        isCheck = true;
                        // 状態異常判定
                        return _devil.Conditions.hasType(_status);
                    };

                    // Kinds 6 and 7 test a single unit. Kinds 3 and 5 need any ally with the
                    // status, and 4 needs every living ally. Kinds 0 and 2 need any unit in
                    // target's group, and 1 needs every living unit there. Unknown kinds leave
                    // isCheck false and so fail.
                    switch (_target)
                    {
                        // 自分自身
                        case 6:
                            // Kind 6 checks unit, the attacker passed in, not the group member
                            // currently being looped over.
                            result = func(unit);
                            break;

                        // 複数コンディション
                        case 3:
                        case 5:
                            // すべてのパーティーから判定
                            foreach (ModelDevil _unit in unit.Group)
                            {
                                if (func(_unit))
                                {
                                    result = true;
                                    break;
                                }
                            }
                            break;

                        // 複数コンディション(パーティー人数比較)
                        case 4:
                            // Starts true so that any living member lacking the status turns it
                            // false. If all members are null or dead, func never runs, isCheck
                            // stays false and the callback returns false rather than true.
                            result = true;
                            foreach (ModelDevil _unit in unit.Group)
                            {
                                // 死んでいる場合判定しない
                                if (_unit == null || _unit.IsDead()) continue;
                                if (!func(_unit))
                                {
                                    result = false;
                                    break;
                                }
                            }
                            break;

                        // 攻撃者
                        case 0:
                        // 特攻者
                        case 2:
                            // すべてのパーティーから判定
                            foreach (ModelDevil _unit in target.Group)
                            {
                                if (func(_unit))
                                {
                                    result = true;
                                    break;
                                }
                            }
                            break;
                    
                        // 攻撃者全員
                        case 1:
                            // Same all-members rule as kind 4, but over target's group and only
                            // when target is given.
                            if (target != null)
                            {
                                result = true;
                                foreach (ModelDevil _unit in target.Group)
                                {
                                    // 死んでいる場合判定しない
                                    if (_unit == null || _unit.IsDead()) continue;
                                    if (!func(_unit))
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                            }
                            break;

                        // 単体攻撃時のみ
                        case 7:
                            if (target != null)
                            {
                                result = func(target);
                            }
                            break;
                    }

                        // 状態異常が存在せず、判定も失敗
                        if (!isCheck) return false;

                    // Reached only after at least one living unit was inspected.
                    return result;
                }))
                {
                    // 優位性発動
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 属性抵抗値設定
        /// </summary>
        /// <param name="unit">防御者</param>
        /// <param name="target">攻撃者</param>
        /// <param name="attr">属性</param>
        /// <param name="psvName">パッシブ名</param>
        /// <returns></returns>
        public static bool IsPntResist(ModelDevil unit, ModelDevil target, int attr, out string psvName, bool isSkillPnt)
        {
            // Assigned first so the out parameter is set on every early return.
            psvName = String.Empty;

            // nullチェック
            if (unit == null || target == null) return false;
            // An attribute of 0 or below never resists here, so CanPenatrateAttr's physical branch
            // is not reached from this path.
            if (attr <= 0) return false;

            // 攻撃属性チェック
            bool isPnt = CanPenatrateAttr(unit, attr, target, isSkillPnt);
            // Resistance passives only matter when the attacker penetrates; otherwise the method
            // returns false.
            if (!isPnt) return false;

            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;

            ActionResultType resistType = ActionResultType.None;

            // The first matching affinity, checked in the order Drain, Repel, Void, Strong, picks
            // the resist type. For example, an attr bit set in both Drain and Strong gives Drain.
            // No matching affinity returns false.
            if ((target.Drain & attr) != 0)
            {
                resistType = ActionResultType.Drain;
            }
            else if ((target.Repel & attr) != 0)
            {
                resistType = ActionResultType.Repel;
            }
            else if ((target.Void & attr) != 0)
            {
                resistType = ActionResultType.Void;
            }
            else if ((target.Strong & attr) != 0)
            {
                resistType = ActionResultType.Strong;
            }
            else
            {
                return false;
            }

            // 判定
            foreach (ModelDevil unitOne in target.Group)
            {
                // 生きていない
                if (unitOne == null) continue;
                // The first living group member whose PntResist covers resistType decides the
                // result, and psvName comes from that IsResist call.
                if (unitOne.IsDead()) continue;

                // シュミー時チェック
                if (gameManager.IsPointSimuration && !unitOne.Enhance.PntResist.IsKnow(resistType)) continue;
                
                // 耐性取得
                if (unitOne.Enhance.PntResist.IsResist(resistType, out psvName))
                {
                    // 判定を行う
                    if (!gameManager.IsPointSimuration)
                    {
                        // In point simulation, only resistances reported by IsKnow are considered
                        // and SetUsed is not called. Outside simulation the matched resistance is
                        // marked with SetUsed before returning.
                        unitOne.Enhance.PntResist.SetUsed(resistType);
                    }
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 属性ブースト付与
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float BoostAttribute(ModelDevil unit, int attr)
        {
            int total = 0;

            // Across passives, matching boost rates are summed; within one passive, only the first
            // entry whose flag equals attr counts. For example, two passives with rates 10 and 15
            // for the same attribute give 25.
            PassiveFunc(unit, null, (passive, skill) =>
            {
                var boosts = passive.boost;
                if (boosts == null) return;

                foreach (var boost in boosts)
                {
                    if (attr == Peltevex.Game.Attribute.toFlag(boost.attr))
                    {
                        total += boost.rate;
                        break;
                    }
                }

            });

            // Logged once for the whole total, not once per passive. The int total is widened to
            // float on return.
            if (total != 0)
            {
                Manager.EventTriggerRateLog("属性ブースト : " + total, false);
            }

            return total;
        }

        /// <summary>
        /// 属性貫通
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool CanPenatrateAttr(ModelDevil unit, int attr, ModelDevil target, bool isSkillPnt)
        {
            // 貫通
            if (isSkillPnt) return true;

            // isSkillPnt short-circuits before any passive is read.
            bool isResult = false;

            PassiveFuncOne(unit, (passive, skill) =>
            {
                // 0は物理
                if (attr == 0)
                {
                    if (skill.passive.GetOtherInt(1) != 0)
                    {
                        isResult = true;
                        return true;
                    }
                }
                else
                {
                    if (attr == Peltevex.Game.Attribute.toFlag(skill.passive.GetOtherInt(1)))
                    {
                        isResult = true;
                        return true;
                    }
                }

                return false;
            });

            // パッシブで貫通
            if (isResult)
            {
                return true;
            }

            // 有利属性効果で貫通
            if (IsAlivePnt(unit, target, attr))
            {
                // Checked only after no passive matched, since IsAlivePnt scans the whole group.
                return true;
            }

            return false;
        }

        /// <summary>
        /// パッシブスキル繰り返し判定実行
        /// </summary>
        private static void PassiveFunc(ModelDevil unit, ModelDevil target, Action<SCObsPassive, SCObsBD> func)
        {
            // Convenience overload that starts from the unit's own SkillBD.
            PassiveFunc(unit.SkillBD, unit, target, func);
        }
        private static void PassiveFunc(SCObsBD[] skills, ModelDevil unit, ModelDevil target, Action<SCObsPassive, SCObsBD> func)
        {
            // skills must be non-null. Null entries and skills without a passive are skipped at
            // every source.
            foreach (var skill in skills)
            {
                if (skill == null || skill.passive == null) continue;
                func(skill.passive, skill);
            }

            // Sub-passive sources are visited only if the unit has a SubPassive.
            if (unit.SubPassive != null)
            {
                // サブパッシブ
                foreach (var skill_sub in unit.SubPassive.Level.Skills)
                {
                    if (skill_sub == null || skill_sub.passive == null) continue;
                    func(skill_sub.passive, skill_sub);
                }
                // サブパッシブ状態
                List<SCObsBD> subStateSkills = new List<SCObsBD>();
                // GetStateSkills fills a fresh list on each call with state skills for this unit
                // and target.
                unit.SubPassive.GetStateSkills(unit, target, subStateSkills);
                foreach (var skill_state in subStateSkills)
                {
                    if (skill_state == null || skill_state.passive == null) continue;
                    func(skill_state.passive, skill_state);
                }
            }

            // ワールドパッシブ
            foreach (var skill in unit.Group.WorldPsv.Skills(target))
            {
                // World passives come from the unit's group and are requested with the given
                // target.
                if (skill == null || skill.passive == null) continue;
                func(skill.passive, skill);
            }
        }
        /// <summary>
        /// パッシブスキル繰り返し判定実行
        /// </summary>
        private static void PassiveFuncOne(ModelDevil unit, Func<SCObsPassive, SCObsBD, bool> func)
        {
            // Always passes a null target, so state and world skills are looked up without one.
            PassiveFuncOne(unit.SkillBD, unit, null, func);
        }
        private static void PassiveFuncOne(SCObsBD[] skills, ModelDevil unit, ModelDevil target, Func<SCObsPassive, SCObsBD, bool> func)
        {
            foreach (var skill in skills)
            {
                if (skill == null || skill.passive == null) continue;
                // A true return ends the whole search, including the later sources.
                if (func(skill.passive, skill)) return;
            }

            if (unit.SubPassive != null)
            {
                // サブパッシブ
                foreach (var skill_sub in unit.SubPassive.Level.Skills)
                {
                    if (skill_sub == null || skill_sub.passive == null) continue;
                    if (func(skill_sub.passive, skill_sub)) return;
                }
                // サブパッシブ状態
                List<SCObsBD> subStateSkills = new List<SCObsBD>();
                unit.SubPassive.GetStateSkills(unit, target, subStateSkills);
                foreach (var skill_state in subStateSkills)
                {
                    if (skill_state == null || skill_state.passive == null) continue;
                    if (func(skill_state.passive, skill_state)) return;
                }
            }

            // ワールドパッシブ
            foreach (var skill in unit.Group.WorldPsv.Skills(null))
            {
                if (skill == null || skill.passive == null) continue;
                // World passives are checked last, so any earlier source that returns true wins
                // first.
                if (func(skill.passive, skill)) return;
            }
        }
    }
}
