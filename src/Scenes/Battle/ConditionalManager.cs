/*
 * Decides which conditional passive skills and summoner skills fire during a battle and gathers
 * the ones that do into action lists. Each side keeps two kinds of state. The first is a 32-bit
 * timing mask (spFlagsPlayer_/spFlagsEnemy_) that WaveStart and Turn set. The second is an
 * SpCondInfo that AddSpMatch fills with matched conditions, their counts and per-devil details.
 * DoGetSp walks a devil's skill sources, asks CheckSp whether each passive's timing holds against
 * that state, and turns matches into Conditional.Devil entries; the summoner overload does the
 * same for summoner skills, and GetSkill and InsertSkill run these over both groups with the
 * first-acting side first. AttackValue and DamageValue separately return a passive's attack_value
 * or damage_value when its condition matches an action result.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;
using Peltevex.Game.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.Config;
using Peltevex.Scenes.Battle.Conditional;
using Peltevex.Scenes.Battle.Skill;
using ManagerConfig = Peltevex.Scenes.Battle.Config.Manager;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// State kept here persists between calls. WaveStart and Turn rebuild the timing bits, while
    /// condition data in the two SpCondInfo objects stays until AllRemoveSpCond.
    /// </summary>
    public class ConditionalManager : BattleCommon.Singleton<ConditionalManager>
    {
        /// <summary>
        /// Sentinel meaning "no value" for skill ids, timing targets and conditions. AddSpMatch
        /// refuses a cond equal to it, and SpCondInfo.AddFlag keeps any earlier SkillId when given
        /// it, because -1 is not above zero.
        /// </summary>
        public const int Invalid = -1;

        /// <summary>
        /// Timing bits for the player side, one bit per timing type (bit 1 &lt;&lt; type). Turn
        /// clears these together with the enemy bits before setting the bits for the acting side.
        /// </summary>
        private BitVector32 spFlagsPlayer_ = new BitVector32(0);
        private BitVector32 spFlagsEnemy_ = new BitVector32(0);

        /// <summary>
        /// Condition records for the player side, filled by AddSpMatch and read by CheckSp and
        /// DoGetSp. AllRemoveSp and Turn do not touch them; only AllRemoveSpCond clears them.
        /// </summary>
        private SpCondInfo spCondPlayer_ = new SpCondInfo();
        private SpCondInfo spCondEnemy_ = new SpCondInfo();

        /// <summary>
        /// When false, both AddSpMatch overloads return null without recording anything; the
        /// constructor starts it as true.
        /// </summary>
        public bool IsAddEnable { get; set; }

        public ConditionalManager()
        {
            this.IsAddEnable = true;
        }

        // 戦闘教義Spリスト取得
        public void GetSkill(Model model, List<Conditional.Devil> result)
        {
            var gameMgr = GameManager.Instance;

            // Collects entries from every unit of both groups, with the group that acts first in
            // the wave contributing first.
            if (gameMgr.Wave.IsPlayerAntecedent)
            {
                GetSp(model.PlayerGroup, result);
                GetSp(model.EnemyGroup, result);
            }
            else
            {
                GetSp(model.EnemyGroup, result);
                GetSp(model.PlayerGroup, result);
            }

            var ordered = result.OrderBy((Conditional.Devil devil) => devil.Model.AGIBuffered);
            result = ordered.ToList();
        }

        /// <summary>
        /// Collects summoner skill entries for both sides in wave order. Model on each entry is
        /// null because no unit is passed to DoGetSp.
        /// </summary>
        public void GetSkill(Model model, List<Conditional.Summoner> result)
        {
            var gameMgr = GameManager.Instance;

            if (gameMgr.Wave.IsPlayerAntecedent)
            {
                DoGetSp(model.PlayerGroup.Summoner, true, result, null);
                DoGetSp(model.EnemyGroup.Summoner, false, result, null);
            }
            else
            {
                DoGetSp(model.EnemyGroup.Summoner, false, result, null);
                DoGetSp(model.PlayerGroup.Summoner, true, result, null);
            }
        }

        /// <summary>
        /// Adds conditional devil entries to an existing action list, right after its first entry,
        /// so they run after the action in slot 0 and before the rest. Nothing is added when item
        /// is null or is itself a timing entry (IsTimingSp), so an entry produced by a timing-9
        /// condition never causes further entries to be inserted here.
        /// </summary>
        public void InsertSkill(Model model, Base item, List<Conditional.Devil> result)
        {
            if (item == null)
            {
                return;
            }

            if (item.IsTimingSp)
            {
                return;
            }

            var tmp = new List<Conditional.Devil>();

            // 戦闘教義Spリスト取得
            var gameMgr = GameManager.Instance;
            if (gameMgr.Wave.IsPlayerAntecedent)
            {
                GetSp(model.PlayerGroup, tmp);
                GetSp(model.EnemyGroup, tmp);
            }
            else
            {
                GetSp(model.EnemyGroup, tmp);
                GetSp(model.PlayerGroup, tmp);
            }

            // リストが0の場合は処理を終了する
            if (tmp.Count <= 0)
            {
                return;
            }

            // OrderBy sorts ascending and is stable, so lower AGIBuffered comes first and ties
            // keep side order. For example, AGI values 30, 10 and 20 become 10, 20, 30.
            var ordered = tmp.OrderBy((Conditional.Devil devil) => devil.Model.AGIBuffered);
            tmp = ordered.ToList();

            // With result [A, B] and tmp [x, y] this gives [A, x, y, B]. An empty result just
            // receives tmp, because InsertRange at index 1 throws on an empty list.
            if (result.Count > 0)
            {
                result.InsertRange(1, tmp);
            }
            else
            {
                result.AddRange(tmp);
            }
        }

        public void BattleStart()
        {
        }

        /// <summary>
        /// Sets the starting timing bits for a wave. The player gets type 4 on wave 1 or below and
        /// type 6 on later waves, and the enemy always gets 4; the side acting first gets 2 and the
        /// other side gets 3. For wave 2 with the player first, the player mask holds bits 2 and 6
        /// and the enemy mask holds bits 3 and 4. These bits last only until the next Turn call,
        /// which clears both masks.
        /// </summary>
        public void WaveStart(int wave, bool isPlayer)
        {
            if (wave <= 1)
            {
                AddSpPlayer(4);
            }
            else
            {
                AddSpPlayer(6);
            }
            AddSpEnemy(4);

            if (GameManager.Instance.Wave.IsPlayerAntecedent)
            {
                AddSpPlayer(2);
                AddSpEnemy(3);
            }
            else
            {
                AddSpEnemy(2);
                AddSpPlayer(3);
            }
        }

        /// <summary>
        /// Rebuilds the timing bits for the side whose turn it is. Both masks are cleared, then
        /// type 7 is set for the acting side, type 1 is added on that side's first turn of the
        /// wave, and on the enemy's first turn type 5 is also added when isBoss is true. The other
        /// side's mask stays empty for the turn.
        /// </summary>
        public void Turn(bool isBoss = false)
        {
            var gameMgr = GameManager.Instance;
            var curWave = gameMgr.Wave;

            // Clearing first means bits from WaveStart or the previous turn never carry over into
            // this turn.
            AllRemoveSp();

            if (gameMgr.IsPlayerTurn)
            {
                AddSpPlayer(7);

                // プレイヤー側のみ行う
                if (curWave.PlayerTurnCount == 1)
                {
                    AddSpPlayer(1);
                }
            }
            else
            {
                AddSpEnemy(7);

                // 敵側のみ行う
                if (curWave.EnemyTurnCount == 1)
                {
                    AddSpEnemy(1);
                    if (isBoss)
                    {
                        AddSpEnemy(5);
                    }
                }
            }
        }

        #region add/remove flag
        public void WaveStartFlagClear()
        {
        }

        /// <summary>
        /// Clears only the timing masks; condition records in spCondPlayer_/spCondEnemy_ are left
        /// as they are.
        /// </summary>
        public void AllRemoveSp()
        {
            spFlagsPlayer_ = new BitVector32(0);
            spFlagsEnemy_ = new BitVector32(0);
        }

        /// <summary>
        /// Clears condition bits and every stored Data and DevilData on both sides, which also
        /// resets every AddCnt.
        /// </summary>
        public void AllRemoveSpCond()
        {
            this.spCondPlayer_.AllRemove();
            this.spCondEnemy_.AllRemove();
        }

        public void AddSpPlayer(int type)
        {
            AddFlag(ref this.spFlagsPlayer_, type);
        }

        public void RemoveSpPlayer(int type)
        {
            RemoveFlag(ref this.spFlagsPlayer_, type);
        }

        public void AddSpEnemy(int type)
        {
            AddFlag(ref this.spFlagsEnemy_, type);
        }

        public void RemoveSpEnemy(int type)
        {
            RemoveFlag(ref this.spFlagsEnemy_, type);
        }

        public void AddSpType(int type, bool isPlayer)
        {
            if (isPlayer)
            {
                this.AddSpPlayer(type);
            }
            else
            {
                this.AddSpEnemy(type);
            }
        }


        /// <summary>
        /// Records that condition cond occurred on the devil's side, chosen by devil.IsPlayer. It
        /// keeps per-devil details: a skillId above zero, and unit1 stored as an (IsPlayer, Uniq)
        /// pair. Returns the Data for cond, whose AddCnt counts each recording, or null when adding
        /// is disabled, devil is null or cond is Invalid.
        /// </summary>
        public SpCondInfo.Data AddSpMatch(ModelDevil devil, int cond, int skillId = Invalid, ModelDevil unit1 = null)
        {
            if (!this.IsAddEnable)
            {
                return null;
            }

            if (devil == null)
            {
                return null;
            }

            if (cond == Invalid)
            {
                return null;
            }

            SpCondInfo.Data data = null;
            if (devil.IsPlayer)
            {
                data = this.spCondPlayer_.AddFlag(devil, cond, skillId, unit1);
            }
            else
            {
                data = this.spCondEnemy_.AddFlag(devil, cond, skillId, unit1);
            }

            return data;
        }

        /// <summary>
        /// Works like the devil overload, but the side comes from isPlayer and no devil is passed.
        /// Only the condition bit and AddCnt are updated; no DevilData is created, so skillId and
        /// unit1 are not stored.
        /// </summary>
        public SpCondInfo.Data AddSpMatch(bool isPlayer, int cond, int skillId = Invalid, ModelDevil unit1 = null)
        {
            if (!this.IsAddEnable)
            {
                return null;
            }

            if (cond == Invalid)
            {
                return null;
            }

            SpCondInfo.Data data = null;
            if (isPlayer)
            {
                data = this.spCondPlayer_.AddFlag(null, cond, skillId, unit1);
            }
            else
            {
                data = this.spCondEnemy_.AddFlag(null, cond, skillId, unit1);
            }

            return data;
        }

        /// <summary>
        /// Reports whether cond has been recorded on the player side since its bit was last
        /// cleared, whichever devil matched.
        /// </summary>
        public bool CheckSPWithPlayer(int cond)
        {
            return this.spCondPlayer_.CheckFlag(cond);
        }

        public bool CheckSPWithEnemy(int cond)
        {
            return this.spCondEnemy_.CheckFlag(cond);
        }

        /// <summary>
        /// Timing check for a specific devil. Timing 9 with target 3 requires that this devil has
        /// its own DevilData record for cond on its side; every other combination falls through to
        /// the side-level CheckSp. For example, an enemy devil with timing 9 and target 3 passes
        /// only if AddSpMatch was called earlier with that enemy devil and the same cond.
        /// </summary>
        public bool CheckSp(ModelDevil devil, bool isPlayer, int timing, int target = Invalid, int cond = Invalid)
        {
            if (timing != 9)
            {
                return CheckSp(isPlayer, timing, target, cond);
            }

            // 特殊処理に値するかどうか
            if (target == 3)
            {
                if (isPlayer)
                {
                    if (this.spCondPlayer_.CheckFlag(devil, cond))
                    {
                        return true;
                    }
                }
                else
                {
                    if (this.spCondEnemy_.CheckFlag(devil, cond))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // 通常処理
                return CheckSp(isPlayer, timing, target, cond);
            }

            return false;
        }

        /// <summary>
        /// Side-level check. Timing types other than 9 test the given side's timing mask bit.
        /// Timing 9 tests condition records instead: target 1 looks at the own side's SpCondInfo,
        /// target 2 at the opposing side's, and any other target returns false. So a player skill
        /// with timing 9 and target 2 passes when the enemy side has recorded cond.
        /// </summary>
        public bool CheckSp(bool isPlayer, int timing, int target = Invalid, int cond = Invalid)
        {
            if (timing != 9)
            {
                if (isPlayer)
                {
                    if (CheckFlag(this.spFlagsPlayer_, timing))
                    {
                        return true;
                    }
                }
                else
                {
                    if (CheckFlag(this.spFlagsEnemy_, timing))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (target == 1)
                {
                    if (isPlayer)
                    {
                        if (this.spCondPlayer_.CheckFlag(cond))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (this.spCondEnemy_.CheckFlag(cond))
                        {
                            return true;
                        }
                    }
                }
                else if (target == 2)
                {
                    if (isPlayer)
                    {
                        if (this.spCondEnemy_.CheckFlag(cond))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (this.spCondPlayer_.CheckFlag(cond))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Iterates the group by index. Each unit counts as player when the group's type is Player.
        /// </summary>
        public void GetSp(ModelGroup group, List<Conditional.Devil> result)
        {
            for (var i = 0; i < group.Length; i++)
            {
                var unit = group[i];

                this.GetSp(unit, group.Type == ModelGroup.GroupType.Player, result);
            }
        }

        public void GetSp(ModelDevil devil, bool isPlayer, List<Conditional.Devil> result)
        {
            this.DoGetSp(devil, isPlayer, result);
        }

        #region private method

        /// <summary>
        /// Sets bit 1 &lt;&lt; type in the mask; ref is needed because BitVector32 is a struct. C#
        /// keeps only the low five bits of an int shift count, so type 32 lands on the same bit as
        /// type 0.
        /// </summary>
        public static void AddFlag(ref BitVector32 flag, int type)
        {
            flag[1 << type] = true;
        }

        public static void RemoveFlag(ref BitVector32 flag, int type)
        {
            flag[1 << type] = false;
        }

        /// <summary>
        /// Takes the mask by value since it only reads it.
        /// </summary>
        public static bool CheckFlag(BitVector32 flag, int type)
        {
            return flag[1 << type];
        }

        /// <summary>
        /// Returns cond.attack_value when the passive's attack condition matches this action,
        /// otherwise 0. The passive must have a cond whose attack_effect equals attackEffect, and
        /// attack_type then picks the test. Types 1 to 3 look for Damage, Critical or Weak in
        /// actRes; 4 to 7, 9 and 10 check a bad status on target; 11 to 19 check a good status on
        /// target; 8 checks unit's HP. Any other attack_type gives 0.
        /// </summary>
        public float AttackValue(SCObsPassive passive, int attackEffect, ActionResultType actRes, ModelDevil unit, ModelDevil target)
        {
            if (passive == null) return 0;

            var cond = passive.cond;
            if (cond == null) return 0;

            // A passive whose attack_effect differs from the requested one contributes 0, even if
            // its attack_type test would pass.
            if (cond.attack_effect != attackEffect) return 0;

            bool isOk = false;
            switch (cond.attack_type)
            {
                case 1:
                    if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Damage))
                    {
                        // Each match writes a line through EventTriggerRateLog before it is
                        // accepted.
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]に[ダメージを与えた]");
                        isOk = true;
                    }
                    break;
                case 2:
                    if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Critical))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]に[クリティカル]");
                        isOk = true;
                    }
                    break;
                case 3:
                    if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Weak))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]に[弱点]");
                        isOk = true;
                    }
                    break;
                case 4:
                    if (ModelDevil.hasBadStatus_Poision(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[毒]");
                        isOk = true;
                    }
                    break;
                case 5:
                    if (ModelDevil.hasBadStatus_Charm(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[魅了]");
                        isOk = true;
                    }
                    break;
                case 6:
                    if (ModelDevil.hasBadStatus_Bind(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[緊縛]");
                        isOk = true;
                    }
                    break;
                case 7:
                    if (ModelDevil.hasBadStatus_Close(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[魔封]");
                        isOk = true;
                    }
                    break;
                case 9:
                    if (ModelDevil.hasBadStatus_Curse(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[呪い]");
                        isOk = true;
                    }
                    break;
                case 10:
                    if (ModelDevil.hasBadStatus_Infirmity(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[虚弱]");
                        isOk = true;
                    }
                    break;
                case 11:
                    if (ModelDevil.hasGoodStatus_RepelPhysical(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[物理反射]");
                        isOk = true;
                    }
                    break;
                case 12:
                    if (ModelDevil.hasGoodStatus_RepelMagic(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[魔法反射]");
                        isOk = true;
                    }
                    break;
                case 19:
                    // Type 19 accepts either magic repel or almighty-magic repel on target, while
                    // type 12 checks magic repel only.
                    if (ModelDevil.hasGoodStatus_RepelMagic(target)
                        || ModelDevil.hasGoodStatus_RepelAlmightyMagic(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[魔法反射（万能込）]");
                        isOk = true;
                    }
                    break;
                case 13:
                    if (ModelDevil.hasGoodStatus_AvoidDeath(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[テトラじゃ]");
                        isOk = true;
                    }
                    break;
                case 14:
                    if (ModelDevil.hasGoodStatus_ChargePhysical(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[チャージ]");
                        isOk = true;
                    }
                    break;
                case 15:
                    if (ModelDevil.hasGoodStatus_ChargeMagic(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[コンセントレイト]");
                        isOk = true;
                    }
                    break;
                case 16:
                    if (ModelDevil.hasGoodStatus_ForceCritical(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[リベリオン]");
                        isOk = true;
                    }
                    break;
                case 17:
                    if (ModelDevil.hasGoodStatus_Barrier(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[バリア]");
                        isOk = true;
                    }
                    break;
                case 18:
                    if (ModelDevil.hasGoodStatus_Redia(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[リディア]");
                        isOk = true;
                    }
                    break;
                case 8:
                    // Type 8 looks at unit, not target, and needs a non-null unit. An HPRatio of
                    // 0.3 qualifies; 0.31 does not.
                    if (unit != null && unit.HPRatio <= 0.3f)
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えた敵]が[HP30以下]");
                        isOk = true;
                    }
                    break;
            }

            if (isOk)
            {
                return cond.attack_value;
            }

            return 0;
        }

        /// <summary>
        /// Counterpart of AttackValue for received damage: returns cond.damage_value when
        /// damage_effect equals damageEffect and the damage_type test holds, otherwise 0. Types 2
        /// and 3 depend only on isPhysical; types 1, 4, 5 and 6 depend on actRes; the rest check
        /// statuses on target. The numbering differs from attack_type: charm is 9 here but 5 there.
        /// </summary>
        public float DamageValue(SCObsPassive passive, int damageEffect, ActionResultType actRes, ModelDevil unit, ModelDevil target, bool isPhysical)
        {
            if (passive == null) return 0;

            var cond = passive.cond;
            if (cond == null) return 0;
            if (cond.damage_effect != damageEffect) return 0;

            bool isOk = false;
            switch (cond.damage_type)
            {
                case 1:
                    if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Damage))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]から[ダメージを受けた]");
                        isOk = true;
                    }
                    break;
                case 2:
                    if (isPhysical)
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]から[物理攻撃を受けた]");
                        isOk = true;
                    }
                    break;
                case 3:
                    if (!isPhysical)
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]から[魔法攻撃を受けた]");
                        isOk = true;
                    }
                    break;
                case 4:
                    if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Critical))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]から[会心攻撃を受けた]");
                        isOk = true;
                    }
                    break;
                case 5:
                    if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Weak))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]から[弱点攻撃を受けた]");
                        isOk = true;
                    }
                    break;
				case 6:
					// Passes the combination of Void, Repel, Drain and Duck to IsExist as one flag
					// value.
					if (BattleCommon.Flag.IsExist(actRes, ActionResultType.Void | ActionResultType.Repel | ActionResultType.Drain | ActionResultType.Duck))
					{
						ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]から[無効]");
						isOk = true;
					}
					break;
				case 7:
                    if (ModelDevil.hasBadStatus_Poision(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[毒]");
                        isOk = true;
                    }
                    break;
                case 8:
                    if (ModelDevil.hasBadStatus_Bind(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[緊縛]");
                        isOk = true;
                    }
                    break;
                case 10:
                    if (ModelDevil.hasBadStatus_Close(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[魔封]");
                        isOk = true;
                    }
                    break;
                case 11:
                    if (ModelDevil.hasBadStatus_Curse(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[呪い]");
                        isOk = true;
                    }
                    break;
                case 9:
                    if (ModelDevil.hasBadStatus_Charm(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[魅了]");
                        isOk = true;
                    }
                    break;
                case 12:
                    if (ModelDevil.hasBadStatus_Infirmity(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[虚弱]");
                        isOk = true;
                    }
                    break;
                case 19:
                    if (ModelDevil.hasGoodStatus_Barrier(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[バリア]");
                        isOk = true;
                    }
                    break;
                case 17:
                    if (ModelDevil.hasGoodStatus_ChargeMagic(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[コンセントレイト]");
                        isOk = true;
                    }
                    break;
                case 16:
                    if (ModelDevil.hasGoodStatus_ChargePhysical(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[チャージ]");
                        isOk = true;
                    }
                    break;
                case 18:
                    if (ModelDevil.hasGoodStatus_ForceCritical(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[リベリオン]");
                        isOk = true;
                    }
                    break;
                case 15:
                    if (ModelDevil.hasGoodStatus_AvoidDeath(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[テトラじゃ]");
                        isOk = true;
                    }
                    break;
                case 13:
                    if (ModelDevil.hasGoodStatus_RepelPhysical(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[物理反射]");
                        isOk = true;
                    }
                    break;
                case 14:
                    if (ModelDevil.hasGoodStatus_RepelMagic(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[魔法反射]");
                        isOk = true;
                    }
                    break;
                case 21:
                    // Like attack type 19, this accepts either magic repel or almighty-magic
                    // repel.
                    if (ModelDevil.hasGoodStatus_RepelMagic(target)
                        || ModelDevil.hasGoodStatus_RepelAlmightyMagic(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[魔法反射（万能込）]");
                        isOk = true;
                    }
                    break;
                case 20:
                    if (ModelDevil.hasGoodStatus_Redia(target))
                    {
                        ManagerConfig.EventTriggerRateLog("[ダメージを与えてきた敵]が[リディア]");
                        isOk = true;
                    }
                    break;
            }

            if (isOk)
            {
                return cond.damage_value;
            }

            return 0;
        }

        /// <summary>
        /// A devil with the Dizziness condition yields no conditional entries; any other state
        /// passes.
        /// </summary>
        private bool CheckStatus(ModelDevil devil)
        {
            // 昏睡
            if (devil.Conditions.hasType(Conditions.Type.Dizziness))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up a skill in the battle skill table and returns it only when it has an active
        /// part, so callers can read skill.active directly. Returns null when the skill is missing
        /// or has no active part.
        /// </summary>
        private SCObsBD FindActiveSkill(int skillId)
        {
            var gameMgr = GameManager.Instance;

            // 能力取得
            var skill = gameMgr.BattleBD.FindDevilSkill(skillId);
            if (skill == null)
                return null;

            // アクティブ取得
            if (skill.active == null)
                return null;

            return skill;
        }


        /// <summary>
        /// Gathers the conditional entries one devil contributes; a null, dead or Dizziness devil
        /// contributes none. Each candidate passive goes through insert, which checks its timing
        /// with CheckSp and then acts on timing_effect: effect 1 queues an active skill, effect 2
        /// builds a magic counter aimed at the recorded unit, and other effects add nothing.
        /// Candidates are taken in this order: the devil's SkillBD, its sub-passive level skills,
        /// its sub-passive state skills, then its group's WorldPsv skills. Entries are appended in
        /// that same order.
        /// </summary>
        public void DoGetSp(ModelDevil devil, bool isPlayer, List<Conditional.Devil> result)
        {
            if (devil == null) return;
            if (devil.IsDead()) return;

            // ステータスチェック
            if (!CheckStatus(devil)) return;

            var gameManager = GameManager.Instance;

            // The lambda captures devil, isPlayer, result and gameManager. A return or a switch
            // break inside it only skips the current skill.
            Action<SCObsBD> insert = (_skill) =>
            {
                if (_skill == null)
                    return;

                var passive = _skill.passive;
                if (passive == null)
                    return;

                var cond = passive.cond;
                if (cond == null)
                    return;

                if (!this.CheckSp(devil, isPlayer, cond.timing_type, cond.timing_target, cond.timing_conditions))
                {
                    return;
                }

                // Timing 9 marks the entry as condition-driven; InsertSkill reads this IsTimingSp
                // value on its item.
                var isTimingSp = cond.timing_type == 9;
                switch ((int)cond.timing_effect)
                {
                    case 1:
                        {
                            // For effect 1, timing_value holds the id of the active skill to
                            // queue.
                            SCObsBD skillBD = FindActiveSkill((int)cond.timing_value);

                            if (skillBD == null)
                            {
                                return;
                            }

                            // Normally one copy is queued. When the condition is 28 and is
                            // recorded on this side, the copy count is that Data's AddCnt, so a
                            // condition recorded three times since the last AllRemoveSpCond queues
                            // three copies.
                            var insCount = 1;
                            {
                                // 再動時、再動する行動の発動数を報告する
                                var condInfo = isPlayer ? this.spCondPlayer_ : this.spCondEnemy_;
                                var condData = condInfo.GetData(cond.timing_conditions);
                                if (condData != null && cond.timing_conditions == 28)
                                {
                                    // 予約で追加した数を発動数にする
                                    insCount = condData.AddCnt;
                                }
                            }
                            // Copies that carry press damage are capped per wave. Once
                            // IsPressDmgCntMax reports true, a copy is skipped; otherwise its
                            // PressDamage is added to the wave count before the copy is queued.
                            // With AddCnt 3 and the cap reached after the second copy, two entries
                            // are added.
                            for (int cnt = 0; cnt < insCount; ++cnt)
                            {
                                if (skillBD.active.PressDamage() > 0)
                                {
                                    if (gameManager.Wave.IsPressDmgCntMax())
                                    {
                                        // 発動個数以上
                                        continue;
                                    }
                                    gameManager.Wave.AddPressDmgCnt(skillBD.active.PressDamage());
                                }
								result.Add(new Conditional.Devil() { SkillBD = skillBD, Model = devil, IsPlayer = isPlayer, Origin = _skill, IsTimingSp = isTimingSp });
                            }
                            break;
                        }

                    // Effect 2 needs a DevilData recorded for this very devil under the condition,
                    // with a SkillId above zero. The recorded skill is used against the recorded
                    // unit.
                    case 2:
                        {
                            // マジックカウンター
                            ConditionalManager.SpCondInfo.DevilData condData = null;
                            if (isPlayer)
                            {
                                condData = this.spCondPlayer_.GetDevilData(devil, cond.timing_conditions);
                            }
                            else
                            {
                                condData = this.spCondEnemy_.GetDevilData(devil, cond.timing_conditions);
                            }

                            // 行動指定になっていることを確認する
                            if (condData != null && condData.SkillId > 0)
                            {
                                // 確率判定
                                {
                                    // timing_value is the chance passed to Random.LE; if the roll
                                    // fails, the switch breaks and nothing is added.
                                    ObscuredInt tmpVal = cond.timing_value;
                                    if (!BattleCommon.Random.LE(tmpVal))
                                    {
                                        break;
                                    }
                                }

                                var skillBD = FindActiveSkill(condData.SkillId);
                                if (skillBD == null)
                                {
                                    break;
                                }

                                // Skills aimed at parts are never queued as counters.
                                if (skillBD.active.IsTargetPart)
                                {
                                    break;
                                }

                                ModelDevil targetDevil = null;
                                ModelGroup targetGroup = null;
                                // A single-enemy skill needs the recorded unit itself. Unit1.V1
                                // picks the player group when true and the enemy group otherwise,
                                // and V2 is matched against Uniq; the break inside the loop only
                                // ends the search. If the unit is not found or is dead, the
                                // counter is dropped.
                                if (skillBD.active.IsTargetEnemySingle)
                                {
                                    if (condData.Unit1 == null)
                                    {
                                        break;
                                    }

                                    var group = condData.Unit1.V1 ? gameManager.Model.PlayerGroup : gameManager.Model.EnemyGroup;
                                    foreach (ModelDevil tvgroup in group)
                                    {
                                        if (condData.Unit1.V2 == tvgroup.Uniq)
                                        {
                                            targetDevil = tvgroup;
                                            break;
                                        }
                                    }

                                    if (targetDevil == null)
                                    {
                                        break;
                                    }

                                    if (targetDevil.IsDead())
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    // Other target kinds aim at the whole group of the recorded
                                    // unit, so only Unit1's side matters here.
                                    if (condData.Unit1 == null)
                                    {
                                        break;
                                    }

                                    targetGroup = condData.Unit1.V1 ? gameManager.Model.PlayerGroup : gameManager.Model.EnemyGroup;
                                }

                                // Exactly one of Target and TargetGroup is set; the other stays
                                // null.
                                result.Add(new Conditional.Devil()
                                {
                                    SkillBD = skillBD,
                                    Model = devil,
                                    IsPlayer = isPlayer,
                                    Origin = _skill,
                                    Target = targetDevil,
                                    TargetGroup = targetGroup,
                                    IsTimingSp = isTimingSp,
                                    IsMagicCounter = true,
                                });
                            }
                            break;
                        }
                }

            };

            //----------
            foreach (var skill in devil.SkillBD)
            {
                insert(skill);
            }

            //----------
            if (devil.SubPassive != null)
            {
                foreach (var skill in devil.SubPassive.Level.Skills)
                {
                    if (skill == null || skill.passive == null)
                    {
                        continue;
                    }

                    insert(skill);
                }

                // サブパッシブ特性
                var skillBD_array = new List<SCObsBD>();
                // GetStateSkills fills a list created fresh for this call, so skills collected for
                // other devils never mix in.
                devil.SubPassive.GetStateSkills(devil, null, skillBD_array);

                foreach (var skill in skillBD_array)
                {
                    if (skill == null || skill.passive == null)
                    {
                        continue;
                    }

                    insert(skill);
                }
            }

            //----------
            foreach (var skill in devil.Group.WorldPsv.Skills())
            {
                // World passives are checked once per devil, so each living devil in a group can
                // add its own entry from the same world passive.
                insert(skill);
            }
        }

        /// <summary>
        /// Gathers summoner skill entries for one side. top is the summoner's own group and
        /// enemyGroup is the other; both are handed to IsSmnInvocableSkill. Each skill must pass
        /// the side-level CheckSp, then a chance roll with param1, then the invocability check.
        /// unit is stored as the entry's Model.
        /// </summary>
        public void DoGetSp(ModelSummoner summoner, bool isPlayer, List<Conditional.Summoner> result, ModelDevil unit)
        {
            if (summoner == null)
                return;

            ModelGroup top;
            ModelGroup enemyGroup = null;

            var gameMgr = GameManager.Instance;

            if (isPlayer)
            {
                top = gameMgr.Model.PlayerGroup;
                enemyGroup = gameMgr.Model.EnemyGroup;
            }
            else
            {
                top = gameMgr.Model.EnemyGroup;
                enemyGroup = gameMgr.Model.PlayerGroup;
            }

            foreach (var smSkill in summoner.Skills)
            {
                if (smSkill == null)
                {
                    continue;
                }

                if (!this.CheckSp(isPlayer, smSkill.cond_timing_type, smSkill.cond_timing_target, smSkill.cond_timing_conditions))
                {
                    continue;
                }

                var isTimingSp = smSkill.cond_timing_type == 9;

                // param1 is the chance given to Random.LE; a failed roll skips the skill for this
                // call only.
                var rnd = smSkill.param1;
                if (!BattleCommon.Random.LE(rnd))
                {
                    continue;
                }

                // アクティブ取得
                var skillBD = this.FindActiveSkill(smSkill.skill_id);

                // 召喚可能技をチェック
                if (!Skill.Common.IsSmnInvocableSkill(skillBD, top, enemyGroup))
                {
                    // 召喚不能技
                    continue;
                }

                result.Add(new Conditional.Summoner()
                {
                    SmSkillBD = smSkill,
                    SkillBD = skillBD,
                    IsPlayer = isPlayer,
                    Model = unit,
                    IsTimingSp = isTimingSp,
                });
            }
        }

        #endregion

        /// <summary>
        /// Condition records for one side. flags has one bit per condition type (1 &lt;&lt; type,
        /// so types share bits modulo 32), and dataDict_ maps each type to its Data, which counts
        /// recordings and lists per-devil details. GetData, GetDevilDataList and GetDevilData test
        /// the bit before looking in the dictionary, so clearing a bit hides its Data without
        /// deleting it.
        /// </summary>
        public class SpCondInfo
        {
            /// <summary>
            /// データまでは一致していない可能性がある<see cref="dataDict_"/>
            /// </summary>
            BitVector32 flags = new BitVector32(0);

            /// <summary>
            /// 悪魔データが一致しているか
            /// </summary>
            Dictionary<int, Data> dataDict_ = new Dictionary<int, Data>();

            public SpCondInfo()
            {
                this.flags = new BitVector32(0);
            }

            /// <summary>
            /// Resets both the bits and the dictionary.
            /// </summary>
            public void AllRemove()
            {
                this.flags = new BitVector32(0);
                this.dataDict_.Clear();
            }

            /// <summary>
            /// Sets the bit only. No Data is created, so GetData for this type stays null until a
            /// recording adds Data.
            /// </summary>
            public void AddFlag(int type)
            {
                this.flags[1 << type] = true;
            }

            /// <summary>
            /// Sets the bit, then gets or creates the Data for type and, for a non-null devil, gets
            /// or creates its DevilData, matched by Uniq. SkillId is overwritten only by an id
            /// above zero and Unit1 only by a non-null unit, so later calls with default arguments
            /// keep earlier values. AddCnt rises by one on every call, whether or not a devil was
            /// given. Returns that Data.
            /// </summary>
            public SpCondInfo.Data AddFlag(ModelDevil devil, int type, int skillId, ModelDevil unit)
            {
                this.flags[1 << type] = true;

                var data = this.CheckData(type);
                {
                    var devilData = this.CheckDevilData(devil, type);

                    if (devilData != null)
                    {
                        if (skillId > 0)
                        {
                            devilData.SkillId = skillId;
                        }

                        if (devil != null)
                        {
                            devilData.UniqId = devil.Uniq;
                        }

                        if (unit != null)
                        {
                            devilData.Unit1 = new BattleCommon.Tuple<bool, long>()
                            {
                                V1 = unit.IsPlayer,
                                V2 = unit.Uniq,
                            };
                        }
                    }

                    data.AddCnt++;
                }
                return data;
            }

            /// <summary>
            /// Clears the bit but leaves the Data stored, so setting the bit again through AddFlag
            /// resumes counting from the old AddCnt.
            /// </summary>
            public void RemoveFlag(int type)
            {
                this.flags[1 << type] = false;
            }

            public bool CheckFlag(int type)
            {
                return this.flags[1 << type];
            }

            /// <summary>
            /// True only when the bit is set and a DevilData for this devil already exists; the
            /// lookup never creates records.
            /// </summary>
            public bool CheckFlag(ModelDevil devil, int type)
            {
                if (devil == null)
                {
                    return false;
                }

                if (!flags[1 << type])
                {
                    return false;
                }

                var devilData = this.CheckDevilData(devil, type, isCreate: false);
                if (devilData == null)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Returns the Data for type. When it is missing, an empty Data is created and stored
            /// if isCreate is true; if isCreate is false, null is returned.
            /// </summary>
            public Data CheckData(int type, bool isCreate = true)
            {
                Data data = null;

                if (this.dataDict_.ContainsKey(type))
                {
                    data = this.dataDict_[type];
                }
                else if (isCreate)
                {
                    data = new Data();
                    this.dataDict_.Add(type, data);
                }

                return data;
            }

            /// <summary>
            /// Returns null whenever the bit is clear, even if Data is still stored.
            /// </summary>
            public Data GetData(int type)
            {
                if (!this.flags[1 << type])
                {
                    return null;
                }

                return this.CheckData(type, isCreate: false);
            }

            /// <summary>
            /// Returns the stored list itself, not a copy, so changes made by callers change the
            /// records.
            /// </summary>
            public List<DevilData> GetDevilDataList(int type)
            {
                if (!this.flags[1 << type])
                {
                    return null;
                }

                var data = this.CheckData(type, isCreate: false);
                if (data == null)
                {
                    return null;
                }

                return data.DevilList;
            }

            /// <summary>
            /// Returns null when the bit is clear, when no Data exists, or when no DevilData has
            /// devil's Uniq.
            /// </summary>
            public DevilData GetDevilData(ModelDevil devil, int type)
            {
                if (!this.flags[1 << type])
                {
                    return null;
                }

                var data = this.CheckData(type, isCreate: false);
                if (data == null)
                {
                    return null;
                }

                var devilData = data.FindDevil(devil);
                return devilData;
            }

            /// <summary>
            /// Data is fetched, and possibly created, before the null-devil check. A call with a
            /// null devil and isCreate true therefore still leaves an empty Data for type.
            /// </summary>
            private DevilData CheckDevilData(ModelDevil devil, int type, bool isCreate = true)
            {
                var data = this.CheckData(type, isCreate);
                if (data == null)
                {
                    return null;
                }

                if (devil == null)
                {
                    return null;
                }

                var devilData = data.FindDevil(devil);
                if (devilData == null && isCreate)
                {
                    return data.AddDevil();
                }

                return devilData;
            }

            /// <summary>
            /// Per-devil detail for one condition type; through AddFlag each devil Uniq gets at
            /// most one entry within a Data.
            /// </summary>
            public class DevilData
            {
                public DevilData()
                {
                }

                /// <summary>
                /// 使用するスキルID
                /// </summary>
                public int SkillId { get; set; }

                /// <summary>
                /// 条件一致悪魔
                /// </summary>
                public long UniqId { get; set; }

                /// <summary>
                /// ユニットの行動条件一致悪魔（PlayerFlag, UniqId）
                /// </summary>
                public BattleCommon.Tuple<bool, long> Unit1 { get; set; }
            }

            /// <summary>
            /// Holds all recordings of one condition type: AddCnt counts them, and the list holds
            /// one DevilData per matched devil.
            /// </summary>
            public class Data
            {
                List<DevilData> devilData_ = new List<DevilData>();
                public Data()
                {
                }

                public List<DevilData> DevilList
                {
                    get
                    {
                        return this.devilData_;
                    }
                }

                /// <summary>
                /// 追加個数
                /// </summary>
                public sbyte AddCnt { get; set; }

                /// <summary>
                /// Returns the first DevilData whose UniqId equals devil.Uniq, or null, since
                /// List.Find returns the default value when nothing matches.
                /// </summary>
                public DevilData FindDevil(ModelDevil devil)
                {
                    var data = this.devilData_.Find((_data_) =>
                    {
                        return (_data_.UniqId == devil.Uniq);
                    });

                    return data;
                }

                /// <summary>
                /// Appends without checking for duplicates. CheckDevilData calls FindDevil first,
                /// so records made through AddFlag stay one per Uniq.
                /// </summary>
                public DevilData AddDevil()
                {
                    var devilData = new DevilData();
                    this.devilData_.Add(devilData);
                    return devilData;
                }
            }
        }
    }
}
