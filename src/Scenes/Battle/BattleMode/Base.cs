/*
 * Defines the overridable hooks of a battle mode on top of ControlBase, grouped by battle start,
 * wave start, player and enemy phases, and update. Apart from OnStartFade, which queues the UI
 * fade, the hooks do nothing. The bool hooks return false, except IsUseItem and
 * OnWaveStart_DecidePlaysFirst, which return true, so a subclass overrides only the steps it
 * changes. ShowUI and ApperPlayer drive the UI reveal after a blackout.
 */
using System.Collections;
using System.Collections.Generic;

using Peltevex.Common.Flow;

using UnityEngine;

namespace Peltevex.Scenes.Battle.BattleMode
{
    public class Base : Peltevex.Scenes.Battle.Control.ControlBase
    {
        public Base(Control control)
          : base(control)
        {
        }

        public virtual bool IsUseItem
        {
            get
            {
                return true;
            }
        }

        #region 戦闘開始

        /// <summary>
        /// Seconds used both for the opening fade and for the wait after the player appears.
        /// </summary>
        protected const float StartFadeTime = 1.0f;



        public virtual void OnStartFade(Concurrent concurrent)
        {
          // Adds the UI fade of StartFadeTime seconds to the caller's Concurrent instead of
          // running it here.
          concurrent.Add(viewUi.InitFade(false, StartFadeTime));
        }

        public virtual bool OnStartInit(Concurrent concurrent)
        {
            return false;
        }

        public virtual void OnStartInit_AfterSummonerCut(Sequence sequence)
        {
        }

        public virtual bool IsForciblyStartSkip()
        {
            return false;
        }

        public virtual void OnStartProc_End1()
        {
        }
        #endregion

        #region WaveStart

        public virtual bool OnWaveStart_DecidePlaysFirst()
        {
            return true;
        }

        public virtual bool OnWaveStart_InitShowStatus(bool isBoss)
        {
            return false;
        }

        public virtual bool OnWaveStart_Init1(Concurrent concurrent, ModelDevil boss)
        {
            return false;
        }

        public virtual bool OnWaveStart_Init2()
        {
            return false;
        }

        public virtual bool OnWaveStart_InitBoss1(Concurrent concurrent, ModelDevil boss)
        {
            return false;
        }

        public virtual bool OnWaveStart_InitShowUIPrev(Peltevex.Common.Flow.Concurrent concurrent)
        {
            return false;
        }

        #endregion

        #region Player

        #region その他行動

        public virtual bool OnPlayerOtherSkill_Init1()
        {
            return false;
        }

        public virtual bool OnPlayerEndOtherSkill_Init1()
        {
            return false;
        }

        public virtual bool OnEnemyOtherSkill_Init1()
        {
            return false;
        }

        public virtual bool OnEnemyEndOtherSkill_Init1()
        {
            return false;
        }

        #endregion

        #region その他行動

        public virtual void OnPlayerSmnHelperSkill_Init1()
        {
        }
        #endregion

        public virtual bool OnEnemyFill_Init1(Sequence cuncurrent)
        {
            return false;
        }

        public virtual bool OnPlayerStart_Init1()
        {
            return false;
        }

        public virtual bool OnPlayerCommand_Proc1()
        {
            return false;
        }

        public virtual bool OnPlayrAction_ProcEnemyAllDead()
        {
            return false;
        }

        public virtual bool OnPlayerAction_PressturnEmpty()
        {
            return false;
        }

        #endregion

        #region Enemy

        public virtual bool OnEnemyAction_ProcEnemyAllDead()
        {
            return false;
        }

        public virtual bool OnEnemyStart_Init1()
        {
            return false;
        }

        public virtual bool OnEnemyActionProc_PressturnEmpty()
        {
            return false;
        }

        public virtual void OnEnemyEnd_Init1()
        {
        }

        #endregion

        #region Update

        public virtual bool Update()
        {
            return false;
        }

        #endregion

        #region ブラックアウト解除

        public IEnumerator ShowUI()
        {
            IEnumerator wait0 = ApperPlayer();
            IEnumerator wait1 = viewUi.EnterSystemUI();

            // The || short-circuits: while wait0 still reports more steps, wait1 is not advanced,
            // so wait1 is first stepped only once ApperPlayer is done, one step per frame.
            while (wait0.MoveNext() || wait1.MoveNext())
            {
                yield return null;
            }
        }

        protected IEnumerator ApperPlayer()
        {
            // The player is shown at once; the inner wait is then stepped by hand once per frame,
            // so its yielded values are not passed on to the caller.
            viewUi.AppearPlayer();
            IEnumerator wait = Peltevex.Common.Flow.WaitFor.seconds(StartFadeTime);
            while (wait.MoveNext())
            {
                yield return null;
            }
        }
        #endregion
    }
}
