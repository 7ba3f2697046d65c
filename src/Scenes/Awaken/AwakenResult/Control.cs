/*
 * Runs the awaken result screen for its Scene, reading everything from scene_.argument. OnStart
 * removes the main menu, builds the View with an info banner in the awaken_result group and starts
 * the result animation. For a tutorial, it then opens a drama over the screen, and the end of that
 * drama finishes the tutorial step. StartControl and StopControl attach and detach the close and
 * skill handlers as the scene gains and loses control. Close returns through
 * Scene.OnAwakenNextScene, and a skill tap pushes the skill detail scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using TALVORA.uGUI;
using Http=Peltevex.Http;
using Peltevex.Common.UI;
using Peltevex.Scenes.DevilSkillSimple;


namespace Peltevex.Scenes.Awaken.AwakenResult
{
	public class Control : MonoBehaviour
	{
		// パラメータ
		private Scene scene_;	// シーン
		
		// View
		private View view_;

		public Control()
		{
		}
		
		/// <summary>
		/// 初期化時.
		/// </summary>
		public void OnInit()
		{
		}

		/// <summary>
		/// 開始時.
		/// </summary>
		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();

			// Building only when view_ is null keeps a repeated OnStart from stacking a second
			// view.
			if (this.view_ == null)
			{
				/* UI */
				this.view_ = View.Create(scene_.argument.prevDevil, scene_.argument.resultDevil, scene_.argument.awakeSkill);
				Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("awaken_result_msg"), "awaken_result");

				/* 演出 */
				view_.StartAnimation(scene_.argument.prevDevil, scene_.argument.resultDevil, scene_.argument.awakeSkill);
			}

			// チュートリアル演出
			if (scene_.argument.isTutorial)
			{
				int idx = 0;
				view_.OnDramaStart(idx);

				// ドラマシーン表示
				Peltevex.Game.Drama.ViewOnDrama.Create(scene_.argument.igt, "004", (bool is_skip) =>
				{
					OnTutorialEnd(idx);
				}, null, null, false, TALVORA.uGUI.Layer.Overlay, false);
			}
		}
		


		private void OnClickSkill(Http.DevilSkill.SCSkill skill)
		{
			// スキル詳細へ遷移
			this.scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, true));
		}

		public void StartControl()
		{
			this.view_.onClickClose = () =>
			{
				this.scene_.OnAwakenNextScene();
			};

			this.view_.onClickSkill = this.OnClickSkill;
		}

		public void StopControl()
		{
			this.view_.onClickClose = null;
			this.view_.onClickSkill = null;
		}

		/// <summary>
		/// 終了時.
		/// </summary>
		public void OnEnd()
		{
		}

		/// <summary>
		/// 結果画面演出チュートリアル終了
		/// </summary>
		/// <param name="idx">現在再生中の会話演出INDEX</param>
		private void OnTutorialEnd(int idx)
		{
			// Reports the tutorial id and the previous devil's uniq; the completion callback moves
			// on to Facility through OnNextSceneTutorial.
			Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(scene_.argument.igt.id, false,() => { scene_.OnNextSceneTutorial(); },null, scene_.argument.prevDevil.uniq);
		}
	}
}
