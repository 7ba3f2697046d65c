/*
 * Builds a confirmation dialog for learning a summoner skill, showing its name, required points,
 * description and the point totals before and after. Create loads the prefab into the "summoner"
 * UI group on the overlay layer, activates it, then runs Setup, which registers the back key and
 * wires the Cancel and OK buttons to the public handlers. Each exit path unmounts that back-key
 * registration: a button, the close callback, the back key or the end of the tutorial drama.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.SummonerSkill;
using Peltevex.Sys.UI;
using Peltevex.Common.UI.Dialog;

namespace Peltevex.Scenes.Summoner
{
	/// <summary>
	/// 金剛神ラーニングダイアログ
	/// </summary>
	public class LearningDialogView : Peltevex.Common.UI.Dialog.View, TALVORA.Scene.IBackKey
	{
		public System.Action onClosed;	// 閉じたときに呼ばれるハンドラ
		public System.Action onOk;		// OKが押されたときに呼ばれるハンドラ
		public System.Action onCancel;	// キャンセルが押されたときに呼ばれるハンドラ

		[SerializeField]
		private UnityEngine.UI.Text txtName;		// 金剛神名
		[SerializeField]
		private UnityEngine.UI.Text txtNeedSp;		// 必要SP
		[SerializeField]
		private TextHyphenation txtDesc;			// 説明
		[SerializeField]
		private UnityEngine.UI.Text txtPointBefore;	// 使用前ポイント
		[SerializeField]
		private UnityEngine.UI.Text txtPointAfter;	// 使用後ポイント

		/// <summary>
		/// ラーニングダイアログを生成する
		/// </summary>
		/// <param name="skill">ラーニング対象の金剛神</param>
		/// <param name="now_skill_point">現在のスキルポイント</param>
		/// <param name="used_skill_point">使用後のスキルポイント</param>
		/// <returns>ラーニングダイアログのインスタンスを返す</returns>
		public static LearningDialogView Create(SCSummonerSkillLineup skill, int now_skill_point, int used_skill_point)
		{

			string abName = "Prefabs/Summoner/learning_ui";
			string assetName = null;
			var ui =
				Sys.UI.Manager.Create<LearningDialogView>(
					abName,
					null,
					"summoner",
					assetName,
					TALVORA.uGUI.Layer.Overlay,
					true);
			// The view is activated and set up before it is returned, and callers attach the
			// handlers afterwards; this works because the button lambdas read those fields only
			// when they are invoked.
			ui.gameObject.SetActive(true);
			ui.Setup(skill, now_skill_point, used_skill_point);
			return ui;
		}
		/// <summary>
		/// チュートリアルの設定をする
		/// </summary>
		/// <param name="inGameTutorial">チュートリアルのインタフェース IGameTutorial </param>
		/// <param name="onClosed">閉じるときのコールバック</param>
		public void TutorialSet(Peltevex.Http.Tutorial.SCInGameTutorial inGameTutorial, System.Action onClosed)
		{
			// A null tutorial leaves the dialog and its current onClosed handler unchanged.
			if (inGameTutorial == null)
			{
				return;
			}
			this.onClosed = onClosed;
			// Tags the second button root as the tutorial target; the tag is reset to Untagged
			// when the drama ends, and then the dialog closes itself.
			TrsButton2RootArray[1].tag = "tutorial_tgt_node_0";
			Game.Drama.ViewOnDrama.Create(inGameTutorial, "003",
			(is_skip) => {
				TrsButton2RootArray[1].tag = "Untagged";
				this.Close(1);
				TALVORA.Scene.BackKey.Unmount(this);
			});
		}

		/// <summary>
		/// 戻るキーが押されたときに呼ばれるもの
		/// </summary>
		public void OnBackKey()
		{
			if (!base.enabled)
				return;
			// The back key behaves like Cancel: onCancel runs first, then the dialog closes.
			if(onCancel !=null)
				onCancel();
			this.Close(1);
			TALVORA.Scene.BackKey.Unmount(this);
		}

		/// <summary>
		/// ラーニングダイアログのセットアップ
		/// </summary>
		/// <param name="skill">ラーニング対象の金剛神</param>
		/// <param name="now_skill_point">現在のスキルポイント</param>
		/// <param name="used_skill_point">使用後のスキルポイント</param>
		private void Setup(SCSummonerSkillLineup skill, int now_skill_point, int used_skill_point)
		{
			TALVORA.Scene.BackKey.Mount(this);

			var buttons = Button.OkCancel;
			// Index 0 is the blue Cancel button and the only one marked isClose here; index 1 is
			// the yellow OK button.
			buttons[0].isClose = true;
			buttons[0].onClick = () => { TALVORA.Scene.BackKey.Unmount(this); if (onCancel != null) onCancel(); };
			buttons[0].color = ButtonCommon.Color.Blue;
			buttons[1].onClick = () => { TALVORA.Scene.BackKey.Unmount(this); if (onOk != null) onOk(); };
			buttons[1].color = ButtonCommon.Color.Yellow;

			// The close callback ignores its int argument and always unmounts the back key before
			// calling onClosed.
			base.Setup(null,
			null,
			new System.Action<int>((i) => { TALVORA.Scene.BackKey.Unmount(this); if (onClosed != null) onClosed(); }),
			Size.None, buttons);

			// Without master data for skill.id the texts keep their prefab contents;
			// used_skill_point is displayed exactly as passed in.
			SCBD bd = Peltevex.Common.Context.FindSummonerSkill(skill.id);
			if (bd != null)
			{
				this.txtName.text = bd.name;
				this.txtNeedSp.text = skill.need_point.ToString();
				this.txtDesc.Text = bd.desc;
				this.txtPointBefore.text = now_skill_point.ToString();
				this.txtPointAfter.text = used_skill_point.ToString();
			}
		}
	}
}
