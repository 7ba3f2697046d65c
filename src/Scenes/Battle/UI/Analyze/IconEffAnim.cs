/*
 * Holds a Finish callback that starts as BattleCommon.NoneAction and that OnFinish invokes when it
 * is set.
 */
using System;
using static Peltevex.Scenes.Battle.BattleCommon;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.Analyze
{
	public class IconEffAnim : MonoBehaviour
	{
		[NonSerialized]
		public System.Action Finish = BattleCommon.NoneAction;

		private void OnFinish()
		{
			if (Finish != null)
			{
				Finish();
			}
		}
	}
}
