using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Context = Peltevex.Common.Context;


namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// AutoActionメソッド
	/// </summary>
	public partial class View {
		/// <summary>
		/// オート中のメニューボタン操作
		/// </summary>
		public void triggerClickAutoMenuPressed() {
			// Replays the auto button's click animation, used when the menu is pressed while auto
			// is running.
			BtnAuto.OnAnimClick();
		}

		/// <summary>
		/// ウェーブ終わり
		/// </summary>
		public void WaveEnd() {
		}
	}
}
