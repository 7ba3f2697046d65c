/*
 * Adds to the battle Control the choice of which tutorial, if any, holds up the player's turn, and
 * declares the helper types the rest of Control uses. TutorialPlayerTurn walks a fixed priority
 * list of tutorial types through the tutorial manager singleton and returns at the first one the
 * manager creates, or advances a DevilAnalyze tutorial that is already playing. TutorialBase and
 * ControlBase are nested in Control so they can read its private model, view, scene and action
 * fields for their subclasses. SPSkill<T> is a first-in, first-out queue of conditional skills
 * with devil and summoner flags, plus slots for the next state, step callback and wait time. Flag
 * holds single-bit values for a bit mask, and State and TargetSelectMode list the states of the
 * battle flow and of target selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Scene;
using Conditional = Peltevex.Scenes.Battle.Conditional;
using DevilConditional = Peltevex.Scenes.Battle.Conditional.Devil;
using SymmonerConditional = Peltevex.Scenes.Battle.Conditional.Summoner;
using Spine.Unity;
using Facebook.Unity;

namespace Peltevex.Scenes.Battle
{
    public partial class Control : MonoBehaviour, IBackKey
    {
        /// <summary>
        /// Hands creation of tutorial T to the manager singleton, passing this Control and the
        /// model; callers read a null result as "not started" and move on to the next candidate.
        /// </summary>
        private T CreateTutorialProcess<T>(bool isPlayerTurnCheck = false) where T : Peltevex.Scenes.Battle.Tutorial.Base, new()
        {
            return BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.Create<T>(this, model_);
        }

        /// <summary>
        /// Returns true when the player's turn is taken up by a tutorial: one was just created, a
        /// playing DevilAnalyze tutorial was advanced, or TutorialDevilAnalyzeOther reports that it
        /// acted. The order of the blocks is the priority, because the first tutorial the manager
        /// creates returns at once and later candidates wait for a later call. Example: on wave 2,
        /// if LongPress and AutoAndSpeed are not created, DevilAnalyze is tried and, if created,
        /// returns true before TargetChange is looked at.
        /// </summary>
        private bool TutorialPlayerTurn(bool isCheck = false)
        {
            // 複数が一気に表示されないように生成してから生成を見送る
            var manager = BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance;

            // 他のチュートリアルが再生されてない場合は再生する
            if(!BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.IsExist(-1))
            {
                // 長押しチュートリアル
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.LongPress>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // オートとスピードON説明チュートリアル
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.AutoAndSpeed>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // 悪魔分析チュートリアル
                if(model_.Wave == 2)
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.DevilAnalyze>();
                    if(tutorial != null)
                    {
                        // When this tutorial's drama ends, the attack button's click handler is
                        // run, so the battle carries on into the attack without a tap.
                        tutorial.DramaAEndAction = () => {
                            onClickButtonAttack();
                        };

                        return true;
                    }
                }

                // ターゲット変更チュートリアル
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.TargetChange>();
                    if(tutorial != null)
                    {
                        // タップ時のアクション設定
                        tutorial.TargetTapAction = () => {
                            // ターゲットを2にして
                            TargetEnemyIndex = 1;

                            // ターゲット更新
                            UpdateTarget(true, true);
                        };

                        return true;
                    }
                }

                // 協力攻撃チュートリアル
                if(action_.unitEffect_.Unit.IsHelper)
                {
                    // Tried only when the acting unit is a helper, and created through the
                    // manager's CreateSpecial rather than CreateTutorialProcess; when its send
                    // drama ends, the helper command is selected.
                    var tutorial = BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.CreateSpecial<Peltevex.Scenes.Battle.Tutorial.Coop>(this, model_);
                    if(tutorial != null)
                    {
                        tutorial.DramaSendEndAction = () => {
                            SelectHelperCommand(true);
                        };

                        return true;
                    }
                }

                // 協力設定チュートリアル
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.Assist>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // 魔石設定チュートリアル
                if(model_.IsSecretDungeon)
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.Secret>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // 魔石設定チュートリアル
                {
                    // Unlike Secret above, SecretLimited is tried without the IsSecretDungeon
                    // check, so whether it applies is left to the manager alone.
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.SecretLimited>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // 勇者スキルチュートリアル
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.Hero>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // アイテム使用チュートリアル
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.Item>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // ゲートキーパーチュートリアル(初回)
                if(gameManager_.IsGateKeeper)
                {
                    // CreateWithCheck reports creation as a bool instead of returning the
                    // tutorial, and the callback passed here does nothing with it.
                    var isCreated = BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.CreateWithCheck<Peltevex.Scenes.Battle.Tutorial.GateKeeper>(this, (gkTutorial) => {
                    });

                    if(isCreated)
                    {
                        return true;
                    }
                }

                // 1. アリーナバトルチュートリアル
                if (model_.IsPVP)
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.Arena>();
                    if (tutorial != null)
                    {
                        return true;
                    }
                }

                // 2. アリーナバトルチュートリアル
                if (model_.IsPVP)
                {
                    // Arena2 is reached only when Arena was not created in this same call, so the
                    // two never start together.
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.Arena2>();
                    if (tutorial != null)
                    {
                        return true;
                    }
                }
                // MPチュートリアル
                {
                    var tutorial = CreateTutorialProcess<Peltevex.Scenes.Battle.Tutorial.MP>();
                    if(tutorial != null)
                    {
                        return true;
                    }
                }

                // ゲートダンジョン用チュートリアル
                if (model_.IsGateDungeon)
                {
                    // ゲートダンジョン用チュートリアル01である
                    if (model_.DungeonTutorialType == (int)DungeonTutorialType.Gd01)
                    {
                        // 最初のバトルの最初のターンである
                        if (model_.Wave == 0 && model_.ActionNum == 0 && gameManager_.Wave.Turn == 1)
                        {
                            // チュートリアル生成
                            if (CreateTutorialProcess<Tutorial.GD1>() != null)
                            { 
                                // Reached only for the very first action of wave 0 on turn 1, so a
                                // gate dungeon tutorial can start only at the opening move of its
                                // battle; Gd01 and Gd02 use the same check.
                                return true;
                            }
                        }
                    }
                    // ゲートダンジョン用チュートリアル02である
                    if (model_.DungeonTutorialType == (int)DungeonTutorialType.Gd02)
                    {
                        // 最初のバトルの最初のターンである
                        if (model_.Wave == 0 && model_.ActionNum == 0 && gameManager_.Wave.Turn == 1)
                        {
                            // チュートリアル生成
                            if (CreateTutorialProcess<Tutorial.GD2>() != null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // チュートリアルが再生中の場合はそれを進める
            else
            {
                // While another tutorial is playing, only a DevilAnalyze one is advanced here; any
                // other playing tutorial leaves this branch to fall through to
                // TutorialDevilAnalyzeOther.
                var tutorial = BattleCommon.Singleton<Peltevex.Scenes.Battle.Tutorial.Manager>.Instance.GetPlayingTutorial<Peltevex.Scenes.Battle.Tutorial.DevilAnalyze>();
                if(tutorial != null)
                {
                    tutorial.Next();
                    return true;
                }
            }

            // Reached when nothing above returned, that is when no tutorial was created or
            // advanced; the result of TutorialDevilAnalyzeOther then decides whether the turn
            // counts as taken.
            if(TutorialDevilAnalyzeOther(null))
            {
                return true;
            }

            // False means no tutorial claims this player turn.
            return false;
        }

        /// <summary>
        /// Gives tutorial subclasses access to Control's private model, 3D view, UI view, scene and
        /// action through protected properties; being nested in Control is what lets these getters
        /// read those private fields.
        /// </summary>
        public class TutorialBase
        {
            //------------------------------------------------------
            // Methods - Protected
            //------------------------------------------------------
            public TutorialBase()
            {
            }

            protected Control Control {
                get {
                    return control_;
                }
            }

            protected Model Model {
                get {
                    return control_.model_;
                }
            }

            protected View View {
                get {
                    return control_.view3D_;
                }
            }

            protected UI.View UIView {
                get {
                    return control_.viewUi_;
                }
            }

            protected Scene Scene {
                get {
                    return control_.scene_;
                }
            }

            protected Action Action {
                get {
                    return control_.action_;
                }
            }

            /// <summary>
            /// Must run before any property is read: until then control_ is null, so Control
            /// returns null and every other getter throws a NullReferenceException.
            /// </summary>
            protected void Initialize(Control control)
            {
                control_ = control;
            }

            //------------------------------------------------------
            // Fields - Private
            //------------------------------------------------------
            private Control control_;
        };

        /// <summary>
        /// Lets callers handle any SPSkill&lt;T&gt; through one type; the base Head and IsExist are
        /// placeholders that stay null and false and the base Pop returns null, and
        /// SPSkill&lt;T&gt; overrides all three to read its list.
        /// </summary>
        public abstract class SPSkillBase
        {
            public bool IsDevil {
                get;
                protected set;
            }

            public bool IsSummoner {
                get;
                protected set;
            }

            /// <summary>
            /// Uses "as", so it returns null both when the queue is empty and when the head is not
            /// a T.
            /// </summary>
            public T HeadCast<T>() where T : Conditional.Base
            {
                return Head as T;
            }

            public virtual Conditional.Base Head {
                get;
                private set;
            }
            
            public virtual bool IsExist {
                get;
                private set;
            }

            public virtual Conditional.Base Pop()
            {
                return null;
            }

            /// <summary>
            /// NextState, NextStepFunc and WaitTime are only stored here for callers; nothing in
            /// this class reads them.
            /// </summary>
            public Control.State NextState {
                get;
                set;
            }

            public System.Action NextStepFunc {
                get;
                set;
            }

            public float WaitTime {
                get;
                set;
            }

            public abstract void Clear();
        }

        //------------------------------------------------------------------

        public class SPSkill<T> : SPSkillBase where T : Conditional.Base
        {
            /// <summary>
            /// Sets the flags from the exact type argument: SPSkill&lt;Conditional.Devil&gt; is a
            /// devil queue and SPSkill&lt;Conditional.Summoner&gt; a summoner queue, while a type
            /// derived from either gets neither flag, because typeof equality does not match
            /// subclasses.
            /// </summary>
            public SPSkill()
            {
                if(typeof(T) == typeof(Conditional.Devil))
                {
                    IsDevil = true;
                    IsSummoner = false;
                }
                else if(typeof(T) == typeof(Conditional.Summoner))
                {
                    IsDevil = false;
                    IsSummoner = true;
                }
                else
                {
                    IsDevil = false;
                    IsSummoner = false;
                }
            }

            /// <summary>
            /// After null is assigned, IsExist is false and Head and Pop return null instead of
            /// throwing.
            /// </summary>
            public List<T> List {
                get {
                    return conditionalList_;
                }
                set {
                    conditionalList_ = value;
                }
            }

            public override Conditional.Base Head {
                get {
                    if(IsExist == false)
                    {
                        return null;
                    }

                    // Peeks at the front item without removing it; Pop gives the same item next.
                    return List[0];
                }
            }

            public override bool IsExist {
                get {
                    if(List == null)
                    {
                        return false;
                    }

                    return List.Count > 0;
                }
            }

            /// <summary>
            /// Removes from the front, so items come out in the order they were added, and each
            /// call shifts the remaining items down by one. Example: a list [a, b] gives a, then b,
            /// then null.
            /// </summary>
            public override Conditional.Base Pop()
            {
                if (IsExist == false)
                {
                    return null;
                }

                var cond = List[0];
                List.RemoveAt(0);
                return cond;
            }

            public override void Clear()
            {
                List.Clear();
            }

            /// <summary>
            /// Starts as an empty list, so a new queue reports IsExist false rather than holding
            /// null.
            /// </summary>
            private List<T> conditionalList_ = new List<T>();
        }

        //------------------------------------------------------------------
        public class DebugValue
        {
            // 援護は必ず受ける
            public readonly bool forceReceiveAssist;
            // メイン悪魔のダメージは必ず0
            public readonly bool forcePartDamageZero;
            // 敵のダメージは必ず0
            public readonly bool forceEnemyDamageZero;
            // 協力時のダメージを必ず10000
            public readonly bool forceCoopDamage;
            // 援護は行わない
            public readonly bool ingoreAssistSend;
            // 大成功は必ずレア
            public readonly bool forceIsRare;
            // 必ず召喚者スキルを発動する(スキル名2も表示されなくなる)
            public readonly bool forceSummonerSupport;
        }

        /// <summary>
        /// 悪魔分析攻撃の種別を管理する内部クラス
        /// </summary>
        private class TutorialDevilAnalyzeType
        {
            public bool IsPhy { get; set; }
            public ModelGroup.GroupType Unit { get; set; }
            public ModelGroup.GroupType Target { get; set; }
            public bool IsAttrRepel { get; set; }
            /// <summary>
            /// 1. 再生する物理か？味方から敵への攻撃である
            /// </summary>
            public bool IsPlayablePhy { get {
                    // 物理攻撃ではない
                    if (IsPhy == false) return false;
                    // 味方から敵への攻撃である
                    return (Unit == ModelGroup.GroupType.Player && Target == ModelGroup.GroupType.Enemy);
                }
            }
            /// <summary>
            /// 1. 再生するMISSか？味方から敵への攻撃である
            /// </summary>
            public bool IsPlayableMiss
            {
                get
                {
                    // Unlike IsPlayablePhy, this ignores IsPhy and IsAttrRepel; only a
                    // player-to-enemy direction matters.
                    return (Unit == ModelGroup.GroupType.Player && Target == ModelGroup.GroupType.Enemy);
                }
            }
        }

        /// <summary>
        /// Gives the same private-field access as TutorialBase, but the Control is fixed in the
        /// constructor, so subclasses have it from the moment they are built and need no separate
        /// Initialize call.
        /// </summary>
        public abstract class ControlBase
        {
            //------------------------------------------------------
            // Methods - Protected
            //------------------------------------------------------
            public ControlBase(Control control)
            {
                control_ = control;
            }

            protected Control control {
                get {
                    return control_;
                }
            }

            protected Model model {
                get {
                    return control_.model_;
                }
            }

            protected UI.View viewUi {
                get {
                    return control_.viewUi_;
                }
            }

            protected View view3D {
                get {
                    return control_.view3D_;
                }
            }

            private Control control_;
        }

        /// <summary>
        /// Each value is one distinct bit, so flags combine with | and are tested with &amp;; for
        /// example LoadFinished | StartOnce is 16 + 256 = 272, and testing that mask with &amp;
        /// LoadFinished gives 16, which is non-zero.
        /// </summary>
        private static class Flag
        {
            public const int OnTouchUpdated = 2;
            public const int OnPressed = 8;
            public const int LoadFinished = 16;
            public const int DramaBefore = 32;
            public const int DramaLoadPeriod = 64;
            public const int DramaLoadFinished = 128;
            public const int StartOnce = 256;
            public const int StartControlOnce = 512;
        }

        /// <summary>
        /// Members take their numbers in declaration order from 0, with None as 0, so inserting or
        /// moving a member renumbers every state after it wherever a State is stored or compared as
        /// an int.
        /// </summary>
        public enum State
        {
            None,
            ConnectNextWave,
            LoadInit,
            LoadNext,
            ReturnGroup,
            ChangeSummoner,
            ChangeSummonerAnim,
            ChangeTurnToEnemy,
            ChangeTurnToPlayer,
            BattleStart,
            WaveStart,
            PlayerStart,
            BattleAssistAdd,
            AssistSend,
            AssistSendAction,
            AssistRecieve,
            AssistRecieveAction,
            CooperativeConnect,
            CooperativeDamage,
            CooperativeDamageAction,
            PlayerOtherSkill,
            PlayerSummonerHelpSkill,
            PlayerSummonerSkill,
            PlayerCondDevilSkill,
            PlayerEndOtherSkill,
            PlayerSelect,
            PlayerCommand,
            PlayerBeforeAction,
            EnemyBeforeAction,
            Talk,
            TargetSelectPlayer,
            TargetSelectEnemy,
            PlayerAction,
            EnemyOtherSkill,
            EnemySummonerHelpSkill,
            EnemySummonerSkill,
            EnemyCondDevilSkill,
            EnemyEndOtherSkill,
            EnemyStart,
            EnemyFill,
            EnemySelect,
            EnemyCommand,
            EnemyAction,
            EnemyBossDead,
            WaveEnd,
            Result,
            ResultLose,
            FadeOutLose,
            Continue,
            DramaConnect,
            DramaLoad,
            DramaProc,
            DramaTerm,
            PreTerm,
            SpecialSkill,
            SpecialSkillEnd,
            Term,
            ResultConnect,
            Skip,
        }

        /// <summary>
        /// None is 0, so it is the value of any field of this type that has not been assigned.
        /// </summary>
        private enum TargetSelectMode
        {
            None,
            PlayerSelect,
            EnemySelect,
            Charmed,
        }
    };
}
