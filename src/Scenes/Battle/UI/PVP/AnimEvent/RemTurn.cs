/*
 * Relays the private OnEntry and OnOut handlers to the Entry and Out delegates, which callers may
 * replace and which default to BattleCommon.NoneAction.
 */
using UnityEngine;

using Peltevex.Game.Battle;

namespace Peltevex.Scenes.Battle.UI.PVP.AnimEvent {
	public class RemTurn : MonoBehaviour {
		[System.NonSerialized]
		public System.Action Entry = BattleCommon.NoneAction;
		[System.NonSerialized]
		public System.Action Out = BattleCommon.NoneAction;

		private void OnEntry() {
			Entry();
		}

		private void OnOut() {
			Out();
		}
	}
}
