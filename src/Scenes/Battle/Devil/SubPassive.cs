/*
 * Gathers a devil's secondary passives from its skill data and answers which of them apply at a
 * given moment. It keeps three lists: permanent skills referenced from passive.other entries of
 * Permanent type, conditional skills granted while a during_state condition holds, and level
 * passives matched to the devil's current skill level. Level setup sorts each level-granted skill
 * into the permanent list, the conditional list, or its own. GetWorldSkills and GetStateSkills
 * append the skills in effect for a unit against a target to a list the caller supplies.
 */
using System.Collections.Generic;

using Peltevex.Http.DevilSkill;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Scenes.Battle.Devil
{
    /// <summary>
    /// サブパッシブ
    /// </summary>
    public class SubPassive
    {
        /// <summary>
        /// 発動状態
        /// </summary>
        InStatePsv state_ = new InStatePsv();
        public InStatePsv State { get { return this.state_; } }

        /// <summary>
        /// 常時発動
        /// </summary>
        InWorldPsv world_ = new InWorldPsv();
        public InWorldPsv World { get { return this.world_; } }

        /// <summary>
        /// レベル
        /// </summary>
        InLevelPsv level_ = new InLevelPsv();
        public InLevelPsv Level { get { return this.level_; } }
       
        public void Setup(ModelDevil model, Peltevex.Http.DevilSkill.SCObsBD[] skills)
        {
            // Order matters: World and State create new lists in their Setup, and Level then adds
            // to them, so running either of the first two after Level would drop the level-granted
            // entries.
            this.World.Setup(skills);
            this.State.Setup(skills);
            this.Level.Setup(model, skills, this.World, this.State);
        }

        /// <summary>
        /// Each permanent skill is always added. If that skill itself carries a during_state whose
        /// condition holds now, the conditional skill it grants is added just before it.
        /// </summary>
        public void GetWorldSkills(ModelDevil unit, ModelDevil target, List<SCObsBD> result)
        {
            foreach (var skill in this.World.Skills)
            {
                var state = this.state_.GetSkill(skill, unit, target);
                if (state != null)
                {
                    result.Add(state);
                }
                result.Add(skill);
            }
        }

        /// <summary>
        /// For each conditional entry whose condition holds, the granted skill is added. If that
        /// granted skill references a permanent skill, that skill is added right after it.
        /// </summary>
        public void GetStateSkills(ModelDevil unit, ModelDevil target, List<SCObsBD> result)
        {
            foreach (var d in this.State.DataList)
            {
                var state = this.state_.GetSkill(d, unit, target);
                if (state == null)
                {
                    continue;
                }

                result.Add(state);

                var world = this.world_.GetSkill(state);
                if (world != null)
                {
                    result.Add(world);
                }
            }
        }

        /// <summary>
        /// レベルパッシブ
        /// </summary>
        public class InLevelPsv
        {
            public List<SCObsBD> Skills { get; private set; }
            /// <summary>
            /// For every skill that carries skl_levels, it looks up the devil's current level of
            /// that skill and handles only the level entries that match that level exactly. For
            /// example, at level 3 with entries for levels 2 and 3, only the level-3 entry's
            /// aff_skill_id is used.
            /// </summary>
            public void Setup(ModelDevil model, Peltevex.Http.DevilSkill.SCObsBD[] skills, InWorldPsv world, InStatePsv state)
            {
                this.Skills = new List<SCObsBD>();

                // The current level comes from the devil's initial skill list, matched by skill
                // id; a skill missing from that list contributes nothing.
                var initData = model.InitData;
                foreach (var elm in skills)
                {
                    if (elm == null || elm.passive == null || elm.passive.skl_levels == null)
                    {
                        continue;
                    }

                    var skill = System.Array.Find(initData.skl, (Http.DevilSkill.SCSkill _skl) =>
                    {
                        return _skl.id == elm.id;
                    });

                    if (skill == null)
                    {
                        continue;
                    }

                    var skillLv = skill.lv;
                    foreach (var data in elm.passive.skl_levels)
                    {
                        if (data == null)
                        {
                            continue;
                        }

                        if (skillLv != data.level)
                        {
                            continue;
                        }

                        var levelSkill = BattleCommon.GetSkillBD(data.aff_skill_id);
                        if (levelSkill == null)
                        {
                            continue;
                        }

                        // A level skill with Permanent entries hands the skills those entries
                        // reference to the world list, not itself, and goes no further.
                        if (world.Add(levelSkill) == true)
                        {
                            continue;
                        }

                        // Otherwise a level skill with a during_state becomes a conditional entry.
                        if (state.Add(levelSkill) == true)
                        {
                            continue;
                        }

                        // Only level skills that are neither permanent nor conditional stay in
                        // this list.
                        this.Skills.Add(levelSkill);
                    }
                }

            }
        }

        /// <summary>
        /// 常時発動
        /// </summary>
        public class InWorldPsv
        {
            public List<SCObsBD> Skills { get; private set; }

            /// <summary>
            /// Rebuilds the list from scratch. Each Permanent-type entry's value is read as a skill
            /// id and resolved to skill data, so one skill can contribute several permanent skills.
            /// </summary>
            public void Setup(Peltevex.Http.DevilSkill.SCObsBD[] skills)
            {
                this.Skills = new List<SCObsBD>();

                foreach (var skill in skills)
                {
                    if (skill == null || skill.passive == null || skill.passive.other == null)
                    {
                        continue;
                    }

                    foreach (var elm in skill.passive.other)
                    {
                        if (elm == null || elm.type != (int)Peltevex.Game.Devil.PassiveType.Permanent)
                        {
                            continue;
                        }

                        this.Skills.Add(BattleCommon.GetSkillBD((int)elm.value));
                    }
                }
            }

            /// <summary>
            /// Adds the skills referenced by the given skill's Permanent entries and reports
            /// whether there were any. InLevelPsv relies on this result to decide where the skill
            /// belongs.
            /// </summary>
            public bool Add(SCObsBD skill)
            {
                if (skill == null || skill.passive == null || skill.passive.other == null)
                {
                    return false;
                }

                var result = false;
                foreach (var elm in skill.passive.other)
                {
                    if (elm == null || elm.type != (int)Peltevex.Game.Devil.PassiveType.Permanent)
                    {
                        continue;
                    }

                    this.Skills.Add(BattleCommon.GetSkillBD((int)elm.value));
                    result = true;
                }

                return result;
            }

            /// <summary>
            /// Returns the skill referenced by the given skill's Permanent entries without storing
            /// it. When there are several, the last one wins; with none, it returns null.
            /// </summary>
            public SCObsBD GetSkill(SCObsBD skill)
            {
                if (skill == null || skill.passive == null || skill.passive.other == null)
                {
                    return null;
                }

                SCObsBD result = null;
                foreach (var elm in skill.passive.other)
                {
                    if (elm == null || elm.type != (int)Peltevex.Game.Devil.PassiveType.Permanent)
                    {
                        continue;
                    }

                    result = BattleCommon.GetSkillBD((int)elm.value);
                }

                return result;
            }
        }

        /// <summary>
        /// 状態時パッシブ
        /// </summary>
        public class InStatePsv
        {
            public List<Data> DataList { get; private set; }

            /// <summary>
            /// Rebuilds the list; each skill with a during_state block becomes one entry holding
            /// the condition and the skill it grants.
            /// </summary>
            public void Setup(Peltevex.Http.DevilSkill.SCObsBD[] skills)
            {
                this.DataList = new List<Data>();

                foreach (var skill in skills)
                {
                    if (skill == null || skill.passive == null || skill.passive.during_state == null)
                    {
                        continue;
                    }

                    this.DataList.Add(new Data(skill));
                }
            }

            public bool Add(SCObsBD skill)
            {
                if (skill == null || skill.passive == null || skill.passive.during_state == null)
                {
                    return false;
                }

                this.DataList.Add(new Data(skill));
                return true;
            }

            /// <summary>
            /// Returns the stored granted skill when the entry's condition holds, and null
            /// otherwise.
            /// </summary>
            public SCObsBD GetSkill(Data data, ModelDevil unit, ModelDevil target)
            {
                if (data == null)
                {
                    return null;
                }

                if (IsEnable(data.State, unit, target) == true)
                {
                    return data.Skill;
                }

                return null;
            }

            /// <summary>
            /// Evaluates the given skill's own during_state and, if it holds, looks up and returns
            /// the skill it grants; skills without the block give null.
            /// </summary>
            public SCObsBD GetSkill(SCObsBD skill, ModelDevil unit, ModelDevil target)
            {
                if (skill == null || skill.passive == null || skill.passive.during_state == null)
                {
                    return null;
                }

                if (IsEnable(skill.passive.during_state, unit, target) == true)
                {
                    return Peltevex.Scenes.Battle.BattleCommon.GetSkillBD(skill.passive.during_state.skill_id);
                }

                return null;
            }

            /// <summary>
            /// True when any positive good status id, and after that any positive bad status id,
            /// meets the condition's target mode through func. Ids are converted by GetGoodValue or
            /// GetBadValue before the check.
            /// </summary>
            private bool IsEnable(Peltevex.Http.DevilSkill.SCObsPsvDuringState state, ModelDevil unit, ModelDevil target)
            {
                if (state == null)
                {
                    return false;
                }

                // The opposing group is the target's group when there is a target. Otherwise it is
                // the group of the unit's opponent as reported by the game manager, and it stays
                // null if neither is available.
                var targetGroup = (ModelGroup)null;
                if (target != null)
                {
                    targetGroup = target.Group;
                }
                else if (target == null && unit != null)
                {
                    var opp = BattleCommon.Singleton<GameManager>.Instance.GetOppData(unit);
                    if (opp != null)
                    {
                        targetGroup = opp.ModelGroup;
                    }
                }

                System.Func<short, int, bool> func = (short _status, int _target) =>
                {
                    var isCheck = false;
                    var judge = false;
                    // Dead or null devils never satisfy the check. isCheck records that at least
                    // one living devil was actually examined.
                    System.Func<ModelDevil, bool> check = (ModelDevil _devil) =>
                    {
                        if (_devil == null)
                        {
                            return false;
                        }

                        if (_devil.IsDead() == true)
                        {
                            return false;
                        }

                        isCheck = true;
                        return _devil.Conditions.hasType(_status);
                    };

                    switch (_target)
                    {
                        // Person mode tests only the acting unit.
                        case Const.Devil.State_Person:
                            {
                                judge = check(unit);
                            }
                            break;
                        // These modes pass if any living member of the unit's own group has the
                        // status.
                        case Const.Devil.State_All_Person:
                        case Const.Devil.State_Inclusion_Pnt:
                        case Const.Devil.State_Battle:
                            {
                                foreach (ModelDevil elm in unit.Group)
                                {
                                    if (check(elm) == true)
                                    {
                                        judge = true;
                                        break;
                                    }
                                }
                            }
                            break;
                        case Const.Devil.State_Group:
                            {
                                // Group mode starts true and fails on the first living member
                                // without the status; dead members are skipped.
                                judge = true;
                                foreach (ModelDevil elm in unit.Group)
                                {
                                    if (elm == null || elm.IsDead() == true)
                                    {
                                        continue;
                                    }

                                    if (check(elm) == false)
                                    {
                                        judge = false;
                                        break;
                                    }
                                }
                            }
                            break;
                        // The same any-member test, applied to the opposing group; with no
                        // opposing group the mode fails.
                        case Const.Devil.State_All_Target_Person:
                        case Const.Devil.State_Target_Inclusion_Pnt:
                        case Const.Devil.State_Opposite:
                            {
                                if (targetGroup != null)
                                {
                                    foreach (ModelDevil elm in targetGroup)
                                    {
                                        if (check(elm) == true)
                                        {
                                            judge = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        // The all-members test applied to the opposing group.
                        case Const.Devil.State_Target_Group:
                            {
                                if (targetGroup != null)
                                {
                                    judge = true;
                                    foreach (ModelDevil elm in targetGroup)
                                    {
                                        if (elm == null || elm.IsDead() == true)
                                        {
                                            continue;
                                        }

                                        if (check(elm) == false)
                                        {
                                            judge = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        // Tests the explicit target only; if there is none, the check fails.
                        case Const.Devil.State_Target_Person:
                            {
                                if (target != null)
                                {
                                    judge = check(target);
                                }
                            }
                            break;
                    }

                    // If no living devil was examined, the result is false. An all-dead group
                    // therefore fails Group mode even though judge started true, and an unlisted
                    // target mode also fails.
                    if (isCheck == false)
                    {
                        return false;
                    }

                    return judge;
                };

                if (state.good != null)
                {
                    foreach (var elm in state.good)
                    {
                        if (elm <= 0)
                        {
                            continue;
                        }

                        if (func((short)Const.Devil.GetGoodValue(elm), state.target) == false)
                        {
                            continue;
                        }

                        return true;
                    }
                }

                if (state.bad != null)
                {
                    foreach (var elm in state.bad)
                    {
                        if (elm <= 0)
                        {
                            continue;
                        }

                        if (func((short)Const.Devil.GetBadValue(elm), state.target) == false)
                        {
                            continue;
                        }

                        return true;
                    }
                }
                return false;
            }

            public class Data
            {
                /// <summary>
                /// The skill must carry a during_state block; both callers check this before
                /// constructing.
                /// </summary>
                public Data(SCObsBD skill)
                {
                    this.State = skill.passive.during_state;
                    this.Skill = Peltevex.Scenes.Battle.BattleCommon.GetSkillBD(skill.passive.during_state.skill_id);
                }

                public Peltevex.Http.DevilSkill.SCObsPsvDuringState State { get; private set; }
                public SCObsBD Skill { get; private set; }
            }
        }
    }
}
