/*
 * Runs the devil picture-book scene. On start it loads browse data into the model and builds the
 * view and its overlays once, then re-sorts and filters the list every time the scene starts.
 * StartControl hooks view and back-button callbacks up to scene transitions: confirm, skill,
 * review, how-to, detail and sort/filter. StopControl clears most of those hooks again. When the
 * model holds an in-game tutorial with id 322 or 323, SetTutorial and the tutorial handlers chain
 * drama steps by tag, each step's callback starting the next, until InGameTutorialEnd is called
 * and the model's tutorial is set to null.
 */
using System;
using UnityEngine;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.uGUI;
using TALVORA.Text;

using Peltevex.Common;
using Peltevex.Common.UI;

using Peltevex.Game;
using Peltevex.Sys.Scene;

using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Magatama;
using Peltevex.Http.Pictures;
using Peltevex.Http.Tutorial;


/// <summary>
/// 悪魔図鑑
/// </summary>
namespace Peltevex.Scenes.Pictures {
using Manager = TALVORA.Text.Manager;
public class Control : MonoBehaviour {
	private Scene scene_;
	private Model model_;
	private View view_;
	private ButtonBack btnBack_;

	#region インゲームチュートリアル
	private InfoBarView info_bar;
	/// <summary>
	/// Set in SetTutorial for tutorial 323 on first build when tutorial 322 is still listed;
	/// NextTutorial clears it after moving from drama 002 to 003.
	/// </summary>
	private bool is_picture_drama = false;
	#endregion

	// 初期化
	public void OnInit()
	{
		// The main menu is closed here only when the scene was entered with a devil already
		// selected; OnStart opens it only in the opposite case.
		if (this.model_.arg.is_selected)
		{
			Game.MainMenu.Control.Close(false);
		}
	}

	// 起動
	public void OnStart()
	{
		if (!this.model_.arg.is_selected)
		{
			Game.MainMenu.Control.Open(Game.MainMenu.Scene.Facility, null);
		}

		// 悪魔データの取得
		this.model_.Initialize("browse",
			this.model_.igt != null && Context.IsInGameTutorialList(this.model_.igt.id) && this.view_ == null);

		// True when the view already existed, meaning a return to the scene rather than the first
		// build; SetTutorial uses it to choose the drama path for tutorial 323.
		bool is_create = (this.view_ != null);

		// The view, chat, info text, info bar, resource view and back button are built only on the
		// first OnStart; later calls reuse them.
		if (this.view_ == null)
		{
			Game.Chat.Control.Create(Game.Chat.Scene.Normal);

			// 描画
			view_ = View.Create(this.model_.Pictures_devil_data, this.model_.SortName,
				this.model_.Cost_resource, this.model_.Have_devil_num, this.model_.Limit_devil_num,
				this.model_.arg.focus_tab, this.model_.arg.focus_devil);

			Common.UI.InfoView.Create(Manager.GetText("pictures_browse_msg"), "browse");

			// インゲームチュートリアルならお知らせバーはなし
			if (this.model_.igt == null)
			{
				// Because this runs only on the first build, once StopControl closes the bar it is
				// not created again for the life of this view.
				this.info_bar = InfoBarView.Create(Manager.GetText("pictures_info"), this.view_.transform);
			}

			// 消耗品
			Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.Ticket, view_.transform,
				Layer.Overlay);

			this.btnBack_ = ButtonBack.Create(this.view_.transform, null);

			// Marks the first listing as a reset for SetSortList; the flag is cleared right after,
			// so later OnStart calls re-sort without a reset.
			this.model_.is_reset = true;
		}

		// Sorts and filters the view's current browse list for the focused tab; the third argument
		// tells the view whether any filter is active (FilterIndex not zero).
		this.view_.SetSortList(this.model_.SortAndFilter(this.view_.GetBrowseList(), this.model_.arg.focus_tab),
			this.model_.SortName, this.model_.FilterIndex != 0, this.model_.is_reset);
		this.model_.is_reset = false;

		// インゲームチュートリアル
		if (this.model_.igt != null)
		{
			SetTutorial(this.model_.igt, is_create);
		}
	}

	// 操作開始
	public void StartControl()
	{
		// A preselected devil is handled once: the flag is cleared so the next StartControl hooks
		// up the controls normally, and the confirm scene opens at once with the focused devil and
		// tab, skipping all wiring below.
		if (this.model_.arg.is_selected)
		{
			this.model_.arg.is_selected = false;
			this.scene_.OnAddScene("Pictures.Browse.Confirm",
				new Peltevex.Scenes.Pictures.Browse.Confirm.Argument(this.model_.arg.focus_devil,
					this.model_.arg.focus_tab));
			return;
		}

		// 戻るボタン
		this.btnBack_.onClick = () => { this.scene_.OnBackScene(); };

		// ソートボタン
		view_.onSort = OnClickSort;
		view_.onClickSkill = (SCSkill skill, bool is_awk) =>
		{
			this.scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, is_awk, null));
		};

		// 悪魔
		view_.onClickDevilExec = (SCDevil devil, int devil_type, bool is_devil_max) =>
		{
			// Checks room for one more devil. Need opens the capacity-up flow and stops, IsMax
			// shows the summon-limit dialog, and any other result goes on to the confirm scene.
			Game.DevilCapup.Control.IsCapacityUpResponse check_devil_capup = Game.DevilCapup.Control.IsCapacityUp(1);
			if (check_devil_capup == Game.DevilCapup.Control.IsCapacityUpResponse.Need)
			{
				// 容量増築
				Game.DevilCapup.Control.Create(false);
				return;
			}
			else if (check_devil_capup == Game.DevilCapup.Control.IsCapacityUpResponse.IsMax)
			{
				// 召喚上限
				new Common.UI.Dialog.Control(null, Manager.GetText("pictures_summon_limit"), null, null,
					Common.UI.Dialog.Size.S, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
				return;
			}
			this.scene_.OnAddScene("Pictures.Browse.Confirm", new Browse.Confirm.Argument(devil, devil_type));
		};

		// 消耗品が足りない
		view_.onInactive = (bool value) =>
		{
			string text = string.Empty;
			// True shows the lacking-consumable text and false shows the not-owned text, both as
			// fly text.
			if (value)
				text = Manager.GetText("pictures_less_resource");
			else
				text = Manager.GetText("pictures_not_have");

			Common.UI.FlyText.View.Add(text);
		};

		view_.onClickDevil = this.OnClickDevil;
		view_.onClickDevilDetail = this.OnClickDevilDetail;

		// タブ切り換え
		view_.onChangeTab = (int value) =>
		{
			// A tab change updates both focus_tab and viewing_type; when CheckFilter returns true
			// the list is re-sorted with a reset, otherwise it is only refreshed.
			model_.arg.focus_tab = value;
			model_.viewing_type = value;
			if (model_.CheckFilter())
			{
				view_.SetSortList(model_.SortAndFilter(view_.GetBrowseList(), value), model_.SortName, model_.FilterIndex != 0, true);
			}
			else
			{
				view_.RefreshList();
			}
		};

		// ぴくちゃん
		view_.onClickReview = (SCDevil _devil) =>
		{
			// The review opens as a backable next scene with facility as its menu scene, not as an
			// added scene like the other actions.
			var attribute = Sys.Scene.Attribute.Backable;
			attribute.arg = new DevilReview.Argument(_devil, true, Game.MainMenu.Scene.Facility, true, false);
			scene_.OnNextScene("DevilReview", attribute);
		};

		// 合体方法
		view_.onClickHowTo = (SCDevil _devil) =>
		{
			scene_.OnAddScene("DevilHowTo", new DevilHowTo.Argument(_devil));
		};
	}

	// 操作終了
	public void StopControl()
	{
		// Detaches the back button and most view handlers and closes the info bar if it is still
		// open; StartControl sets them all again.
		this.btnBack_.onClick = null;
		view_.onSort = null;
		view_.onClickDevil = null;
		view_.onClickDevilDetail = null;
		view_.onClickDevilExec = null;
		view_.onClickReview = null;
		view_.onChangeTab = null;

		if (this.info_bar != null)
		{
			this.info_bar.Close();
			this.info_bar = null;
		}
	}

	// 終了
	public void OnEnd()
	{
	}

	/// <summary>
	/// Pushes the model's cost and owned-devil count into the view; it does nothing before the view
	/// has been built.
	/// </summary>
	public void UpdateResource()
	{
		if (view_ != null)
			view_.UpdateResource(this.model_.Cost_resource, this.model_.Have_devil_num);
	}

	public void OnOverrideDestroy()
	{
		// Closes the chat created on the first OnStart.
		Game.Chat.Control.Close();
	}

	/// <summary>
	/// For 322 shows drama 001 and forwards its tap to the view, then NextTutorial follows. For
	/// 323, on a return (is_view true) shows 006 and then IgtSummonNext; on first build shows 002
	/// if tutorial 322 is still listed, otherwise 003, both continuing in NextTutorial.
	/// </summary>
	private void SetTutorial(SCInGameTutorial igt, bool is_view)
	{
		switch (igt.id)
		{
		case 322:
			this.view_.SetTutorialTag(this.model_.igt.id, "001");
			Game.Drama.ViewOnDrama.Create(igt, "001", this.NextTutorial,
				tbt => { this.view_.TutorialTap(); });
			break;
		case 323:
			string drama = string.Empty;
			Action<bool> action = null;
			if (is_view)
			{
				drama = "006";
				action = this.IgtSummonNext;
			}
			else
			{
				action = this.NextTutorial;
				this.is_picture_drama = Context.IsInGameTutorialList(322);
				if (this.is_picture_drama)
				{
					drama = "002";
				}
				else
				{
					drama = "003";
				}
			}
			this.view_.SetTutorialTag(this.model_.igt.id, drama);
			Game.Drama.ViewOnDrama.Create(igt, drama, action);
			break;
		}
	}

	private void OnClickDevil(SCDevil devil)
	{
		this.model_.arg.focus_devil = devil;
	}

	private void OnClickDevilDetail(SCDevil devil)
	{
		this.model_.arg.focus_devil = devil;
		var attribute = Sys.Scene.Attribute.Backable;
		// Replaces the magatama array on the devil object passed in by the view with an empty one
		// before handing it to the Devil scene.
		devil.mgtms = new SCMagatama[] {};
		attribute.arg = new Peltevex.Scenes.Devil.Argument(devil, true, null, true, null, true);
		scene_.OnNextScene("Devil", attribute);
	}

	// ソートボタンが押された
	private void OnClickSort()
	{
		// The same FilterIndex is passed for all four filter groups, and the model's tutorial goes
		// along to the SortFilter scene.
		var arg = Peltevex.Scenes.SortFilter.Argument.Create(this.model_.sortItems, (int)this.model_.SortIndex,
			this.model_.IsAscend, (int)this.model_.FilterType, false,
			this.model_.FilterIndex, this.model_.filterItems1, this.model_.filterTab1,
			this.model_.FilterIndex, this.model_.filterItems2, this.model_.filterTab2,
			this.model_.FilterIndex, this.model_.filterItems3, this.model_.filterTab3,
			this.model_.FilterIndex, this.model_.filterItems4, this.model_.filterTab4,
			this.model_.filterMsg, 0, 0,
			this.model_.igt);
		scene_.OnAddScene("SortFilter", arg);
	}

	private void ConnectEnd(bool value)
	{
		StartControl();
	}

	private void ConnectFailure()
	{
		// Controls are stopped while the failure dialog is shown; closing the dialog calls
		// onCloseDialogFailure, which starts them again.
		StopControl();

		Common.UI.Dialog.View.Create(string.Empty, Manager.GetText("pictures_connect_failure"),
			this.onCloseDialogFailure, Common.UI.Dialog.Size.S, Layer.System,
			new Common.UI.Dialog.Button[]{ Common.UI.Dialog.Button.Close });
	}

	private void onCloseDialogFailure(int status)
	{
		StartControl();
	}

	#region チュートリアル
	/// <summary>
	/// For 322, moves the tag from 001 to 002 and ends with TutorialEnd. For 323 with
	/// is_picture_drama set, moves 002 to 003 and re-enters here with the flag cleared; that second
	/// pass removes the 003 tag and opens the sort scene.
	/// </summary>
	private void NextTutorial(bool is_skip)
	{
		switch (this.model_.igt.id)
		{
		case 322:
			this.view_.ResetTutorialTag(this.model_.igt.id, "001");
			this.view_.SetTutorialTag(this.model_.igt.id, "002");
			Game.Drama.ViewOnDrama.Create(this.model_.igt, "002", TutorialEnd);
			break;
		case 323:
			if (this.is_picture_drama)
			{
				this.is_picture_drama = false;
				this.view_.ResetTutorialTag(this.model_.igt.id, "002");
				this.view_.SetTutorialTag(this.model_.igt.id, "003");
				Game.Drama.ViewOnDrama.Create(this.model_.igt, "003", this.NextTutorial);
			}
			else
			{
				this.view_.ResetTutorialTag(this.model_.igt.id, "003");
				this.OnClickSort();
			}
			break;
		}
	}

	private void IgtSummonNext(bool is_skip)
	{
		// Forwards the summon tap to the view, then moves the tag from 006 to 007; IgtSummonEnd
		// finishes the chain.
		this.view_.IgtSummonTap();
		this.view_.ResetTutorialTag(this.model_.igt.id, "006");
		this.view_.SetTutorialTag(this.model_.igt.id, "007");
		Game.Drama.ViewOnDrama.Create(this.model_.igt, "007", this.IgtSummonEnd);
	}

	private void IgtSummonEnd(bool is_skip)
	{
		this.view_.ResetTutorialTag(this.model_.igt.id, "007");
		Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(this.model_.igt.id);
		// Clearing igt keeps later OnStart calls from running the tutorial again.
		this.model_.igt = null;
	}

	private void TutorialEnd(bool is_skip)
	{
		this.view_.ResetTutorialTag(this.model_.igt.id, "002");
		Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(this.model_.igt.id);
		this.model_.igt = null;
	}
	#endregion
}
} // namespace Peltevex.Scenes.Pictures
