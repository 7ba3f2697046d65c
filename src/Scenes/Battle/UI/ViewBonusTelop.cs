/*
 * Plays the bonus telop entry, ignoring calls while its object is already active so overlapping
 * triggers do not restart it.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Ab;
using Peltevex.Common;


namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// BonusTelopメソッド
	/// </summary>
	public partial class View{
		/// <summary>
		/// ボーナステロップ出現
		/// </summary>
		public void playBonusTelop() {
			if (bonusTelop_.gameObject.activeSelf) return;
			bonusTelop_.OnEntry(null);
		}
	}
}
