/*
 * OnEntry, OnOut and OnActive each invoke the matching public delegate, which callers can replace;
 * all three default to BattleCommon.NoneAction and stay out of Unity serialization.
 */
using UnityEngine;

using Peltevex.Game.Battle;

namespace Peltevex.Scenes.Battle.UI.PVP.AnimEvent {
	public class UntilActive : MonoBehaviour {
		[System.NonSerialized]
		public System.Action Entry = BattleCommon.NoneAction;
		[System.NonSerialized]
		public System.Action Out = BattleCommon.NoneAction;
		[System.NonSerialized]
		public System.Action Active = BattleCommon.NoneAction;

		private void OnEntry() {
			Entry();
		}

		private void OnOut() {
			Out();
		}

		private void OnActive() {
			Active();
		}
	}
}
