/*
 * Forwards the button's Entry, On and Lock handlers to assignable actions, each defaulting to
 * BattleCommon.NoneAction. NonSerialized keeps these actions out of Unity serialization, so only
 * code assigns them.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class BtnAuto : MonoBehaviour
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
	}
}
