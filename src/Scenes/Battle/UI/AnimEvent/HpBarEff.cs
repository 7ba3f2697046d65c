/*
 * Forwards the HP bar effect's OnOutEnd to the assignable OutEnd action.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class HpBarEff : MonoBehaviour
    {
		[NonSerialized]
		public System.Action OutEnd = BattleCommon.NoneAction;
		private void OnOutEnd()
		{
			OutEnd();
		}
	}
}
