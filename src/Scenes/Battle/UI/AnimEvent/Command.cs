/*
 * Forwards the command UI's EntryEnd and OutEnd handlers to assignable actions; an action that was
 * never assigned calls BattleCommon.NoneAction.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class Command : MonoBehaviour
    {
		[NonSerialized]
		public System.Action EntryEnd = BattleCommon.NoneAction;
		private void OnEntryEnd()
		{
			EntryEnd();
		}
		
		[NonSerialized]
		public System.Action OutEnd = BattleCommon.NoneAction;
		private void OnOutEnd()
		{
			OutEnd();
		}
	}
}
