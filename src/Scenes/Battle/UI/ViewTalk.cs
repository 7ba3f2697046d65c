/*
 * Moves the battle UI into and out of talk scenes: BeginTalk hides the controls and locks the
 * summoner menu, CreateTalkView builds the talk view, and EndTalk destroys that view, unlocks the
 * menu and restores the controls.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Ab;
using Peltevex.Common;
using static Peltevex.Common.Static;
using Peltevex.Scenes.Battle.Talk;
using Peltevex.Scenes.Battle.Talk.UI;
using Peltevex.Sys.Sound;

namespace Peltevex.Scenes.Battle.UI
{
	/// <summary>
	/// トークメソッド
	/// </summary>
	public partial class View
	{
		/// <summary>
		/// 会話
		/// </summary>
		public void BeginTalk()
		{
			// トーク画面の時は、必ず、出す操作系は出さない
			Command.Hide();
			viewStatus.Hide();
			Pressturn.Hide();
			Summoner.MenuButtonDisable();
			Summoner.Hide();
			Summoner.HideMenu();
			Summoner.IsMenuShowLock = true;
		}

		/// <summary>
		/// 会話作成
		/// </summary>
		/// <param name="is_tutorial">チュートリアルならtrue</param>
		public Talk.UI.View CreateTalkView(bool is_tutorial)
		{
			viewTalk = Talk.UI.View.Create(trsTopRoot_, is_tutorial);
			return viewTalk;
		}

		/// <summary>
		/// 会話終了
		/// </summary>
		public void EndTalk(bool success)
		{
			if (viewTalk != null) {
				Destroy(viewTalk.gameObject);
				viewTalk = null;
			} 
			Summoner.IsMenuShowLock = false;
			// Outside auto mode the summoner and its menu reappear; both outcomes restore the menu
			// button, press turn and status, and only success shows the command view again.
			if (AutoMode.Enable == false) {
				Summoner.ShowMenu();
				Summoner.Show();
			}
			if (success == true) {
				Summoner.MenuButtonEnable();
				Pressturn.Show();
				viewStatus.MoveDown();
				Command.Show();
			} else {
				Summoner.MenuButtonEnable();
				Pressturn.Show();
				viewStatus.MoveDown();
				Command.Hide();
			}
		}

		/// <summary>
		/// サマナメニューが開いているならば閉じる
		/// </summary>
		/// <param name="isForce">強制的に閉じるならtrue(アニメーションしない)</param>
		public void CloseSummonerMenu(bool isForce = false) {
			if (isForce) {
				Summoner.ForceCloseMenu();
			} else {
				Summoner.CloseMenu();
			}
		}
	}
}
