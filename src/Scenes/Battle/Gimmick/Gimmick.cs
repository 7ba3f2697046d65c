/*
 * Converts the battle gimmick data in the server response into extra skill entries for the
 * battle's skill queue. OtherSkillStart reads the single turn-start gimmick, and
 * EndOtherSkillStart walks the PVP gimmick array at turn end. For each type they handle, they look
 * up a devil skill by param1 and copy it into a new SCObsBD. In light mode they strip its effect
 * paths, then append a Gimmick entry to the caller's SPSkill<Other> list. Control keeps no state
 * of its own; everything is read from GameManager.Instance.
 */
using System;
using System.Collections.Generic;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Http.Battle;
using Peltevex.Http.DevilSkill;
using static Peltevex.Scenes.Battle.Control;
using Peltevex.Scenes.Battle.Conditional;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.Gimmick
{
    /// <summary>
    /// Neither method returns anything; the only output is what is appended to spOtherSkill.List,
    /// and a call that matches no case leaves the list untouched.
    /// </summary>
    public class Control
    {
        /// <summary>
        /// スキルとして扱うギミック(サーバーの BATTLE_GIMMICK_TYPE_*)
        /// </summary>
        public enum GimmickType
        {
            /// <summary>最大HPの割合で回復</summary>
            SkillOther = Peltevex.Server.Define.Game.BATTLE_GIMMICK_TYPE_AFTER_HP_RECOVER,
            /// <summary>最大HPの割合でダメージ</summary>
            SkillNormal = Peltevex.Server.Define.Game.BATTLE_GIMMICK_TYPE_EACH_TURN_DAMAGE,
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// ターン開始時のギミック
        /// </summary>
        /// <param name="isPlayer">プレイヤーが発動ならTrue</param>
        public void OtherSkillStart(bool isPlayer, SPSkill<Other> spOtherSkill)
        {
            GameManager g = GameManager.Instance;
            // With no gimmick in the response nothing is added.
            if (g.Model.ResponseData.Gimmick != null)
            {
                SCBattleGimmick b = g.Model.ResponseData.Gimmick;
                // The switch uses the raw integer type, so only types 1 and 3 produce an entry
                // here; every other value reaches default and adds nothing.
                switch ((int)b.type)
                {
                    case 1:
                        {
                            // Type 1 never fires in the first wave; this break leaves the switch
                            // with no entry added.
                            if (g.Model.IsFirstWave)
                            {
                                break;
                            }

                            // All three must hold: the call is for the enemy side, the wave says
                            // the enemy acts first, and the player does not move first. If any one
                            // fails, type 1 adds nothing.
                            if (!isPlayer &&
                                g.Wave.EnemyTurnFirst &&
                                !g.Wave.IsPlayerAntecedent)
                            {

                                // param1 is used as the devil skill id; if no skill has that id,
                                // the break ends the switch and no entry is added.
                                Peltevex.Http.DevilSkill.SCBD skill_j = Common.Context.FindDevilSkill((int)b.param1);
                                if (skill_j == null)
                                {
                                    break;
                                }
                                // The queued entry holds this new SCObsBD filled through CopyFrom,
                                // and the light-mode edits below are made to it rather than to
                                // skill_j.
                                Peltevex.Http.DevilSkill.SCObsBD skill = new Peltevex.Http.DevilSkill.SCObsBD();
                                skill.CopyFrom(skill_j);

                                // For type 1 in light mode, all three effect paths are blanked; a
                                // skill without an active part is queued unchanged.
                                if (GameManager.IsLightMode && skill.active != null)
                                {
                                    skill.active.invoke_effect = string.Empty;
                                    skill.active.world_effect = string.Empty;
                                    skill.active.hit_effect = string.Empty;
                                }

                                // The entry is marked IsPlayer true even though this branch runs
                                // only when isPlayer is false. Type and both params are copied
                                // from the server data as ints.
                                spOtherSkill.List.Add(new Gimmick()
                                {
                                    IsPlayer = true,
                                    SkillBD = skill,
                                    Type = (int)b.type,
                                    Param1 = (int)b.param1,
                                    Param2 = (int)b.param2,
                                    IsTimingSp = true,
                                });
                            }
                        }
                        break;

                    case 3:
                        {
                            Peltevex.Http.DevilSkill.SCBD skill_j = Common.Context.FindDevilSkill((int)b.param1);
                            if (skill_j == null)
                            {
                                break;
                            }
                            Peltevex.Http.DevilSkill.SCObsBD skill = new Peltevex.Http.DevilSkill.SCObsBD();
                            skill.CopyFrom(skill_j);

                            if (GameManager.IsLightMode && skill.active != null)
                            {
                                skill.active.invoke_effect = string.Empty;
                                skill.active.world_effect = string.Empty;
                                // Unlike type 1, the hit effect is not blanked but replaced by the
                                // first entry of Effect.HitPath, so light mode still shows a hit.
                                skill.active.hit_effect = Peltevex.Game.Battle.Effect.HitPath[0];
                            }

                            // The owner is inverted: a call with isPlayer true queues an entry
                            // with IsPlayer false, and the reverse.
                            spOtherSkill.List.Add(new Gimmick()
                            {
                                IsPlayer = !isPlayer,
                                SkillBD = skill,
                                Type = (int)b.type,
                                Param1 = (int)b.param1,
                                Param2 = (int)b.param2,
                                IsTimingSp = true,
                            });
                        }
                        break;

                    default:

                        break;
                }

            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// ターン終了時のギミック
        /// </summary>
        /// <param name="isPlayer">プレイヤーが発動ならTrue</param>
        public void EndOtherSkillStart(bool isPlayer, SPSkill<Other> spOtherSkill)
        {
            GameManager g = GameManager.Instance;
            // Without PVP gimmick data nothing is added.
            if (g.Model.ResponseData.PvpGimmick != null)
            {
                SCPvpGimmick[] gimmics = g.Model.ResponseData.PvpGimmick;
                // Entries are handled in array order, so one call can append several gimmick
                // skills.
                for (int i = 0; i < gimmics.Length; ++i)
                {
                    SCPvpGimmick b = gimmics[i];
                    switch ((int)b.type)
                    {
                        case 5:
                            {
                                GameData.PvpData.Gimmick gimmick = g.Data.Pvp.Gmk;
                                if (!gimmick.IsActive)
                                {
                                    // This is a return, not a break: when the PVP gimmick state is
                                    // inactive, the whole method ends and later array entries are
                                    // not examined.
                                    return;
                                }

                                Peltevex.Http.DevilSkill.SCBD skill_j = Common.Context.FindDevilSkill((int)b.param1);
                                if (skill_j == null)
                                {
                                    break;
                                }
                                Peltevex.Http.DevilSkill.SCObsBD skill = new Peltevex.Http.DevilSkill.SCObsBD();
                                skill.CopyFrom(skill_j);

                                if (GameManager.IsLightMode && skill.active != null)
                                {
                                    skill.active.invoke_effect = string.Empty;
                                    skill.active.world_effect = string.Empty;
                                    // As with type 3 at turn start, light mode keeps a hit effect
                                    // taken from HitPath[0].
                                    skill.active.hit_effect = Peltevex.Game.Battle.Effect.HitPath[0];
                                }

                                // Type 5 entries are always queued with IsPlayer false, whatever
                                // the caller passed.
                                spOtherSkill.List.Add(new Gimmick()
                                {
                                    IsPlayer = false,
                                    SkillBD = skill,
                                    Type = (int)b.type,
                                    Param1 = (int)b.param1,
                                    Param2 = (int)b.param2,
                                    IsTimingSp = true,
                                });
                            }
                            break;

                        default:

                            break;
                    }
                }
            }
        }
        //==============================================================================
        public class Gimmick : Other
        {
            /// <summary>ギミックタイプ</summary>
            public int Type { get; set; }

            /// <summary>ギミックパラメータ1</summary>
            public int Param1 { get; set; }

            /// <summary>ギミックパラメータ2</summary>
            public int Param2 { get; set; }

            /// <summary>ギミックタイプ</summary>
            public int GimmickType { get { return Type; } }
        }
    }
}
