/*
 * Forwards the speed button's Entry, On, Lock and On3 handlers to assignable actions that default
 * to BattleCommon.NoneAction.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class BtnSpeed : MonoBehaviour
    {
		[NonSerialized]
		public System.Action Entry = BattleCommon.NoneAction;
		private void OnEntry()
		{
			Entry();
		}
		
		[NonSerialized]
		public System.Action On = BattleCommon.NoneAction;
		private void OnOn()
		{
			On();
		}
		
		[NonSerialized]
		public System.Action Lock = BattleCommon.NoneAction;
		private void OnLock()
		{
			Lock();
		}

        [NonSerialized]
        public System.Action On3 = BattleCommon.NoneAction;
        /// <summary>
        /// Unlike the other handlers, OnOn3 skips the call when the action has been set to null.
        /// </summary>
        private void OnOn3()
        {
            if (On3 != null)
            {
                On3();
            }
        }
        
	}
}
