/*
 * Receives the dialog's OnEntry and OnOut animation events and forwards them to the Entry and Out
 * delegates, which the view assigns. Both delegates start as BattleCommon.NoneAction rather than
 * null, and the handlers call them without a null check.
 */
using UnityEngine;
using System;

namespace Peltevex
{
namespace Scenes.Battle.UI.AutoTalk
{
    /// <summary>
    /// ダイアログアニメーションイベント.
    /// </summary>
    public class DlgAnimEvent : MonoBehaviour
    {
        #region Field
        /// <summary>エントリー時デリゲート.</summary>
        [NonSerialized]
        public System.Action Entry = BattleCommon.NoneAction;

        /// <summary>アウト時デリゲート.</summary>
        [NonSerialized]
        public System.Action Out = BattleCommon.NoneAction;
        #endregion

        #region Method
        #region アニメーションイベント
        /// <summary>エントリー時イベント.</summary>
        void OnEntry()
        {
            this.Entry();
        }

        /// <summary>アウト時イベント.</summary>
        void OnOut()
        {
            this.Out();
        }
        #endregion
        #endregion
    }
}
}
