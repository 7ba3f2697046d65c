/*
 * Holds one battle action: who acts, which units it reaches, which skill or command it uses, and
 * what each of them gains or loses. The acting unit's Effect and a fixed pool of target Effects,
 * of which the first numTargets_ count, are filled by the select* methods and by effect
 * calculations elsewhere. setResultUnit and setResultTarget(s) then apply the recorded hp, mp,
 * buff and condition values to the real ModelDevil objects. reset clears it all between actions,
 * while NextChainSkillReset keeps the Command so NextSkill can step through a chain of repeated
 * skills. StatusChangeString reads the same Effects to yield battle messages in effect order.
 */
using System;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;
using Peltevex.Common;
using Peltevex.Game.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.Act;
using Peltevex.Scenes.Battle.Config;
using Peltevex.Scenes.Battle.Conditional;
using Peltevex.Utility;
using Const = Peltevex.Scenes.Battle.Const;


namespace Peltevex.Scenes.Battle {
    public class Action
    {
#region Variables
        public const int MaxUnits	= 5;		//!< 行動が影響を及ぼす味方数+1(自分を含む分+1)
        /// <summary>
        /// Sizes targetEffects_; the constructor allocates exactly this many Effect objects, so
        /// numTargets_ must stay at or below 20 or indexing the pool throws.
        /// </summary>
        public const int MaxEffects	= 20;		//!< 行動が影響を及ぼす相手陣の味方数
        public const int MaxSkills	= 16;		//!< 使用スキル

        /// <summary>
        /// Written only by NextSkill, and only when the skill it moved to targets a single enemy;
        /// SetChainSkillSingleTarget reuses it so each hit of that chain lands on the same unit.
        /// </summary>
        ModelDevil	prevTargetModel_;			// 連射
        /// <summary>
        /// Written only by NextSkill, which clears it at the start of each call; IsChainSkill and
        /// IsNextChainSkill read it.
        /// </summary>
        bool		isNextChainSkill_;			// 連射

        /// <summary>
        /// Command is a struct, so calls such as command_.Next() change this field in place; a copy
        /// held in a local would not see the moved chain position.
        /// </summary>
        public Command		 command_;		//!< ユーザー行動
        public Effect		 unitEffect_ = new Effect();	//!< 行動ユーザー
        /// <summary>
        /// Reused across actions rather than reallocated; only the first numTargets_ entries are
        /// treated as targets by the loops in this class.
        /// </summary>
        public Effect[]		 targetEffects_;//!< 影響を与えた対象一覧
        public ModelGroup oppositeGroup_;	//!< 相手陣営(現在未使用)
        public int			 numTargets_;	//!< 影響を与えた対象数
        public bool			 isBonusTurn_;	//!< プレッシャーターンボーナス取得できるターンかどうか

        public PressturnConsumeResult pressturnConsumeResult_
                                = new PressturnConsumeResult();	//!< ターン消費実行結果

        public PointSimulation		pointSimulation_		//!<シミュレーション用
                                = new PointSimulation();
#endregion

        /// <summary>
        /// Captured by NextSkill from target slot 0 and cleared at the start of every NextSkill
        /// call.
        /// </summary>
        public ModelDevil PrevTargetModel
        {
            get { return prevTargetModel_; }
        }

        public bool IsAssist {
            get;
            set;
        }

        public bool IsMagicCounter {
            get;
            set;
        }

        /// <summary>
        /// Set only by SetForceTarget; cleared by every reset, including a chain reset, so a forced
        /// target has to be set again for each chained hit.
        /// </summary>
        public bool IsForceTarget {
            get;
            private set;
        }

        /// <summary>
        /// Set only by SetForceOppGroup and cleared only by a full reset, so it stays in force
        /// across the hits of a skill chain.
        /// </summary>
        public bool IsForceTargetGroup {
            get;
            private set;
        }

        public bool IsCharmAction {
            get;
            set;
        }

        public Effect UnitEffect {
            get {
                return unitEffect_;
            }
        }


        /// <summary>
        /// Passes through to unitEffect_.Unit; setting it through Effect.Unit also refreshes the
        /// cached group, summoner and player side.
        /// </summary>
        public ModelDevil Unit {
            get {
                if (unitEffect_ != null) {
                    return unitEffect_.Unit;
                }
                return null;
            }
            set {
                if (unitEffect_ != null) {
                    unitEffect_.Unit = value;
                }
            }
        }

        public ModelSummoner Summoner {
            get {
                if (unitEffect_ != null) {
                    return unitEffect_.Summoner;
                }
                return null;
            }
        }

        public ActionData Data {
            get { return data_; }
        }

        private ActionData data_ = new ActionData();

        /// <summary>
        /// Every pool slot is created up front, so the rest of the class can index targetEffects_
        /// without null checks.
        /// </summary>
        public Action()
        {
            // The parameterless struct constructor leaves skill_ null; the Skill getter returns
            // null for that case, and Command.reset installs an empty list.
            command_		= new Command();
            targetEffects_	= new Effect[MaxEffects];

            for( int i=0; i<MaxEffects; ++i ){
                targetEffects_[i] = new Effect();
            }
        }

        /// <summary>
        /// バトル相手の種類（味方、敵、自分）
        /// ※とりあえず、はじめにターゲットにした種類を返すようにしてます
        /// </summary>
        public ModelGroup.GroupType TargetType
        {
            // Reads only slot 0, so for mixed targets the first one decides; None comes back when
            // Effect.Group finds neither a cached group nor a unit.
            get
            {
                Effect eff = targetEffects_[0];
                if (eff == null || eff.Group == null) {
                    return ModelGroup.GroupType.None;
                }
                return eff.Group.Type;
            }
        }

        /// <summary>
        /// プレイヤーの行動がコンジャラーのアイテム使用時
        /// </summary>
        public bool IsCommandItem {
            get {
                return command_.IsItemUse;
            }
        }
#region Skill
        /// <summary>
        /// コンジャラー単行動スキル
        /// </summary>
        public Other SpOtherSkill {
            get;
            set;
        }
        /// <summary>
        /// コンジャラー専行動スキル
        /// </summary>
        public bool IsSpSkill {
            // True when any of the three SP flags is set.
            get {
                return IsSPSkillDevil || IsSPSkillSummoner || IsSPSkillOther;
            }
            // Assigning false clears all three flags at once; assigning true does nothing, so the
            // individual flags must be set instead.
            set {
                if (!value) {
                    IsSPSkillOther = IsSPSkillSummoner = IsSPSkillDevil = false;
                }
            }
        }
        /// <summary>
        /// コンジャラー専行動スキル(悪魔)
        /// </summary>
        public bool IsSPSkillDevil {
            get;
            set;
        }
        /// <summary>
        /// コンジャラー専行動スキル(コンジャラー)
        /// </summary>
        public bool IsSPSkillSummoner {
            get;
            set;
        }
        /// <summary>
        /// コンジャラー専行動スキル(その他)
        /// </summary>
        public bool IsSPSkillOther {
            get;
            set;
        }
#endregion

#region Reset
        public void reset(bool isNextChainSkill = false)
        {
            // A chain reset skips this block, so the command and its chain position, plus the
            // assist, magic counter, SP skill and charm flags, survive into the next chained
            // skill; target slots and per-hit results below are cleared in both cases.
            if (!isNextChainSkill) {
                command_.reset();
                isNextChainSkill = false;
                IsAssist = false;
                IsMagicCounter = false;
                SpOtherSkill = null;
                IsSpSkill = false;
                IsForceTargetGroup = false;
                IsCharmAction = false;
            }
            // Cleared even for a chain reset, unlike IsForceTargetGroup.
            IsForceTarget = false;
            unitEffect_.reset();
            numTargets_	= 0;

            // Walks the whole pool rather than numTargets_, so slots left over from an earlier
            // action with more targets are also cleared.
            for( int i=0; i<targetEffects_.Length; ++i ){
                targetEffects_[i].reset();
            }

            pressturnConsumeResult_.reset();
            oppositeGroup_ = null;
            data_.Reset();
        }

        /// <summary>
        /// Same as reset(true): keeps the command and action flags and clears only targets, results
        /// and the forced single target.
        /// </summary>
        public void NextChainSkillReset()
        {
            reset(true);
        }
        #endregion

        /// <summary>
        /// Sets the flag together with the group; both are undone only by a full reset.
        /// </summary>
        public void SetForceOppGroup( ModelGroup oppGroup )
        {
            IsForceTargetGroup = true;
            oppositeGroup_ = oppGroup;
        }

        /// <summary>
        /// 行動ユーザーの結果情報を実際に反映させる
        /// </summary>
        public void setResultUnit()
        {
            // Applies the acting unit's recorded values: hp_ goes through SetDamageMax and then
            // incHP, mp_ goes to incMP, and queued conditions are added or removed; hp_ or mp_ of
            // zero are skipped.
            Effect	eff = unitEffect_;
            ModelDevil		unit = Unit;
            // With no acting unit nothing is applied, including queued conditions.
            if( unit ==null )return;

            if( 0 != eff.hp_) {
                ObscuredInt hp = eff.hp_;
                // SetDamageMax receives the same value before incHP changes the unit, so it sees
                // the unit's state from before the change.
                BattleCommon.Singleton<GameManager>.Instance.SetDamageMax( eff.Unit, hp );
                eff.Unit.incHP( hp );
            }
            if( 0 != eff.mp_ )
                eff.Unit.incMP( eff.mp_ );

            // Only Action_Add and Action_Remove entries change the unit; Action_None and
            // Action_Damage entries fall through the switch untouched.
            for( int i=0; i<(int)eff.numConditions_; ++i ){
                switch( (short)eff.conditions_[i].action_ ){
                case Condition.Action_Add:
                    eff.Unit.Conditions.addUnique((short)eff.conditions_[i].type_,
                                                        (short)eff.conditions_[i].value_,
                                                        eff.conditions_[i].isChantPlayer_,  
                                                        eff.conditions_[i].name_ );
                    break;
                case Condition.Action_Remove:
                    eff.Unit.Conditions.remove((short)eff.conditions_[i].type_);
                    break;
                }
            }
        }

        /// <summary>
        /// 影響を与えた対象の結果情報を実際に反映させる
        /// </summary>
        /// <param name="targetIndex">対象のindex番号</param>
        public void setResultTarget(int targetIndex)
        {
            // Applies one target slot in a fixed order: stat buffs, buff restore for a dead unit
            // being restored, hp and mp for Damage or Restore, or hp for Drain, then queued
            // conditions.
            ConditionalManager cond = BattleCommon.Singleton<ConditionalManager>.Instance;
            ModelDevil unit = unitEffect_.Unit;
            ModelDevil target = targetEffects_[targetIndex].Unit;
            Effect eff = targetEffects_[targetIndex];

            // Buffs are applied only when the command carries a skill; each stat with a non-zero
            // value gets a turn count from the skill's buff turn, adjusted through the acting
            // unit's summoner by the matching SkillSummoner method.
            if (eff.isSetResult(ActionResultType.Buff)) {
                SCObsBD skill = command_.Skill;
                if (null != skill) {
                    SCObsAtvBuff buff = skill.active.buff;
                    if ((sbyte)eff.buff_.atk_ != 0) {
                        target.incBuffAttack(eff.buff_.atk_,
                                             SkillSummoner.BuffAtkTurnPlus(unit.Group.Summoner, (sbyte)eff.buff_.atk_, buff.turn),
                                             unit.IsPlayer);
                    }

                    if ((sbyte)eff.buff_.vit_ != 0) {
                        target.incBuffVitality(eff.buff_.vit_,
                                               SkillSummoner.BuffDefTurnPlus(unit.Group.Summoner, (sbyte)eff.buff_.vit_, buff.turn),
                                               unit.IsPlayer);
                    }

                    if ((sbyte)eff.buff_.agi_ != 0) {
                        target.incBuffAgility(eff.buff_.agi_,
                                              SkillSummoner.BuffAgiTurnPlus(unit.Group.Summoner, (sbyte)eff.buff_.agi_, buff.turn),
                                              unit.IsPlayer);
                    }
                }
            }

            // Checked before hp is applied, so it catches a target that is still dead when a
            // Restore result lands; that target receives the buff info returned by its group's
            // getBuffInfo.
            if (eff.isSetResult(ActionResultType.Restore) && target.IsDead()) {
                ModelGroup group = target.Group;
                ModelDevil.Buff buff = group.getBuffInfo();
                target.setBuff(buff);
            }

            // Damage and Restore share one path, so the sign of hp_ decides whether the unit loses
            // or gains HP.
            if (eff.isSetResult(ActionResultType.Damage) || eff.isSetResult(ActionResultType.Restore)) {
                ObscuredInt hp = eff.hp_;
                BattleCommon.Singleton<GameManager>.Instance.SetDamageMax( target, hp );
                target.incHP( hp );
                // After HP changes, a dead target adds match entry 25 for the acting unit, and
                // also entry 31 when the skill picks random targets and has a damage part.
                if (target.IsDead()) {
                    // カウント
                    cond.AddSpMatch(unit, 25, -1, null);
                    SCObsBD skilltmp = command_.Skill;
                    if (skilltmp?.active != null) {
                        SCObsActive active = skilltmp.active;
                        if (active.IsTargetRandom) {
                            if (null != active.damage) {
                                cond.AddSpMatch(unit, 31, -1, null);
                            }
                        }
                    }
                }
                // MP is applied even when the target died from the hp change above.
                target.incMP( eff.mp_ );
            } else if (eff.isSetResult(ActionResultType.Drain)) {
                target.incHP( Mathf.Abs(eff.hp_), false );
            }

            for (int i = 0; i < (int)eff.numConditions_; ++i) {
                switch ((short)eff.conditions_[i].action_) {
                    case Condition.Action_Add:
                        target.Conditions.addUnique((short)eff.conditions_[i].type_,
                                                    (short)eff.conditions_[i].value_,
                                                    eff.conditions_[i].isChantPlayer_,
                                                    eff.conditions_[i].name_);
                        break;
                    case Condition.Action_Remove:
                        target.Conditions.remove((short)eff.conditions_[i].type_);
                        break;
                }
            }
        }

        /// <summary>
        /// 影響を与えた全対象の結果情報を実際に反映させる
        /// </summary>
        public void setResultTargets()
        {
            // Slots are applied in order; a unit that occupies several slots receives each slot's
            // values in turn.
            for (int i = 0; i < numTargets_; ++i) {
                setResultTarget(i);
            }
        }

        /// <summary>
        /// いづれかの対象に指定のイベントがあったかどうか
        /// </summary>
        /// <returns><c>true</c>, if set result was anyed, <c>false</c> otherwise。</returns>
        /// <param name="result">Result.</param>
        public bool isAnySetResult(ActionResultType result)
        {
            // result may be an OR of several flags; a target matches when any of its bits are set,
            // and zero targets give false.
            for (int i = 0; i < numTargets_; ++i) {
                if (targetEffects_[i].isSetResult(result)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// いづれかの対象にターン中に指定のイベントがあったかどうか
        /// </summary>
        /// <returns><c>true</c>, if set result was anyed record, <c>false</c> otherwise。</returns>
        /// <param name="result">Result.</param>
        public bool isAnySetResultRecord(ActionResultType result)
        {
            // Unlike isAnySetResult, also sees results that clearEffects has already folded into
            // each Effect's record during the turn.
            for (int i = 0; i < numTargets_; ++i) {
                if (targetEffects_[i].isSetResultRecord(result)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 反射イベントが発生した時、行動ユーザー側で無効にする影響の処理用
        /// </summary>
        public void beginRepeling()
        {
            // clearEffects(false) keeps the unit's queued conditions and moves its current result
            // into the record before zeroing hp, mp and buffs.
            unitEffect_.clearEffects(false);
        }

        /// <summary>
        /// 反射イベントが発生した時の処理
        /// </summary>
        /// <param name="target">目標HPと条件の参照先target</param>
        public void setRepeling(int targetIndex)
        {
            // The effect calculation is done by ActionEffect.calcRepeling with this action and the
            // slot index.
            ActionEffect.calcRepeling(this, targetIndex);
        }

        /// <summary>
        /// カウンターが発生した時、影響を受けた側の処理用
        /// </summary>
        public void beginCounter()
        {
            // Same clearing as beginRepeling: conditions stay queued and the current result moves
            // into the record.
            unitEffect_.clearEffects(false);
        }
        /// <summary>
        /// カウンターが発生した時、影響を受けた側の処理
        /// </summary>
        /// <param name="target">目標HPと条件の参照先target</param>
        public void setCounter (int targetIndex)
        {
            // Delegates to ActionEffect.calcCounter with this action and the slot index.
            ActionEffect.calcCounter(this, targetIndex);
        }

        /// <summary>
        /// プレイヤー時のターゲット選択
        /// </summary>
        /// <param name="targetIndex">Target index. 負であれば自動ターゲットに。</param>
        /// <param name="part">Part.</param>
        /// <param name="opposite">Opposite.</param>
        public void selectTarget(int targetIndex, ModelGroup part, ModelGroup opposite)
        {
            // Attack, Pass and any other non-skill type take one unit from opposite: a
            // non-negative index writes slot 0 and sets the count to 1 directly, and a negative
            // index leaves the choice to opposite.selectOne.
            switch (command_.Type) {
                case CommandType.Attack:
                case CommandType.Pass:
                default:
                    // 対象は必ず選択対象の悪魔
                    if (0 <= targetIndex) {
                        numTargets_ = 1;
                        targetEffects_[0].Unit = opposite[targetIndex];
                    } else {
                        opposite.selectOne(this);
                    }
                    break;
                case CommandType.Skill:
                case CommandType.ItemUse:
                    SCObsBD skill = command_.Skill;
                    // resurrect is true only when the skill heals with ressurect above zero; it is
                    // passed only to party-wide and party-random selection, and enemy selections
                    // always pass false.
                    bool resurrect = skill.active != null && skill.active.heal != null && 0 < (sbyte)skill.active.heal.ressurect;
                    // The skill's target kind picks the side and mode: _S is one unit (given index
                    // or automatic), _A is every unit, _R is random with the acting side's
                    // summoner, and OWN is the acting unit itself.
                    switch ((SCActive.Target)(byte)skill.active.target) {
                        case SCActive.Target.ENEMY_S:
                            if (0 <= targetIndex) {
                                Act.Target.Single(this, opposite[targetIndex], skill);
                            } else {
                                Act.Target.SelectOne(this, opposite, skill);
                            }
                            break;
                        case SCActive.Target.ENEMY_A:
                            Act.Target.SelectAll(this, opposite, false, skill);
                            break;
                        case SCActive.Target.ENEMY_R:
                            Act.Target.SelectRandom(this, opposite, false, skill, part.Summoner);
                            break;
                        case SCActive.Target.PARTY_S:
                            if (0 <= targetIndex) {
                                Act.Target.Single(this, part[targetIndex], skill);
                            } else {
                                Act.Target.SelectOne(this, part, skill);
                            }
                            break;
                        case SCActive.Target.PARTY_A:
                            Act.Target.SelectAll(this, part, resurrect, skill);
                            break;
                        case SCActive.Target.PARTY_R:
                            Act.Target.SelectRandom(this, part, resurrect, skill, part.Summoner);
                            break;
                        case SCActive.Target.OWN:
                            // 自分のidx
                            Act.Target.Single(this, unitEffect_.Unit, skill);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// 魅惑状態になった時のターゲット選択
        /// </summary>
        /// <param name="part">乗っ取られてるFight</param>
        /// <param name="opposite">乗っ取ってるFight</param>
        public void selectTargetCharmed(ModelGroup part, ModelGroup opposite)
        {
            // When charmed, sides are swapped: enemy-type skills pick from part, the acting unit's
            // own side, and party-type skills pick from opposite. Single picks are always random
            // and resurrect is never passed. For example, an ENEMY_S skill hits a random member of
            // part.
            switch (command_.Type) {
                case CommandType.Attack:
                case CommandType.Pass:
                default:
                    // A plain attack, pass or other non-skill command hits a random member of the
                    // acting unit's own side.
                    part.selectOneRandom(this);
                    break;
                case CommandType.Skill:
                case CommandType.ItemUse:
                    SCObsBD skill = command_.Skill;
                    switch ((SCActive.Target)(byte)skill.active.target) {
                        case SCActive.Target.ENEMY_S:
                            Act.Target.SelectOneRandom( this, part, skill );
                            break;
                        case SCActive.Target.ENEMY_A:
                            Act.Target.SelectAll(this, part, false, skill);
                            break;
                        case SCActive.Target.ENEMY_R:
                            Act.Target.SelectRandom(this, part, false, skill, part.Summoner);
                            break;
                        case SCActive.Target.PARTY_S:
                            Act.Target.SelectOneRandom( this, opposite, skill );
                            break;
                        case SCActive.Target.PARTY_A:
                            Act.Target.SelectAll(this, opposite, false, skill);
                            break;
                        case SCActive.Target.PARTY_R:
                            Act.Target.SelectRandom(this, opposite, false, skill, part.Summoner);
                            break;
                        case SCActive.Target.OWN:
                            // 自分のidx
                            Act.Target.Single( this, unitEffect_.Unit, skill );
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// スキルの対象検索
        /// </summary>
        public void selectSkillTarget(SCObsBD skill, ModelDevil unit, ModelGroup own, ModelGroup opposite, bool isTargetLow = false)
        {
            // Used for automatic targeting. ENEMY_S follows the unit's TargetType (Weak goes to
            // weak point, HP to lowest HP, anything else to random) and is random when unit is
            // null. PARTY_S and a unitless OWN both go through SelectOneRestore with isTargetLow.
            bool resurrect = skill.active != null && skill.active.heal != null && 0 < (sbyte)skill.active.heal.ressurect;

            switch ((SCActive.Target)(byte) skill.active.target) {
                case SCActive.Target.ENEMY_S:
                    if (null == unit) {
                        Act.Target.SelectOneRandom(this, opposite, skill);
                    } else {
                        switch (unit.TargetType) {
                            case AiController.TargetType.Weak:
                                Act.Target.SelectOneWeakPoint(this, opposite, skill);
                                break;
                            case AiController.TargetType.HP:
                            Act.Target.SelectOneLowestHP( this, opposite, skill );
                            break;
                            case AiController.TargetType.Random:
                            default:
                                Act.Target.SelectOneRandom(this, opposite, skill);
                                break;
                        }
                    }
                    break;
                case SCActive.Target.ENEMY_A:
                    Act.Target.SelectAll(this, opposite, false, skill);
                    break;
                case SCActive.Target.ENEMY_R:
                    Act.Target.SelectRandom(this, opposite, false, skill, own.Summoner);
                    break;
                case SCActive.Target.PARTY_S:
                    Act.Target.SelectOneRestore(this, own, skill, isTargetLow);
                    break;
                case SCActive.Target.PARTY_A:
                    Act.Target.SelectAll(this, own, resurrect, skill);
                    break;
                case SCActive.Target.PARTY_R:
                    Act.Target.SelectRandom(this, own, resurrect, skill, own.Summoner);
                    break;
                case SCActive.Target.OWN:
                    if (null == unit) {
                        Act.Target.SelectOneRestore(this, own, skill, isTargetLow);
                    } else {
                        // 自分のidx
                        Act.Target.Single(this, unit, skill);
                    }
                    break;
            }
        }


        /// <summary>
        /// CPU時の対象・行動決定
        /// </summary>
        public void selectAI(Model model)
        {
            // 登録を一時停止
            ConditionalManager conds = BattleCommon.Singleton<ConditionalManager>.Instance;
            GameManager game = BattleCommon.Singleton<GameManager>.Instance;
            conds.IsAddEnable = false;
            game.IsPointSimuration = true;
            Config.Manager.LogStop();
            pointSimulation_.simulate(this, model);
            Config.Manager.LogStart();
            conds.IsAddEnable = true;
            game.IsPointSimuration = false;
        }

        /// <summary>
        /// 対象者集合に対して「そこまでで一番最後のみ対象とした時」のフラグ設定
        /// </summary>
        /// <param name="current">現在のtargetのIndex</param>
        public void setLastTargetFlag(int current)
        {
            // last_ ends up true only if no later slot up to numTargets_ holds a unit with the
            // same Uniq. For slots [A, B, A], slot 0 gets false and slots 1 and 2 get true.
            ModelDevil target = targetEffects_[current].Unit;
            targetEffects_[current].last_ = true;
            for (int i = current + 1; i < numTargets_; ++i) {
                if (target.Uniq == targetEffects_[i].Unit.Uniq) {
                    targetEffects_[current].last_ = false;
                    break;
                }
            }
        }

        /// <summary>
        /// ボス追尾対象の悪魔が死亡したか
        /// </summary>
        /// <returns><c>true</c>, if boss follow die was ised, <c>false</c> otherwise.</returns>
        public bool IsBossFollowDie()
        {
            // The acting unit is checked first, then each target; isDead is reached only when
            // IsBossFollow is true, which requires a unit, so the HP read there always has a unit.
            if (unitEffect_.IsBossFollow()) {
                if (unitEffect_.isDead()) {
                    return true;
                }
            }
            for (int i = 0; i < numTargets_; ++i) {
                if (targetEffects_[i].IsBossFollow()) {
                    if (targetEffects_[i].isDead()) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 単独討伐係りの悪魔が死亡したか
        /// </summary>
        public bool IsBossAloneDie()
        {
            if (unitEffect_.IsBossAlone()) {
                if (unitEffect_.isDead()) {
                    return true;
                }
            }
            for (int i = 0; i < numTargets_; ++i) {
                if (targetEffects_[i].IsBossAlone()) {
                    if (targetEffects_[i].isDead()) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// アクション前に死んだボスがいるか
        /// </summary>
        public ModelDevil[] getDeadBoss()
        {
            // Starts with an empty array, so the caller gets an empty array rather than null when
            // nothing matches; a unit that fills several slots is pushed once per slot.
            ModelDevil[] deadBoss = new ModelDevil[0];
            if (unitEffect_.isBoss() && unitEffect_.isDead() && unitEffect_.Unit.IsBossFollow) {
                ObjectUtil.push(ref deadBoss, unitEffect_.Unit);
            }
            for (int i = 0; i < numTargets_; ++i) {
                if (targetEffects_[i].isBoss() && targetEffects_[i].isDead() && targetEffects_[i].Unit.IsBossFollow) {
                    ObjectUtil.push(ref deadBoss, targetEffects_[i].Unit);
                }
            }
            return deadBoss;
        }

        /// <summary>
        /// 次のスキル取得（試算）
        /// </summary>
        /// <returns><c>true</c>, if skill exists, <c>false</c> otherwise.</returns>
        public bool NextSkillDryRun()
        {
            // Runs the same checks as NextSkill, but NextDryRun does not move numChain_ and no
            // field is written.
            bool ret = false;
            if( DoNextSkill( () => command_.NextDryRun() ) ){
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 次のスキル取得
        /// </summary>
        /// <returns><c>true</c>, if skill exists, <c>false</c> otherwise.</returns>
        public bool NextSkill()
        {
            // Both are cleared before the attempt, so a false result leaves no previous target and
            // no chain flag.
            prevTargetModel_ = null;
            isNextChainSkill_ = false;

            if( DoNextSkill( () => command_.Next() ) ){
                // 連射
                isNextChainSkill_ = true;

				// command_.Next has already advanced numChain_, so this is the new skill; only for
				// ENEMY_S is the current first target kept for SetChainSkillSingleTarget.
				SCObsBD skill = command_.Skill;
				switch( (SCActive.Target)(byte)skill.active.target ){
                case SCActive.Target.ENEMY_S:
                    prevTargetModel_ = targetEffects_[0].Unit;
                    break;
                default:
                    break;
                }
            }
            return isNextChainSkill_;
        }

		/// <summary>
		/// The chain stops when there is no skill, no acting unit, a dead acting unit, or any
		/// target recorded Duck, Void, Repel or Drain during the turn. nextFunc runs only after all
		/// of these pass, so numChain_ is untouched when a check fails.
		/// </summary>
		bool DoNextSkill( Func<bool> nextFunc ){
			bool ret = false;

			SCObsBD skill = command_.Skill;
			if( skill == null ) {
				return false;
			}
			if( Unit == null ) {
				return false;
			}
			if( ModelDevil.checkStatus( Unit.getStatus(), ModelDevil.Status.Dead ) ){
				return false;
			}
			if( isAnySetResultRecord( ActionResultType.Duck ) ||
                isAnySetResultRecord( ActionResultType.Void ) ||
                isAnySetResultRecord( ActionResultType.Repel ) ||
                isAnySetResultRecord( ActionResultType.Drain ) ){
				return false;
			}

			if( nextFunc() ){
				// Once nextFunc succeeds, every listed target kind gives true; any other target
				// value gives false even though the chain position has moved.
				switch( (SCActive.Target)(byte)command_.Skill.active.target ){
                case SCActive.Target.PARTY_A:
                case SCActive.Target.PARTY_R:
                case SCActive.Target.OWN:
                    ret = true;
                    break;
                case SCActive.Target.ENEMY_S:
					ret = true;
					break;
                case SCActive.Target.ENEMY_A:
                case SCActive.Target.ENEMY_R:
                    ret = true;
                    break;
				default:
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// 確定しない状態異常を無効に
		/// </summary>
		public void DeBuffValidCheck()
		{
			// Buffs are cleared on every target, not only on the one that ducked, voided, repelled
			// or drained. With two targets where only the second repelled, the first loses its
			// buff values too.
			if( !isAnySetResult( ActionResultType.Void | ActionResultType.Repel | ActionResultType.Drain | ActionResultType.Duck ) ) {
				return;
			}
			for( int i = 0; i < numTargets_; ++i ) {
				targetEffects_[i].buff_.clear();
			}
		}

		/// <summary>
		/// プレッシャー加算が発生するノーダメ(反射・無効・吸収)で、対象がプレスターンブレイク状態のもの
		/// </summary>
		/// <returns></returns>
		public bool IsPressAddBreak( out string psvName, out int num )
		{
			// Outputs start empty and zero; with no targets, or a first slot with no group, the
			// method returns false with those defaults.
			psvName = string.Empty;
			num = 0;
			if( numTargets_ <= 0 ) {
				return false;
			}

			string tmpName = string.Empty;
			int tmpNum = 0;
			bool isActive = false;
			bool isDrain = false;
			bool isRepel = false;
			bool isVoid = false;
			if( isAnySetResult( ActionResultType.Drain ) ) {
				isDrain = true;
			}
			if( isAnySetResult( ActionResultType.Repel ) ) {
				isRepel = true;
			}
			if( isAnySetResult( ActionResultType.Void ) ) {
				isVoid = true;
			}

			// Only the first target's group is searched, and dead members are skipped; for each of
			// Drain, Repel and Void seen on any target, each member's PressBreak data is looked
			// up. Duck is not included.
			ModelGroup group = targetEffects_[0].Group;
			if( group == null ) {
				return false;
			}
			foreach( ModelDevil devil in group ) {
				if( devil.IsDead() ) {
					continue;
				}
                // Built for each member so it captures that devil; it writes the shared tmpName,
                // tmpNum and isActive across all members.
                Action<ActionResultType> func = _type =>
                {
                    global::Peltevex.Scenes.Battle.Devil.Enhance.InPressBreak.Data data = devil.Enhance.PressBreak.GetData(_type);
					// A strict comparison with tmpNum starting at 0 means data with Num of zero or
					// less never wins, and on a tie the first one found is kept.
					if( data != null && tmpNum < data.Num ) {
						tmpName = TALVORA.Text.Manager.GetText( "battle_info_active", new object[] {
						devil.Name, data.Name} );
						tmpNum = data.Num;
						isActive = true;
					}
				};

				if( isDrain ) {
					func(ActionResultType.Drain);
				}
				if( isRepel ) {
					func(ActionResultType.Repel);
				}
				if( isVoid ) {
					func(ActionResultType.Void);
				}
			}

			// The outputs are written only when some data won, otherwise they keep the empty
			// defaults.
			if( isActive ) {
				psvName = tmpName;
				num = tmpNum;
			}
			return isActive;
		}

		/// <summary>
		/// 連射のスキルか
		/// </summary>
		/// <returns></returns>
		public bool IsChainSkill()
		{
			// Also needs numChain_ above zero, so the first skill of a chain is never reported as
			// a chained one.
			return isNextChainSkill_ && 0 < command_.NumChain;
		}
		/// <summary>
		/// 次のスキルは連射か
		/// </summary>
		/// <returns></returns>
		public bool IsNextChainSkill()
		{
			return isNextChainSkill_;
		}
		/// <summary>
		/// 前のスキル
		/// </summary>
		/// <returns></returns>
		public SCObsBD PrevSkill()
		{
			return command_.PrevSkill();
		}

		/// <summary>
		/// 連射スキルから、単一の相手に使うスキルの連撃に
		/// </summary>
		/// <param name="skill"></param>
		/// <returns></returns>
		public bool SetChainSkillSingleTarget( SCObsBD skill )
		{
			// Returns false when not in a chain, when a skill with an active part targets anything
			// but ENEMY_S, or when no previous target is kept; a null skill, or one without an
			// active part, passes the target check.
			if( !IsChainSkill() ) {
				return false;
			}
			if( skill != null && skill.active != null &&
			    (SCActive.Target)(byte)skill.active.target != SCActive.Target.ENEMY_S ) {
				return false;
			}
			if( PrevTargetModel == null ) {
				return false;
			}
			// Overwrites slot 0 and sets the count to one without setting IsForceTarget, unlike
			// SetForceTarget.
			numTargets_ = 1;
			targetEffects_[0].Unit = PrevTargetModel;
			return true;
		}

		/// <summary>
		/// Visits only the first numTargets_ slots, in order.
		/// </summary>
		public void CallTargets( Action<Effect> func )
		{
			for( int i = 0; i < numTargets_; ++i ) {
				func( targetEffects_[i] );
			}
		}

		/// <summary>
		/// Replaces any earlier selection with this single unit and marks it forced until the next
		/// reset.
		/// </summary>
		public void SetForceTarget( ModelDevil target )
		{
			numTargets_ = 1;
			targetEffects_[0].Unit = target;
			IsForceTarget = true;
		}

#region Command_Class
		public struct Command
		{
			/// <summary>
			/// Holds the whole chain in firing order; numChain_ indexes the skill currently in use.
			/// </summary>
			private List<SCObsBD> skill_;  //!< 全て実行系スキル(連射なら、連射順に並ぶ)
			private CommandType type_;   //!< 行動種別(攻撃、スキル etc )
			private string name_;    //!< 悪魔名
			private ObscuredInt numChain_;    //!< 何連射目か
			private ObscuredInt itemId_;  //!< 使用するアイテムID
			private int attr_;  //!< エンチャント属性

			#region Constructor
			/// <summary>
			/// Sets the same defaults as reset: empty skill list, chain position 0, no item and
			/// physical attribute.
			/// </summary>
			public Command( int maxChainSkills )
			{
				type_		= CommandType.None;
				name_		= string.Empty;
				numChain_	= 0;
				skill_		= new List<SCObsBD>();
				itemId_		= 0;
				attr_ = Game.Attribute.Phy;
			}
			#endregion
			public List<SCObsBD> SkillList
			{
				get
				{
					return skill_;
				}
			}

            /// <summary>
            /// 実行するスキル
            /// </summary>
            /// <value>The skill.</value>
            public SCObsBD Skill
			{
				get
				{
					// Null or empty lists give null; otherwise numChain_ must be below Count or
					// the index throws.
					if( skill_ == null || skill_.Count == 0 ) {
						return null;
					}
					return skill_[numChain_];
				}
			}

			/// <summary>
			/// 行動種別
			/// </summary>
			/// <value>The type.</value>
			public CommandType Type
			{
				get{ return type_; }
				set{ type_ = value; }
			}

			/// <summary>
			/// 未選択状態（行動決定していない）
			/// </summary>
			/// <value><c>true</c> if this instance is none; otherwise, <c>false</c>.</value>
			public bool IsNone
			{
				get{ return (Type == CommandType.None); }
			}

			/// <summary>
			/// 攻撃行動
			/// </summary>
			/// <value><c>true</c> if this instance is attack; otherwise, <c>false</c>.</value>
			public bool IsAttack
			{
				get{ return (Type == CommandType.Attack); }
			}

			/// <summary>
			/// パス（特になにもしない）行動
			/// </summary>
			/// <value><c>true</c> if this instance is pass; otherwise, <c>false</c>.</value>
			public bool IsPass
			{
				get{ return (Type == CommandType.Pass); }
			}

			/// <summary>
			/// スキル使用行動
			/// </summary>
			/// <value><c>true</c> if this instance is skill; otherwise, <c>false</c>.</value>
			public bool IsSkill
			{
				get{ return (Type == CommandType.Skill); }
			}

			/// <summary>
			/// 悪魔入れ替え
			/// </summary>
			/// <value><c>true</c> if this instance is change; otherwise, <c>false</c>.</value>
			public bool IsChange
			{
				get{ return (Type == CommandType.Change); }
			}


			/// <summary>
			/// 足りないあるいは使用出来ない
			/// </summary>
			/// <value><c>true</c> if this instance is not enough; otherwise, <c>false</c>.</value>
			public bool IsNotEnough
			{
				get{ return (Type == CommandType.NotEnough); }
			}

			/// <summary>
			/// コンジャラーのアイテム使用
			/// </summary>
			/// <value><c>true</c> if this instance is item use; otherwise, <c>false</c>.</value>
			public bool IsItemUse
			{
				get{ return (Type == CommandType.ItemUse); }
			}

			/// <summary>
			/// 悪魔名
			/// </summary>
			/// <value>The name.</value>
			public string Name
			{
				get{ return name_; }
				set{ name_ = value; }
			}

			/// <summary>
			/// 何連撃目かのカウンタ
			/// </summary>
			/// <value>The num chain.</value>
			public ObscuredInt NumChain
			{
				get{ return numChain_; }
				set{ numChain_ = value; }
			}

			/// <summary>
			/// 使用するアイテムのID
			/// </summary>
			/// <value>The item I.</value>
			public ObscuredInt ItemID
			{
				get{ return itemId_; }
				set{ itemId_ = value; }
			}

			/// <summary>
			/// スキルに付与するエンチャント
			/// </summary>
			/// <value>The attr.</value>
			public int Attr
			{
				get{ return attr_; }
			}

			/// <summary>
			/// クリア
			/// </summary>
			public void reset()
			{
				type_		= CommandType.None;
				name_		= string.Empty;
				numChain_	= 0;
				skill_		= new List<SCObsBD>();
				itemId_		= 0;
				attr_		= Game.Attribute.Phy;
			}

			/// <summary>
			/// スキルを破棄して新しく追加（軌道すると連続して保持されるため）
			/// </summary>
			/// <param name="skill">Skill.</param>
			public void SetSkill( SCObsBD skill, ModelDevil unit )
			{
				// numChain_ is not changed here; reset is what sets it to 0.
				skill_ = BattleCommon.GetChainSkillList( skill, unit );
			}

			/// <summary>
			/// 次のスキルがあれば取得
			/// </summary>
			/// <returns><c>true</c>, if get next was payed, <c>false</c> otherwise.</returns>
			public bool Next()
			{
				// Pre-increments, so the position moves even when false is returned. With 3 skills
				// at position 1, the first call reaches 2 and returns true, and the next reaches 3
				// and returns false.
				if( ++numChain_ >= skill_.Count ) {
					return false;
				}
				return true;
			}

			/// <summary>
			/// 次のスキルがあれば取得（試算）
			/// </summary>
			/// <returns><c>true</c>, if get next was payed, <c>false</c> otherwise.</returns>
			public bool NextDryRun()
			{
				// Same bound as Next without moving: at position 1 of 3 it returns true, at 2 it
				// returns false.
				if( numChain_ + 1 >= skill_.Count ) {
					return false;
				}
				return true;
			}

			/// <summary>
			/// 前のスキル
			/// </summary>
			/// <returns></returns>
			public SCObsBD PrevSkill()
			{
				// The first skill of a chain has no predecessor, so null is returned there.
				if( numChain_ <= 0 ) {
					return null;
				}
				return skill_[numChain_ - 1];
			}

			/// <summary>
			/// 攻撃指定
			/// </summary>
			/// <param name="devil"></param>
			public void SetAttack( ModelDevil devil )
			{
				// Only the type and attribute change; the skill list, chain position and item id
				// keep their values.
				Type = CommandType.Attack;
				// Physical is the default attack attribute. It is replaced only when a devil is given.
				attr_ = Game.Attribute.Phy;
				if( devil != null ) {
					// 攻撃系
					attr_ = SkillPassive.AttackEnchant( devil );
				}
			}
		}
#endregion

#region Effect_Class
		/// <summary>
		/// 追加・削除する状態異常
		/// </summary>
		public struct Condition
		{
			/// <summary>
			/// Only Add and Remove change units in setResultUnit and setResultTarget, and
			/// StatusChangeString produces messages only for those two.
			/// </summary>
			public const short Action_None		= 0;
			public const short Action_Add		= 1;
			public const short Action_Remove	= 2;
			public const short Action_Damage	= 3;

			public ObscuredShort	type_;		//! 状態異常ID
			public ObscuredShort	action_;	//! 状態異常の実際の処理(除去 etc)
			public ObscuredInt		value_;		//! value
			public ObscuredBool		isChantPlayer_;	//!< プレイヤー絡みの状態異常か
            public string			name_;		//!< 名前

            public short getEffect()
			{
				return type_;
			}
		}

		/// <summary>
		/// 行動による影響(悪魔)
		/// </summary>
		public class Effect
		{
			private ModelDevil		unit_;			//!< 目標HPと条件の参照先悪魔
            /// <summary>
            /// Collects every result_ bit that clearEffects has seen, so isSetResultRecord can
            /// answer for the whole turn; reset sets it back to None.
            /// </summary>
            private ActionResultType resultRecord_;	//!< 行動後記録
            private ModelSummoner	unitSummoner_;	//!< 目標HPと条件の参照先コンジャラー
            private ModelGroup		group_;			//!< まとめFigh
            private bool isPlayer_;					//!< 味方か、相手か

            public ActionResultType	result_;		//!< どう影響を与えたか(与ダメージ、回復、反射 etc)
			public ObscuredInt		hp_;			//!< 目標HP
			public ObscuredInt		mp_;			//!< 目標MP
			public ObscuredInt		numConditions_;	//!< 追加・削除を受ける状態異常数
			public Condition[]		conditions_;	//!< 追加・削除を受ける状態異常一覧
			public ModelDevil.Buff		buff_;			//!< バフ情報
			/// <summary>
			/// Set to true by reset and changed only by setLastTargetFlag in this class.
			/// </summary>
			public ObscuredBool	last_;			//!< そのeffects中で最後のtarget情報か
			public Common.Item[]	 items_;			//!< 消費アイテム

			/// <summary>
			/// Cleared with the other effect values each time clearEffects runs.
			/// </summary>
			private List<BattleCommon.Tuple<int, int>> badResists_	= new List<BattleCommon.Tuple<int, int>>();	//!< 耐性による効果変動( 変動値、元の効果量 )
			public List<BattleCommon.Tuple<int, int>> BadResists {
				get { return badResists_; }
			}
			private Counter counter_ = new Counter();	//!< カウンター
			public bool IsPntDamage	{ get; set; }	//!< プレッシャーターンによるダメージ変動を適応させるか
			private List<string> dmgPopupInfoList_ = new List<string>();	//!< 吹き出し
			public List<string> DmgPopupInfoList {
				get { return dmgPopupInfoList_; }
			}
			private List<string> otherInfoList_ = new List<string>();	//!< 吹き出し
			public List<string> OtherInfoList {
				get { return otherInfoList_; }
			}
            public bool IsPlayer {
                get { return isPlayer_; }
                set { isPlayer_ = value; }
            }

			/// <summary>
			/// HPかMPに影響があったか
			/// </summary>
			public bool IsWorked {
				// True when either value is non-zero, whether positive or negative.
				get { return hp_ != 0 || mp_ != 0; }
			}

			#region Reset
			/// <summary>
			/// クリア
			/// </summary>
			public void reset()
			{
				// clearEffects runs before resultRecord_ is set to None, so the result it folds
				// into the record is discarded; after reset the record starts empty.
				unit_		= null;
				unitSummoner_ = null;
				clearEffects( true );
				// A slot is treated as the last one for its unit until setLastTargetFlag finds a
				// later slot with the same unit.
				last_ = true;
				counter_.Clear();
				resultRecord_ = ActionResultType.None;
                isPlayer_ = false;
				IsExistInfoSkill = false;
				IsInfoSkillWorked = false;
				dmgPopupInfoList_.Clear();
				otherInfoList_.Clear();
				IsPntDamage = false;
			}

			/// <summary>
			/// 影響数値のクリア
			/// </summary>
			/// <param name="clearConditions">If set to <c>true</c> clear conditions.</param>
			public void clearEffects( bool clearConditions )
			{
				// The current result is ORed into the record before being cleared, so a repel or
				// counter that calls clearEffects does not hide the earlier outcome from
				// isSetResultRecord.
				resultRecord_ |= result_;
				result_	= ActionResultType.None;
				hp_		= mp_ = 0;
				// With false, numConditions_ stays and the conditions already queued still apply
				// later; the array itself is never cleared here.
				if( clearConditions ) {
					numConditions_ = 0;
				}
				buff_.clear();
				badResists_.Clear();
			}
#endregion

			/// <summary>
			/// 情報スキルが出たか
			/// </summary>
			/// <value><c>true</c> if this instance is exist info skill; otherwise, <c>false</c>.</value>
			public bool IsExistInfoSkill {
				get; private set;
			}

			/// <summary>
			/// 情報スキルが効いたか
			/// </summary>
			/// <value><c>true</c> if the info skill worked; otherwise, <c>false</c>.</value>
			public bool IsInfoSkillWorked {
				get; private set;
			}

			/// <summary>
			/// Once a call passes true, later calls with false cannot clear it: true then false
			/// leaves IsInfoSkillWorked true, and every call marks an info skill as present.
			/// </summary>
			public void SetInfoSkillWorked(bool value)
			{
				IsExistInfoSkill = true;
				if (!IsInfoSkillWorked) {
					IsInfoSkillWorked = value;
				}
			}

			/// <summary>
			/// いずれかの影響が発生しているか
			/// </summary>
			/// <returns><c>true</c>, if set any result was ised, <c>false</c> otherwise。</returns>
			public bool isSetAnyResult()
			{
				return ( ActionResultType.None != result_ );
			}

			/// <summary>
			/// 指定したイベントが発生しているか
			/// </summary>
			/// <returns><c>true</c>, if set result was ised, <c>false</c> otherwise。</returns>
			/// <param name="result">複数の合成はOR </param>
			public bool isSetResult( ActionResultType result )
			{
				// Any shared bit is enough: with result_ holding Weak, isSetResult(Weak |
				// Critical) is true.
				return ( 0 != (result_ & result) );
			}

			/// <summary>
			/// ターン中に指定したイベントが発生したか
			/// </summary>
			/// <returns><c>true</c>, if set result was ised, <c>false</c> otherwise。</returns>
			/// <param name="result">複数の合成はOR </param>
			public bool isSetResultRecord( ActionResultType result )
			{
				// Checks the turn record first, then the current result, so an outcome seen before
				// clearEffects still counts.
				if( 0 != (resultRecord_ & result) ){
					return true;
				}
				return ( 0 != (result_ & result) );
			}

			/// <summary>
			/// 指定したイベントが発生していないか
			/// </summary>
			/// <returns><c>true</c>, if set result was ised, <c>false</c> otherwise。</returns>
			/// <param name="result">複数の合成はOR </param>
			public bool isNotSetResult( ActionResultType result )
			{
				return ( 0 == (result_ & result) );
			}

			public bool isSetResultPressturnPlus()
			{
				// 弱点or致命
				return isSetResult( ActionResultType.Critical ) || isSetResult( ActionResultType.Weak );
			}

			public bool isSetResultPressturnMinus()
			{
				// 反射・無効・ドレイン・回避
				return isSetResult( ActionResultType.Repel ) ||
				       isSetResult( ActionResultType.Duck ) ||
				       isSetResult( ActionResultType.Void ) ||
				       isSetResult( ActionResultType.Drain );
			}

			/// <summary>
			/// 死亡しているか
			/// </summary>
			/// <returns><c>true</c> if this instance is dead; otherwise, <c>false</c>.</returns>
			public bool isDead()
			{
				// Needs a unit; HP of zero or below counts as dead.
				return ( 0 >= unit_.HP );
			}

			/// <summary>
			/// ボスか
			/// </summary>
			public bool isBoss()
			{
				if( unit_ == null ) {
					return false;
				}
				return unit_.IsBoss;
			}

			/// <summary>
			/// ボス追尾モードの悪魔か
			/// </summary>
			/// <returns></returns>
			public bool IsBossFollow()
			{
				if( unit_ == null ) {
					return false;
				}
				return unit_.IsBossFollow;
			}

			/// <summary>
			/// ボス単独討伐の悪魔か
			/// </summary>
			/// <returns></returns>
			public bool IsBossAlone()
			{
				if( unit_ == null ) {
					return false;
				}
				return unit_.IsBossAlone;
			}

			/// <summary>
			/// 最後のターゲットか
			/// </summary>
			/// <returns></returns>
			public bool isLast()
			{
				return last_;
			}
        /// <summary>
        /// 悪魔
        /// </summary>
        public ModelDevil Unit {
            get {
                return unit_;
            }
            set {
	                // Caches the unit's group, summoner and side; assigning null leaves those
	                // three cached values as they were.
	                unit_ = value;
	                if (value != null) {
                        group_ = unit_.Group;
	                    unitSummoner_ = unit_.Group.Summoner;
	                    isPlayer_ = unit_.IsPlayer;
	                }
	            }
	        }
	        /// <summary>
	        /// まとめFight
	        /// </summary>
	        public ModelGroup Group {
	            // Fills the cache through the Unit setter when only unit_ is set; with neither set
	            // it returns null.
	            get {
	                if (group_ == null) {
	                    if (unit_ == null) {
	                        return null;
	                    }
	                    Unit = unit_;
	                }
	                return group_;
	            }
	        }

			/// <summary>
			/// コンジャラー内
			/// </summary>
			/// <returns></returns>
			public ModelSummoner Summoner
			{
				get{ return unitSummoner_; }
			}

			/// <summary>
			/// アイテム消費
			/// </summary>
			/// <param name="itemID"></param>
			public void useItem( int itemID )
			{
				// Uses the first entry whose ID matches and lowers Num only while it is positive,
				// so Num does not go below zero through this method.
				Item itemEntry = Array.Find( items_, t => ( t.ID == itemID ) );

				if( 0 < itemEntry.Num ){
					--itemEntry.Num;
				}
			}

			/// <summary>
			/// 状態異常がすでにEffectにあるもので一致するか
			/// </summary>
			/// <returns></returns>
			public int findIndex( short type)
			{
				// Searches only the first numConditions_ entries, so leftovers kept after clearing
				// are ignored; -1 means not found.
				for(int i=0; i<numConditions_; ++i){
					if( type == conditions_[i].type_ ){
						return i;
					}
				}
				return -1;
			}

			/// <summary>
			/// 状態異常を追加する
			/// </summary>
			/// <param name="type">Type.</param>
			/// <param name="action">Action.</param>
			/// <param name="devil">Devil.</param>
			/// <param name="value">Value.</param>
			public void addCondition( short type, short action, ModelDevil devil, int value = 0 )
			{
				// Takes the side from devil.IsPlayer and leaves the name empty.
				addCondition( type, action, devil.IsPlayer, value, string.Empty );
			}

			/// <summary>
			/// 状態異常を追加する
			/// </summary>
			/// <param name="type">Type.</param>
			/// <param name="action">Action.</param>
			/// <param name="isChantPlayer">If set to <c>true</c> is chant player.</param>
			/// <param name="value">Value.</param>
			public void addCondition( short type, short action, bool isChantPlayer = false, int value = 0, string name = "" )
			{
				// One entry per condition type: a second add of the same type is ignored even if
				// its action or value differs.
				if( 0 <= findIndex( type ) ) {
					return;
				}

				// When full, the array grows to four more than the current count; with 4 entries
				// in a length-4 array, a length-8 array is made and the 4 entries are copied over.
				if( conditions_ == null || conditions_.Length <= numConditions_ ){
					Condition[] tmp = new Condition[numConditions_ + 4];
					if( conditions_ != null ){
						Array.Copy( conditions_, tmp, numConditions_ );
					}
					conditions_ = tmp;
				}

				conditions_[numConditions_].type_	= type;
				conditions_[numConditions_].action_	= action;
				conditions_[numConditions_].value_	= value;
				conditions_[numConditions_].isChantPlayer_	= isChantPlayer;
				conditions_[numConditions_].name_			= name;

				++numConditions_;
			}

			/// <summary>
			/// カウンター集め
			/// </summary>
			private void gatherCounter( bool isPhy )
			{
				// Collects passives with a positive Rate value from the unit's skills, its sub
				// passive level skills and state skills, and its group's WorldPsv skills, then
				// sorts them by Rate, highest first; clearing first drops any earlier collection
				// and chosen skill.
				counter_.Clear();
				Action<SCObsBD> func = _skill =>
				                                    {
														if( _skill == null || _skill.passive == null ) {
															return;
														}
														if( _skill.passive.GetOtherInt( (int)Passive2.Rate ) <= 0 ) {
															return;
														}
														counter_.Add( _skill );
				};

				foreach( SCObsBD skill in unit_.SkillBD ) {
					func( skill );
				}
				// サブパッシブ
				if( unit_.SubPassive != null ) {
					foreach( SCObsBD skill in unit_.SubPassive.Level.Skills ) {
						func( skill );
					}
					List<SCObsBD> states = new List<SCObsBD>();
					unit_.SubPassive.GetStateSkills( unit_ , null, states );
					foreach( SCObsBD skill in states ) {
						if( skill == null || skill.passive == null ) { continue; }	// エラー回避
						func( skill );
					}
				}
				// 守護星
				foreach( SCObsBD skill in unit_.Group.WorldPsv.Skills() ) {
					func( skill );
				}

				counter_.Sort();
			}

			/// <summary>
			/// カウンター可能かを調べる
			/// </summary>
			/// <returns><c>true</c>, if counter was tryed, <c>false</c> otherwise.</returns>
			public bool tryCounter( bool isPhy )
			{
				// Dead or sleeping units cannot counter; otherwise candidates are tried in sorted
				// order and the first successful roll becomes counter_.Skill.
				if( unit_.IsDead() ) {
					return false;
				}
				if( unit_.Conditions.hasType( (int)ConditionID.General.Sleep ) ) {
					return false;	// 行動不能でカウンター不能
				}

				gatherCounter( isPhy );

				foreach (SCObsBD entity in counter_.PsvList) {

					SCObsPassive passive	= entity.passive;

					// 発動する確率(１〜100)
					int rate = passive.GetOtherInt((int)Passive2.Num);
					// デフォの1.5倍値
					float augmentedPower = passive.GetOtherFloat((int)Passive2.Rate);

					if (rate <= 0) {
						continue;
					}

					// Summoner bonus is added and the total is capped at 100. A Num of 40 with a
					// bonus of 10 rolls against 50; 95 with 10 is capped at 100.
					rate += (int)SkillSummoner.CouterRateUp( unit_.Group.Summoner, ModelSummoner.MessageTiming.None );
					rate = Mathf.Min(rate , 100);

					if (rate <= 0) {
						continue;
					}
					// 発動確率を越えないとカウンター発生しない
					if (BattleCommon.Random.LE_I( rate ) ) {
						// After a success this second call uses Quick timing and its return value
						// is ignored; the None-timing call above only supplies the bonus.
						SkillSummoner.CouterRateUp( unit_.Group.Summoner, ModelSummoner.MessageTiming.Quick );
						// 発動確認できたもの
						counter_.Skill = entity;
						return true;
					}
				}

				return false;
			}

			/// <summary>
			/// 物理カウンター時の倍率
			/// </summary>
			/// <returns>The counter power.</returns>
			public float getCounterPower()
			{
				// Zero when nothing was collected or no roll succeeded; otherwise the chosen
				// skill's Rate value goes through Number.percentToRatio.
				return counter_.Count <= 0 || counter_.Skill == null ? 0 : Number.percentToRatio( counter_.Skill.passive.GetOtherFloat( (int)Passive2.Rate ) );
			}

			/// <summary>
			/// カウンターになるスキル名
			/// </summary>
			/// <returns></returns>
			public string getCounterSkillName()
			{
				// Empty string under the same conditions that make getCounterPower return zero.
				return counter_.Count <= 0 || counter_.Skill == null ? string.Empty : counter_.Skill.name;
			}

			private class Counter
			{
				public Counter()
				{
					PsvList = new List<SCObsBD>();
				}

				public List<SCObsBD> PsvList { get; private set; }

				public int Count => PsvList.Count;

				public SCObsBD Skill { get; set; }

				public void Clear()
				{
					Skill = null;
					PsvList.Clear();
				}

				public void Add( SCObsBD skill )
				{
					PsvList.Add( skill );
				}

				public void Sort()
				{
					if( Count <= 0 ) {
						return;
					}
					// Subtracting left from right sorts in descending order of Rate.
					PsvList.Sort( (_l, _r) => {
						return _r.passive.GetOtherInt( (int)Passive2.Rate ) - _l.passive.GetOtherInt( (int)Passive2.Rate );
					} );
				}
			}

			/// <summary>
			/// ダメージポップアップ吹き出しに表示する情報を追加
			/// </summary>
			public void AddDmgPopupInfo( string txt )
			{
				dmgPopupInfoList_.Add( txt );
			}

			/// <summary>
			/// その他の情報を追加
			/// </summary>
			public void AddOtherInfo( string txt )
			{
				otherInfoList_.Add( txt );
			}

			/// <summary>
			/// ダメージポップアップ吹き出し表示
			/// </summary>
			public void ShowDmgPopupInfo()
			{
				// The list is cleared right after being handed to Ev.Info, so each entry is sent
				// once.
				BattleCommon.Singleton<GameManager>.Instance.Ev.Info( DmgPopupInfoList );
				DmgPopupInfoList.Clear();
			}
		}
#endregion

#region StatusChangeString
		// Actionから、対象のメッセージをエフェクト順に返す
		public class StatusChangeString : IEnumerator<string>
		{
			private const short CheckNum = 15;
			/// <summary>
			/// Target slot cursor; -1 until the first MoveNext sets it to 0.
			/// </summary>
			private sbyte index_;
			/// <summary>
			/// Sub-cursors for the current slot: condition_ indexes queued conditions, buff_ runs 0
			/// to 2 for attack, defense and agility, support_ runs 0 to 1, and other_ indexes
			/// OtherInfoList; all return to 0 when a slot is finished.
			/// </summary>
			private sbyte condition_;
			private sbyte buff_;
			private sbyte support_;
			private sbyte other_;
			private string string_;
			private Action action_;
			private bool isUnit_;
			private bool isMessageShow_;   // メッセージが一つでも表示されたか

			/// <summary>
			/// buffList_ and supportList_ hold sub-cursor values already reported, so all-target
			/// skills report each kind once.
			/// </summary>
			private List<short> conditionList_ = new List<short>();
			private List<sbyte> buffList_ = new List<sbyte>();
			private List<sbyte> supportList_ = new List<sbyte>();

			public static StatusChangeString CreateUnit( Action action )
			{
				var entity = new StatusChangeString();
				entity.Init( action, true );

				return entity;
			}
			public static StatusChangeString CreateTarget( Action action, int index = -1 )
			{
				var entity = new StatusChangeString();
				entity.Init( action, false );
				// A non-negative index limits the messages to that one slot; the default -1 covers
				// every target.
				entity.EnemyTarget = (sbyte)index;

				return entity;
			}
			public static StatusChangeString CreateUnitBuff( Action action )
			{
				var entity = new StatusChangeString();
				entity.Init( action, true );
				entity.IsBuff = true;

				return entity;
			}
			public static StatusChangeString CreateTargetBuff( Action action )
			{
				var entity = new StatusChangeString();
				entity.Init( action, false );
				entity.IsBuff = true;

				return entity;
			}

			private void Init( Action action, bool isUnit )
			{
				EnemyTarget = -1;
				index_		= -1;
				condition_	= 0;
				buff_		= 0;
				support_	= 0;
				other_		= 0;
				string_		= null;
				action_		= action;
				isUnit_		= isUnit;

				isMessageShow_	= false;
				IsBuff = false;
			}

			public string Current {
				get {
					return string_;
				}
			}
			object System.Collections.IEnumerator.Current {
				get {
					return string_;
				}
			}
			public sbyte EnemyTarget { get; private set; }

			public bool IsBuff { get; private set; }

			private string getConditionString( ref Effect effect, Condition condition, SCObsBD skill )
			{
				ModelDevil devil = effect.Unit;

				// A devil already dead gets no condition message.
				if( devil.IsDead() ) {
					// すでに死んでるdevilには影響しない
					return null;
				}

				if ((short)condition.action_ != Condition.Action_Add &&
				    (short)condition.action_ != Condition.Action_Remove) {
					return null;
				}

				// Both Add and Remove produce a message; the bool picks which wording
				// Const.Text.Condition uses.
				return Const.Text.Condition(Condition.Action_Add == (short)condition.action_,
				                            (short)condition.type_,
				                            Const.Text.Name( devil ) );
			}

			private string getBuffString( ref Effect effect, SCObsBD skill )
			{
				bool isAll = BattleCommon.IsTargetAll( skill );
				// For all-target skills each stat is reported once. If every enemy's attack drops,
				// the first target yields the message and buff_ 0 goes into buffList_, so later
				// targets skip attack.
				if( isAll ) {
					// 効果範囲が全体の時、同じものは１つにまとめる
					Predicate<sbyte> func = buff => { return buff_ == buff; };
					if( buffList_.FindIndex( func ) != -1 ) {
						return null;
					}
				}
				// A zero value gives no message and is not recorded, so a later target with a
				// non-zero value for that stat can still report it.
				ModelDevil target = effect.Unit;
				Func<int, string, string> func1 = ( value, text ) => {
					if( value == 0 ) {
						return null;
					}
					if( isAll ) {
						buffList_.Add( buff_ );
					}
					// The sign of the value picks the up or down text key.
					string addition = (0 < value) ? "battle_go_up" : "battle_go_down";
					return TALVORA.Text.Manager.GetText( addition, new object[] {
						Const.Text.Name( target, skill ),
						TALVORA.Text.Manager.GetText( text ) } );
				};

				switch( buff_ ) {
				case 0:
					return func1( effect.buff_.atk_, "battle_atk_pow" );
				case 1:
					return func1( effect.buff_.vit_, "battle_def_pow" );
				case 2:
					return func1( effect.buff_.agi_, "battle_agi" );
				default:
					break;
				}
				return null;
			}

			private string getSupportString( ref Effect effect, SCObsBD skill )
			{
				// Runs only when the effect has some stat buff; the values tested below come from
				// the skill's buff data, not from the effect.
				if( (sbyte)effect.buff_.atk_ == 0 && (sbyte)effect.buff_.vit_ == 0 && (sbyte)effect.buff_.agi_ == 0 ) {
					return null;
				}

				bool isAll = BattleCommon.IsTargetAll( skill );
				if( isAll ) {
					// 効果範囲が全体の時、同じものは１つにまとめる
					Predicate<sbyte> func = support => { return support_ == support; };
					if( supportList_.FindIndex( func ) != -1 ) {
						return null;
					}
				}
				Func<int, string, string> func1 = (value, text) => {
					if (value == 0) {
						return null;
					}
					if (isAll) {
						supportList_.Add(support_);
					}
					return TALVORA.Text.Manager.GetText( text );
				};

				SCObsAtvBuff buff = skill.active.buff;
				if (buff != null) {
					switch( support_ ) {
					case 0:
						return func1(buff.dekaja, "battle_dekaja");
					case 1:
						return func1(buff.dekunda, "battle_dekunda");
					default:
						break;
					}
				}
				return null;
			}

			private bool checkTarget( SCObsBD skill )
			{
				// Produces at most one string per call and returns before index_ moves, so the
				// next call resumes in the same slot with its sub-cursors.
				for( ; index_ < action_.numTargets_; ++index_ ) {
					if( 0 <= EnemyTarget && EnemyTarget != index_ ) {
						continue;
					}

					var effect = action_.targetEffects_[index_];
                    // バフ、デバフ
					if( IsBuff ) {
						while( buff_ < 3 ) {
							string_ = getBuffString( ref effect, skill );
							if( string_ != null ) {
								++buff_;
								return true;
							}
							++buff_;
						}
						while (support_ < 2) {
							string_ = getSupportString(ref effect, skill);
							if (string_ != null) {
								++support_;
								return true;
							}
							++support_;
						}
					} else {
                        // 状態異常
						while( condition_ < effect.numConditions_ ) {
							string_ = getConditionString( ref effect, effect.conditions_[condition_], skill );
							if( string_ != null ) {
								++condition_;
								return true;
							}
							++condition_;
						}
						while( other_ < effect.OtherInfoList.Count ) {
							string_ = effect.OtherInfoList[other_];
							if( string_ != null ) {
								++other_;
								return true;
							}
							++other_;
						}
					}
					// This slot is finished, so the sub-cursors start over for the next one.
					condition_ = buff_ = support_ = other_ = 0;
				}
				return false;
			}

			private bool checkUnit( SCObsBD skill )
			{
				// Same scheme as checkTarget for the acting unit, without OtherInfoList entries.
				var effect = action_.UnitEffect;
				if( IsBuff ) {
					while( buff_ < 3 ) {
						string_ = getBuffString( ref effect, skill );
						if( string_ != null ) {
							++buff_;
							return true;
						}
						++buff_;
					}
					while (support_ < 2) {
						string_ = getSupportString(ref effect, skill);
						if (string_ != null) {
							++support_;
							return true;
						}
						++support_;
					}
				} else {
					while( condition_ < effect.numConditions_ ) {
						string_ = getConditionString( ref effect, effect.conditions_[condition_], skill );
						if( string_ != null ) {
							++condition_;
							return true;
						}
						++condition_;
					}
				}

				// The cursors return to 0 after the last message, so a further MoveNext after
				// false starts over from the first message.
				condition_ = buff_ = support_ = other_ = 0;
				return false;
			}

			/// <summary>
			/// Returns true while messages remain.
			/// </summary>
			public bool MoveNext()
			{
				if( index_ < 0 ) {
					index_ = 0;
				}
				SCObsBD skill = action_.command_.Skill;

				if( isUnit_ ) {
					if( checkUnit( skill ) ) {
						isMessageShow_ = true;
						return true;
					}
				} else {
					if( checkTarget( skill ) ) {
						isMessageShow_ = true;
						return true;
					}
				}

				// なにも効果ない時の処理
				if( !isMessageShow_ ) {
					bool isEffect = false;
					ModelDevil target = null;
					ModelDevil unit = action_.Unit;
					for (int idx = 0; idx < action_.numTargets_; ++idx ) {
						Effect effect = action_.targetEffects_[idx];
						if (effect == null) {
							continue;
						}
						if (!effect.IsExistInfoSkill) {
							// 情報スキルなし
							isEffect = true;
						} else if (effect.IsInfoSkillWorked) {
							// 情報スキル発動
							isEffect = true;
						} else if (effect.IsWorked) {
							// 影響あり
							isEffect = true;
						} else {
							target = effect.Unit;
						}
					}
					if( !isEffect ) {
						EventManager.SafeTrigger( new Peltevex.Scenes.Battle.UI.EventPlayAction {
							message = Const.Text.NoEffect( unit, target, skill ),
						} );
					}
				}
				return false;
			}

			/// <summary>
			/// Also sets IsBuff to false and EnemyTarget to -1, discarding what CreateTarget and
			/// the buff factories set.
			/// </summary>
			public void Reset()
			{
				EnemyTarget = -1;
				index_		= -1;
				condition_	= 0;
				buff_		= 0;
				support_	= 0;
				other_		= 0;
				conditionList_.Clear();
				buffList_.Clear();
				supportList_.Clear();
				isMessageShow_ = false;
				IsBuff = false;
			}
			/// <summary>
			/// Drops the action and string references; Current returns null afterwards.
			/// </summary>
			public void Dispose()
			{
				string_ = null;
				action_ = null;
			}
		}
#endregion

		/// <summary>
		/// Extra per-action data, cleared by Action.reset through Reset.
		/// </summary>
		public class ActionData
		{
			private RandomBuff randomBuff_ = new RandomBuff();

			public RandomBuff RandBuff {
				get { return randomBuff_; }
			}

			public void Reset()
			{
				randomBuff_.Reset();
			}

			/// <summary>
			/// Three stat values that Reset sets back to zero together.
			/// </summary>
			public class RandomBuff
			{
				public ObscuredSByte Atk { set; get; }
				public ObscuredSByte Vit { set; get; }
				public ObscuredSByte Agi { set; get; }

				public void Reset()
				{
					Atk = Vit = Agi = 0;
				}
			}
		}
	}
}
