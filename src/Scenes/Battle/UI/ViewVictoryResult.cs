using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Peltevex.Common;
using Peltevex.Sys.Sound;


namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// BattleWinメソッド
	/// </summary>
	public partial class View {
		/// <summary>
		/// 勝利
		/// </summary>
		public IEnumerator PlayBattleWin() 
		{
			// Returns the victory coroutine for the caller to run; nothing plays until it is
			// iterated.
			return Victory.Play();
		}
		/// <summary>
		/// 敗北
		/// </summary>
		public IEnumerator PlayBattleLose() 
		{
			// The lose and escape screens share one creator; the flag is false for a defeat and
			// true for an escape.
			return BattleWinView.CreateLose(trsTopRoot_, false);
		}

		/// <summary>
		/// 逃走
		/// </summary>
		public IEnumerator PlayBattleEscape()
		{
			return BattleWinView.CreateLose(trsTopRoot_, true);
		}

		/// <summary>
		/// 敗北BGは消しておく
		/// </summary>
		public void DestroyFail()
		{
			// Removes the failure background created by the lose or escape screen under the same
			// top root.
			BattleWinView.DestroyFail(trsTopRoot_);
		}
	}
}
