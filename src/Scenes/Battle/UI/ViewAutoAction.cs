using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI.Easing;
using Peltevex.Common;
using Peltevex.Common.Unit;
using Peltevex.Definision;
using Peltevex.Scenes.Battle.Action.Adapter;
using Peltevex.Scenes.Battle.UI.Analyze.Status;
using Context = Peltevex.Common.Context;
using Peltevex.Scenes.Battle.Action.Physics;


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
