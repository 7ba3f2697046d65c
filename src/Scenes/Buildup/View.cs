/*
 * Drives the build-up menu screen: six main menu buttons, a two-button follow-up choice for the
 * Learn and Magatama entries, a character view with a speech line, an info bar with a back button,
 * a book button and notification balloons. Setup builds the buttons from prefabs and then calls
 * Restart, which a controller calls again whenever the menu is shown anew. The selected menu type
 * is passed out through onClick only after a 0.35 second press animation. The fields selectNext_,
 * pressType and pressNextType carry the menu's navigation state between the click coroutines,
 * BackFromLearnMenu and OnClickBack. Tutorial drama code tags buttons here and then presses them
 * through InvokeDramaTap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Event;
using Peltevex.Http.Facility;
using Peltevex.Http.Notification;
using Peltevex.Game;
using Peltevex.Game.Event;
using Peltevex.Game.Facility;
using Peltevex.Game.Notifications;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Buildup
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Receives the chosen menu type once a press animation finishes; the value is the index of
		/// the main button cast to the enum, or the left or right type stored by OnClickNext.
		/// </summary>
		public System.Action<Model.BuildupType> onClick;
		/// <summary>
		/// Called by OnClickBack with true when the follow-up choice was open, or false when only
		/// the main menu was showing.
		/// </summary>
		public System.Action<bool> onClickBack;
		public System.Action onClickLearn;
		public System.Action onClickMaga;
		public System.Action onClickUpgrade;
		public System.Action onClickBook;
		public System.Action onClickHelp;
		/// <summary>
		/// Lets the controller supply a coroutine that is run when a locked button's lock overlay
		/// is tapped; the argument is the button index.
		/// </summary>
		public delegate IEnumerator OnLockFunc(int num);

		[SerializeField] private Text[] btnTxts;
		[SerializeField] private Text[] btnSubTxts;
		[SerializeField] private RawImage[] btnIcon;
		private CharaView charaView_;
		private ButtonBack btnBackCommon;
		/// <summary>
		/// True while the two follow-up buttons replace the main menu; Restart uses it to pick
		/// which set is clickable, and OnClickBack reports and clears it.
		/// </summary>
		private bool selectNext_ = false;
		/// <summary>
		/// Index of the main button whose press animation ran, or -1; the back paths use it to play
		/// the reverse animations.
		/// </summary>
		private int pressType = -1;
		/// <summary>
		/// 0 for the left follow-up button, 1 for the right one, -1 when neither was pressed.
		/// </summary>
		private int pressNextType = -1;
		/// <summary>
		/// LockMsg yields this without a null check, so it has to be assigned before a lock overlay
		/// can be tapped.
		/// </summary>
		public OnLockFunc onLock;

		[SerializeField] private Button[] btns;
		[SerializeField] private GameObject[] objLock;
		[SerializeField] private Button[] btnLock;
		[SerializeField] private Button[] nextBtns;
		[SerializeField] private Text[] nextTxts;
		[SerializeField] private Transform charaRoot;
		[SerializeField] private UpgradeBtnView btnUpgrade;
		[SerializeField] private Transform trsEvBdgMagatama = null;
		[SerializeField] private Button btnBooks;
		[SerializeField] private Transform[] trsNotificationRoots;
		[SerializeField] private Button helpBtn;
		public Button HelpBtn {
			get {
				return helpBtn;
			}
		}
		[SerializeField] private Text helpBtnText;

		private InfoView infoView;
		/// <summary>
		/// One slot per notification root, matched by index; empty slots stay null.
		/// </summary>
		private Notification[] notificationList = null;
		private enum State {
			None,
			NoticeTimeUpdate,
		}
		/// <summary>
		/// clientTime of the last notification timer refresh; starting at 0 makes the first check
		/// refresh at once.
		/// </summary>
		private long uploadTime = 0L;
		private TALVORA.Common.Mode mode_;

		/// <summary>
		/// インゲーム内目覚めたキャラの持っているスキルを使用するチュートリアル設定
		/// </summary>
		private readonly int[][] tutorialUnlockSerifData = new int[][] {
			new int[]{26,305,4},//ヤマトタケル
			new int[]{29,306,5},//伊邪那岐命
			new int[]{27,304,6},//クレオパトラ
		};

		#region Create
		/// <summary>
		/// Loads the screen prefab on the UI layer and runs Setup on it before the caller gets it
		/// back.
		/// </summary>
		public static View Create(bool[] is_open, string talkText, bool isUpgradeBadge, bool isFirstTutorial, SCNotification[] notification_list)
		{
			View view = Sys.UI.Manager.Create<View>("Prefabs/Buildup/separate_buildup_ui", layer: Layer.UI, name: "buildup");
			view.Setup(is_open, talkText, isUpgradeBadge, isFirstTutorial, notification_list);

			return view;
		}
		#endregion

		#region Restart
		/// <summary>
		/// Resets both button sets for the current navigation state. is_open needs at least one
		/// entry per main button, since it is indexed by the same loop.
		/// </summary>
		public void Restart(bool[] is_open, string talkText, SCNotification[] notification_list, bool isVoice = true)
		{
			if (null != infoView)
			{
				infoView.gameObject.SetActive(true);
			}

			for (int i = 0; i < btns.Length; ++i)
			{
				btns[i].gameObject.SetActive(true);
			}

			// In the main-menu state only open buttons take input and replay their entry
			// animation; the follow-up buttons stop catching clicks and closed buttons get a lock
			// overlay.
			if (!selectNext_)
			{
				for (int i = 0; i < btns.Length; ++i)
				{
					btns[i].GetComponent<Image>().raycastTarget = is_open[i];
					btns[i].interactable = is_open[i];
					btns[i].GetComponent<Animator>().SetTrigger("entry");
				}

				for (int i = 0; i < nextBtns.Length; i++)
				{
					nextBtns[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
				}

				for (int i = 0; i < btns.Length; ++i)
				{
					objLock[i].SetActive(!is_open[i]);
				}
			}
			else
			{
				// While the follow-up choice is open the main buttons ignore taps and no lock
				// marks show, so only the two follow-up buttons respond.
				for (int i = 0; i < btns.Length; ++i)
				{
					btns[i].GetComponent<Image>().raycastTarget = false;
				}

				for (int i = 0; i < nextBtns.Length; i++)
				{
					nextBtns[i].GetComponent<CanvasGroup>().blocksRaycasts = true;
					nextBtns[i].GetComponent<Animator>().SetTrigger("entry");
				}

				for (int i = 0; i < btns.Length; ++i)
				{
					objLock[i].SetActive(false);
				}
			}

			// The character view is made only once; later calls just show it again.
			if(null == charaView_)
			{
				var entry = Serif.GetBuildupEntry(-1);
				string talk_text = string.Empty;
				for (int i = 0; i < tutorialUnlockSerifData.Length; i++)
				{
					// Only the first row whose id is unlocked and whose tutorial is listed takes
					// effect, and the loop stops there even when no lines come back. Its first
					// line replaces the greeting and its second line becomes the talk text and
					// voice, so the returned array needs at least two entries.
					if(!Context.IsLock(tutorialUnlockSerifData[i][0]) && Context.IsInGameTutorialList(tutorialUnlockSerifData[i][1]))
					{
						Serif.BuildupData[] serif_data = Serif.GetBuildUpTutorial(tutorialUnlockSerifData[i][2]);
						if (null != serif_data)
						{
							entry.text = serif_data[0].text;
							entry.voice = serif_data[0].voice;
							talkText = serif_data[1].text;
							talk_text = serif_data[1].voice;
						}
						break;
					}
				}
				// With isVoice false the greeting has no voice; Setup passes false for the first
				// tutorial.
				charaView_ = CharaView.Create(charaRoot, TALVORA.Text.Manager.GetText("buildup_chara_name"), Model.CharacterName, "idle", isVoice ? entry.voice : null, entry.text, CharaView.Type.Left, true, "buildup", talkText, talk_text);
			}
			else
			{
				Show();
			}
			// A null list keeps whatever notifications are already shown.
			if (notification_list != null)
				SetNotification(notification_list);
		}
		#endregion
		#region End
		/// <summary>
		/// Clears the two selection callbacks so they stay empty until the controller assigns them
		/// again, then hides the info bar and the character. The menu buttons are left as they are.
		/// </summary>
		public void End()
		{
			this.onClickBack = null;
			this.onClick = null;

			if (null != infoView)
			{
				infoView.gameObject.SetActive(false);
			}

			Hide();
		}

		public override void Hide()
		{
			if (null != charaView_)
			{
				charaView_.Hide();
			}
		}
		public override void Show()
		{
			if (null != charaView_)
			{
				charaView_.Show();
			}
		}
		#endregion

		#region InfoCreate

		/// <summary>
		/// Updates the text of an existing info bar, or creates one on the first call. The common
		/// back button is created here too, so the tutorial code that changes its onClick needs
		/// this to have run first.
		/// </summary>
		public void InfoCreate(string msg)
		{
			if (null != infoView)
			{
				infoView.UpdateText(msg);
			}
			else
			{
				infoView = InfoView.Create(msg, "buildup");
			}

			if (null != btnBackCommon)
			{
				// Moves the existing back button last among its siblings so it draws above
				// anything added since.
				btnBackCommon.transform.SetAsLastSibling();
			}
			else
			{
				btnBackCommon = ButtonBack.Create(base.transform);
				btnBackCommon.onClick = OnClickBack;
			}
		}
		#endregion
		#region OnClickNext
		/// <summary>
		/// Switches to the two-button follow-up choice for the pressed entry. Old listeners are
		/// removed first so that repeated visits do not stack clicks.
		/// </summary>
		public void OnClickNext(Model.BuildupType type)
		{
			selectNext_ = true;

			for (int i = 0; i < btns.Length; ++i)
			{
				btns[i].GetComponent<Image>().raycastTarget = false;
			}

			for (int i = 0; i < nextBtns.Length; i++)
			{
				nextBtns[i].GetComponent<CanvasGroup>().blocksRaycasts = true;
				nextBtns[i].onClick.RemoveAllListeners();
			}

			// Both sides default to Learn. A type other than Learn or Magatama leaves the texts
			// and buttons unchanged but still wires both buttons to Learn.
			Model.BuildupType type_l = Model.BuildupType.Learn;
			Model.BuildupType type_r = Model.BuildupType.Learn;
			switch (type)
			{
			case Model.BuildupType.Learn:
				type_l = Model.BuildupType.Learn;
				type_r = Model.BuildupType.SkillPoint;
				nextTxts[0].text = TALVORA.Text.Manager.GetText("buildup_learn_btn_name");
				nextTxts[1].text = TALVORA.Text.Manager.GetText("buildup_lean_btn_num");
				nextTxts[2].text = TALVORA.Text.Manager.GetText("buildup_point_btn_name");
				nextTxts[3].text = TALVORA.Text.Manager.GetText("buildup_point_btn_num");
				nextBtns[0].gameObject.SetActive(true);
				nextBtns[1].gameObject.SetActive(true);
				nextBtns[0].GetComponent<Animator>().SetTrigger("entry");
				nextBtns[1].GetComponent<Animator>().SetTrigger("entry");
				pressNextType = -1;

				if (null != this.onClickLearn)
				{
					this.onClickLearn();
				}
				break;
			case Model.BuildupType.Magatama:
				type_l = Model.BuildupType.Magatama;
				type_r = Model.BuildupType.DevilMagatama;
				nextTxts[0].text = TALVORA.Text.Manager.GetText("buildup_maga_equilp_btn_name");
				nextTxts[1].text = TALVORA.Text.Manager.GetText("buildup_maga_equilp_btn_num");
				nextTxts[2].text = TALVORA.Text.Manager.GetText("buildup_maga_list_btn_name");
				nextTxts[3].text = TALVORA.Text.Manager.GetText("buildup_maga_list_btn_num");
				nextBtns[0].gameObject.SetActive(true);
				nextBtns[1].gameObject.SetActive(true);
				nextBtns[0].GetComponent<Animator>().SetTrigger("entry");
				nextBtns[1].GetComponent<Animator>().SetTrigger("entry");
				pressNextType = -1;

				if (null != this.onClickMaga)
				{
					this.onClickMaga();
				}
				break;
			}

			// type_l and type_r are captured for each call; StopAllCoroutines halts any press
			// animation still running before the new one starts.
			nextBtns[0].onClick.AddListener(() =>
			{
				this.StopAllCoroutines();
				this.StartCoroutine(this.OnClickNextLeft(type_l));
			});

			nextBtns[1].onClick.AddListener(() =>
			{
				this.StopAllCoroutines();
				this.StartCoroutine(this.OnClickNextRight(type_r));
			});
		}
		#endregion

		#region BackFromLearnMenu
		/// <summary>
		/// Returns from the follow-up choice to the main menu: it plays the reverse of the recorded
		/// press or out animations, or the entry animation when nothing was pressed, then hides the
		/// follow-up buttons. selectNext_ is not touched here; OnClickBack clears it.
		/// </summary>
		public void BackFromLearnMenu(bool[] is_open)
		{
			for (int i = 0; i < btns.Length; ++i)
			{
				btns[i].GetComponent<Image>().raycastTarget = is_open[i];
				btns[i].interactable = is_open[i];
				
				if (pressType >= 0)
				{
					if (i == pressType)
					{
						btns[i].GetComponent<Animator>().SetTrigger("back_from_pressed");
					}
					else
					{
						btns[i].GetComponent<Animator>().SetTrigger("back_from_out");
					}
				}
				else
				{
					btns[i].GetComponent<Animator>().SetTrigger("entry");
				}
			}

			pressType = -1;

			for (int i = 0; i < nextBtns.Length; i++)
			{
				nextBtns[i].GetComponent<CanvasGroup>().blocksRaycasts = false;

				if (pressNextType >= 0)
				{
					if (i == pressNextType)
					{
						nextBtns[i].GetComponent<Animator>().SetTrigger("back_from_pressed");
					}
					else
					{
						nextBtns[i].GetComponent<Animator>().SetTrigger("back_from_out");
					}
				}

				nextBtns[i].gameObject.SetActive(false);
			}

			pressNextType = -1;

			for (int i = 0; i < btns.Length; ++i)
			{
				objLock[i].SetActive(!is_open[i]);
			}
		}
		#endregion

		#region RemoveCharaView
		public void RemoveCharaView()
		{
			Destroy(charaView_.gameObject);
		}
		#endregion

		#region SetUpgradeBadge
		/// <summary>
		/// The badge shows only when a facility is given and it reports that it can upgrade.
		/// </summary>
		public void SetUpgradeBadge(SCFacility ugFac)
		{
			if(btnUpgrade != null) {
				btnUpgrade.SetBadge(ugFac != null && ugFac.CanUpgrade());
			}
		}
		#endregion

		#region control
		/// <summary>
		/// Marks the button a tutorial drama should point at. For SkillPoint, Enhance and Evo the
		/// back button's callback is also cleared so the player cannot leave mid-drama, which needs
		/// InfoCreate to have made the back button. Learn and Maga keep the back button working.
		/// </summary>
		public void OnDramaStart(Control.TutorialType type)
		{
			Hide();

			switch (type)
			{
			case Control.TutorialType.SkillPoint:
				nextBtns[1].tag = "tutorial_tgt_node_0";
				btnBackCommon.onClick = null;
				break;
			case Control.TutorialType.Learn:
				nextBtns[0].tag = "tutorial_tgt_node_0";
				break;
			case Control.TutorialType.Maga:
				nextBtns[0].tag = "tutorial_tgt_node_0";
				break;
			case Control.TutorialType.Enhance:
				// The enum value is used as an index into btns, so it depends on the button order
				// that Setup fills in.
				btns[(int)Model.BuildupType.Enhance].tag = "tutorial_tgt_node_0";
				btnBackCommon.onClick = null;
				break;
			case Control.TutorialType.Evo:
				btns[(int)Model.BuildupType.Evolve].tag = "tutorial_tgt_node_4";
				btnBackCommon.onClick = null;
				break;
			}
		}

		/// <summary>
		/// Puts back the back-button callback that OnDramaStart may have removed.
		/// </summary>
		public void OnDramaEnd()
		{
			if (null != btnBackCommon)
			{
				btnBackCommon.onClick = OnClickBack;
			}
		}

		/// <summary>
		/// Acts only when the tapped tag is the one OnDramaStart put on that tutorial's target. It
		/// then removes the tag and invokes the button's onClick as if the player had pressed it,
		/// so the normal click path and its animations run.
		/// </summary>
		public void InvokeDramaTap(Control.TutorialType type, string tag)
		{
			switch (type)
			{
			case Control.TutorialType.SkillPoint:
				switch (tag)
				{
				case "tutorial_tgt_node_0":
					nextBtns[1].tag = "Untagged";
					nextBtns[1].onClick.Invoke();
					break;
				}
				break;

			case Control.TutorialType.Learn:
				switch (tag)
				{
				case "tutorial_tgt_node_0":
					nextBtns[0].tag = "Untagged";
					nextBtns[0].onClick.Invoke();
					break;
				}
				break;

			case Control.TutorialType.Maga:
				switch (tag)
				{
				case "tutorial_tgt_node_0":
					nextBtns[0].tag = "Untagged";
					nextBtns[0].onClick.Invoke();
					break;
				}
				break;

			case Control.TutorialType.Enhance:
				switch (tag)
				{
				case "tutorial_tgt_node_0":
					btns[(int)Model.BuildupType.Enhance].tag = "Untagged";
					btns[(int)Model.BuildupType.Enhance].onClick.Invoke();
					break;
				}
				break;

			case Control.TutorialType.Evo:
				switch (tag)
				{
				case "tutorial_tgt_node_4":
					btns[(int)Model.BuildupType.Evolve].tag = "Untagged";
					btns[(int)Model.BuildupType.Evolve].onClick.Invoke();
					break;
				}
				break;
			}
		}

		/// <summary>
		/// Tags or untags the upgrade button as a tutorial target.
		/// </summary>
		public void TutorialUgSet(bool isSet)
		{
			btnUpgrade.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
		}
		#endregion

		#region Books
		/// <summary>
		/// 書はここでコントロールしてる
		/// </summary>
		public void SetActiveBookUI(bool is_active)
		{
			// The book button and every notification root are shown and hidden together, so hiding
			// the books also hides the balloons.
			btnBooks.gameObject.SetActive(is_active);

			if (trsNotificationRoots != null)
			{
				for (int i = 0; i < trsNotificationRoots.Length; i++)
				{
					if (trsNotificationRoots[i] != null)
					{
						trsNotificationRoots[i].gameObject.SetActive(is_active);
					}
				}
			}
		}
		#endregion

		#region Notification
		/// <summary>
		/// Replaces all notification balloons. Entry i goes under root i, so surplus entries are
		/// dropped. For example, three notifications and two roots show only the first two, and a
		/// null entry leaves its slot empty.
		/// </summary>
		public void SetNotification(SCNotification[] notification_list)
		{
			if (notificationList != null)
			{
				for (int i = 0; i < notificationList.Length; ++i)
				{
					if (notificationList[i] != null)
					{
						Destroy(notificationList[i].gameObject);
						notificationList[i] = null;
					}
				}

				notificationList = null;
			}

			notificationList = new Notification[trsNotificationRoots.Length];
			for (int i = 0; i < notification_list.Length && i < trsNotificationRoots.Length; i++)
			{
				if (notification_list[i] != null)
				{
					notificationList[i] = Notification.Create(trsNotificationRoots[i], notification_list[i], "battle_quest_party", false);
				}
				
				// Tapping any balloon closes the balloons of every notification in the list.
				if (notificationList[i] != null)
					notificationList[i].onClicked = () =>
					{
						for (int index = 0; index < notificationList.Length; ++index)
						{
							if (notificationList[index] != null)
								notificationList[index].DestroyBalloon();
						}
					};
			}
			// The list is never null here, so the timer mode is set whenever at least one root
			// exists, even if no balloon was made.
			if (notificationList != null && notificationList.Length > 0) mode_.set(State.NoticeTimeUpdate);
		}
		#endregion

		#region ResetPressType
		/// <summary>
		/// Lets the controller forget the pressed main button so the next return plays the entry
		/// animation instead of the reverse ones.
		/// </summary>
		public void ResetPressType()
		{
			pressType = -1;
		}
		#endregion
		#region Main
		/// <summary>
		/// Builds the six menu buttons from prefabs into fixed slots: 0 enhance, 1 awaken, 2 learn,
		/// 3 evolve, 4 magatama, 5 dvl_sale. Click handlers cast the slot index to
		/// Model.BuildupType, so this order has to match the enum.
		/// </summary>
		private void Setup(bool[] is_open_list, string talkText, bool isUpgradeBadge, bool isFirstTutorial, SCNotification[] notification_list)
		{
			btnTxts = new Text[6];
			btnSubTxts = new Text[6];
			btnIcon = new RawImage[6];

			// 09_強化
			Transform enhance_root = transform.Find("stretch_root/menu_btn/enhance_root");
			GameObject enhance_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_menu_00", enhance_root);
			this.btns[0] = enhance_go.transform.Find("anim_root").GetComponent<Button>();
			this.objLock[0] = enhance_go.transform.Find("anim_root/obj_lock").gameObject;
			this.btnLock[0] = enhance_go.transform.Find("anim_root/obj_lock/lock_decision").GetComponent<Button>();
			btnTxts[0] = enhance_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			btnSubTxts[0] = enhance_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();
			btnTxts[0].text = TALVORA.Text.Manager.GetText("buildup_btn_1");
			btnSubTxts[0].text = TALVORA.Text.Manager.GetText("buildup_btn_sub_1");
			btnIcon[0] = enhance_go.transform.Find("anim_root/bg_00/txt_root/icon").GetComponent<RawImage>();
			ImageLoader.Request(btnIcon[0], Static.GetImageFilePath(Static.Icon.Buildup, "enhance"));


			// 13_覚醒
			Transform awaken_root = transform.Find("stretch_root/menu_btn/awaken_root");
			GameObject awaken_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_menu_00", awaken_root);
			this.btns[1] = awaken_go.transform.Find("anim_root").GetComponent<Button>();
			this.objLock[1] = awaken_go.transform.Find("anim_root/obj_lock").gameObject;
			this.btnLock[1] = awaken_go.transform.Find("anim_root/obj_lock/lock_decision").GetComponent<Button>();
			btnTxts[1] = awaken_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			btnSubTxts[1] = awaken_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();
			btnTxts[1].text = TALVORA.Text.Manager.GetText("buildup_btn_2");
			btnSubTxts[1].text = TALVORA.Text.Manager.GetText("buildup_btn_sub_2");
			btnIcon[1] = awaken_go.transform.Find("anim_root/bg_00/txt_root/icon").GetComponent<RawImage>();
			ImageLoader.Request(btnIcon[1], Static.GetImageFilePath(Static.Icon.Buildup, "awaken"));

			// 習得
			Transform learn_root = transform.Find("stretch_root/menu_btn/learn_root");
			GameObject learn_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_menu_01", learn_root);
			this.btns[2] = learn_go.transform.Find("anim_root").GetComponent<Button>();
			this.objLock[2] = learn_go.transform.Find("anim_root/obj_lock").gameObject;
			this.btnLock[2] = learn_go.transform.Find("anim_root/obj_lock/lock_decision").GetComponent<Button>();
			btnTxts[2] = learn_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			btnSubTxts[2] = learn_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();
			btnTxts[2].text = TALVORA.Text.Manager.GetText("buildup_btn_3");
			btnSubTxts[2].text = TALVORA.Text.Manager.GetText("buildup_btn_sub_3");
			btnIcon[2] = learn_go.transform.Find("anim_root/bg_00/txt_root/icon").GetComponent<RawImage>();
			ImageLoader.Request(btnIcon[2], Static.GetImageFilePath(Static.Icon.Buildup, "learn"));

			// 進化
			Transform evolve_root = transform.Find("stretch_root/menu_btn/evolve_root");
			GameObject evolve_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_menu_00", evolve_root);
			this.btns[3] = evolve_go.transform.Find("anim_root").GetComponent<Button>();
			this.objLock[3] = evolve_go.transform.Find("anim_root/obj_lock").gameObject;
			this.btnLock[3] = evolve_go.transform.Find("anim_root/obj_lock/lock_decision").GetComponent<Button>();
			btnTxts[3] = evolve_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			btnSubTxts[3] = evolve_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();
			btnTxts[3].text = TALVORA.Text.Manager.GetText("buildup_btn_4");
			btnSubTxts[3].text = TALVORA.Text.Manager.GetText("buildup_btn_sub_4");
			btnIcon[3] = evolve_go.transform.Find("anim_root/bg_00/txt_root/icon").GetComponent<RawImage>();
			ImageLoader.Request(btnIcon[3], Static.GetImageFilePath(Static.Icon.Buildup, "evolve"));

			// 魔人
			Transform magatama_root = transform.Find("stretch_root/menu_btn/magatama_root");
			GameObject magatama_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_menu_01", magatama_root);
			this.btns[4] = magatama_go.transform.Find("anim_root").GetComponent<Button>();
			this.objLock[4] = magatama_go.transform.Find("anim_root/obj_lock").gameObject;
			this.btnLock[4] = magatama_go.transform.Find("anim_root/obj_lock/lock_decision").GetComponent<Button>();
			btnTxts[4] = magatama_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			btnSubTxts[4] = magatama_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();
			btnTxts[4].text = TALVORA.Text.Manager.GetText("buildup_btn_6");
			btnSubTxts[4].text = TALVORA.Text.Manager.GetText("buildup_btn_sub_6");
			btnIcon[4] = magatama_go.transform.Find("anim_root/bg_00/txt_root/icon").GetComponent<RawImage>();
			ImageLoader.Request(btnIcon[4], Static.GetImageFilePath(Static.Icon.Buildup, "magatama"));
			// Holds the magatama button's event tag, where the event badge is placed further down.
			trsEvBdgMagatama = magatama_go.transform.Find("anim_root/event_tag").GetComponent<Transform>();

			// 悪魔屋敷
			Transform dvl_sale_root = transform.Find("stretch_root/menu_btn/dvl_sale_root");
			GameObject dvl_sale_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_menu_00", dvl_sale_root);
			this.btns[5] = dvl_sale_go.transform.Find("anim_root").GetComponent<Button>();
			this.objLock[5] = dvl_sale_go.transform.Find("anim_root/obj_lock").gameObject;
			this.btnLock[5] = dvl_sale_go.transform.Find("anim_root/obj_lock/lock_decision").GetComponent<Button>();
			btnTxts[5] = dvl_sale_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			btnSubTxts[5] = dvl_sale_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();
			btnTxts[5].text = TALVORA.Text.Manager.GetText("buildup_btn_7");
			btnSubTxts[5].text = TALVORA.Text.Manager.GetText("buildup_btn_sub_7");
			btnIcon[5] = dvl_sale_go.transform.Find("anim_root/bg_00/txt_root/icon").GetComponent<RawImage>();
			ImageLoader.Request(btnIcon[5], Static.GetImageFilePath(Static.Icon.Buildup, "dvl_sale"));

			// 次に進むボタン
			Transform choose_00_root = transform.Find("stretch_root/menu_btn/choose_00_root");
			GameObject choose_00_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_choose_menu_00", choose_00_root);

			// 次に進むボタン
			Transform choose_01_root = transform.Find("stretch_root/menu_btn/choose_01_root");
			GameObject choose_01_go = Sys.UI.Manager.Create("Prefabs/Buildup/separate_btn_choose_menu_01", choose_01_root);

			// Left follow-up button from choose_00 and right from choose_01; nextTxts 0 and 1 are
			// the left title and sub text, 2 and 3 the right ones.
			this.nextBtns[0] = choose_00_go.transform.Find("anim_root").GetComponent<Button>();
			this.nextBtns[1] = choose_01_go.transform.Find("anim_root").GetComponent<Button>();
			this.nextTxts[0] = choose_00_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			this.nextTxts[1] = choose_00_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();
			this.nextTxts[2] = choose_01_go.transform.Find("anim_root/bg_00/txt_root/txt_title").GetComponent<Text>();
			this.nextTxts[3] = choose_01_go.transform.Find("anim_root/bg_00/txt_root/txt_sub").GetComponent<Text>();

			// btn_num is a per-loop copy so each lambda keeps its own index rather than the final
			// loop value.
			for (int i = 0; i < btns.Length; i++)
			{
				int btn_num = i;
				// Open buttons run the press animation. Locked ones only show a fly text. The lock
				// mark is checked at click time, so a later Restart that opens a button also
				// changes what its click does.
				btns[i].onClick.AddListener(() =>
				{
					if (!this.objLock[btn_num].activeSelf)
					{
						this.StopAllCoroutines();
						this.StartCoroutine(this.OnClickBtn((Model.BuildupType)btn_num));
					}
					else
						Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("buildup_flytxt_locked"));
				});
				this.objLock[i].SetActive(!is_open_list[i]);
				// The lock overlay has its own button, which asks the controller's onLock
				// coroutine to respond for that index.
				btnLock[i].onClick.AddListener(() =>
				{
					OnLock(btn_num);
				});
			}

			btnUpgrade.Setup(() =>
			{
				if (null != onClickUpgrade)
				{
					this.onClickUpgrade();
				}
			}, isUpgradeBadge);

			// Restart runs here for the first time, so the character view and notifications are
			// created at this point; a first tutorial mutes the greeting voice.
			Restart(is_open_list, talkText, notification_list, !isFirstTutorial);
			// イベントバッジ
			SCBD[] ev_infos = Common.Context.GetOpenEvent(TALVORA.Common.Time.Manager.clientTime);
			if (ev_infos != null && ev_infos.Length > 0)
			{
				// A badge is added only when events are open at the current client time, using the
				// fixed id pair shown.
				BadgeView.CreateWithId(trsEvBdgMagatama, ev_infos, new int[2] { 10, 11 });
			}

			// 地獄のガイドブックボタン
			btnBooks.onClick.RemoveAllListeners();
			btnBooks.onClick.AddListener(delegate ()
			{
				if (null != onClickBook)
				{
					this.onClickBook();
				}
			});
			// Starts with the book button and notification roots hidden, including the balloons
			// that Restart just made.
			SetActiveBookUI(false);

			helpBtn.onClick.AddListener(delegate ()
			{
				if (null != onClickHelp)
				{
					this.onClickHelp();
				}
			});

			helpBtnText.text = TALVORA.Text.Manager.GetText("buildup_help_btn");
		}

		/// <summary>
		/// Runs the controller's lock coroutine through LockMsg so that it executes on this view.
		/// </summary>
		private void OnLock(int i)
		{
			this.StartCoroutine(this.LockMsg(i));
		}

		private IEnumerator LockMsg(int num)
		{
			yield return this.onLock(num);
		}

		#endregion

		#region Event
		/// <summary>
		/// Runs the main-button press. All buttons are disabled and the lock marks hidden, the
		/// chosen one plays "Pressed" and the rest play "out", and pressType records the choice for
		/// the back animations.
		/// </summary>
		private IEnumerator OnClickBtn(Model.BuildupType type)
		{
			int length = this.btns.Length;

			// 選択時以外のボタンを消失させる
			for (int i = 0; i < length; ++i)
			{
				this.btns[i].interactable = false;
				Animator anim = this.btns[i].GetComponent<Animator>();

				if (i == (int)type)
				{
					anim.SetTrigger("Pressed");
					pressType = i;
				}
				else
				{
					anim.SetTrigger("out");
				}

				this.objLock[i].SetActive(false);
			}

			// アニメーション待ち
			yield return new WaitForSeconds(0.35f);

			// Learn and Magatama do not finish here; after the animation they open the follow-up
			// choice, and onClick fires later from the left or right handler.
			if (type == Model.BuildupType.Learn ||
				type == Model.BuildupType.Magatama)
			{
				OnClickNext(type);
				yield break;
			}

			for (int i = 0; i < length; ++i)
			{
				this.btns[i].GetComponent<Animator>().SetTrigger("out");
			}

			this.onClick(type);
		}

		/// <summary>
		/// Left follow-up press: both buttons stop catching taps at once so a second tap cannot
		/// start the other side. After the animation the main buttons get their reverse animations
		/// and are deactivated; Restart turns them on again.
		/// </summary>
		private IEnumerator OnClickNextLeft(Model.BuildupType type)
		{
			nextBtns[0].GetComponent<CanvasGroup>().blocksRaycasts = false;
			nextBtns[1].GetComponent<CanvasGroup>().blocksRaycasts = false;
			nextBtns[0].GetComponent<Animator>().SetTrigger("Pressed");
			nextBtns[1].GetComponent<Animator>().SetTrigger("out");
			pressNextType = 0;

			// アニメーション待ち
			yield return new WaitForSeconds(0.35f);

			for (int i = 0; i < btns.Length; i++)
			{
				if (pressType >= 0)
				{
					if (i == pressType)
					{
						this.btns[i].GetComponent<Animator>().SetTrigger("back_from_pressed");
					}
					else
					{
						this.btns[i].GetComponent<Animator>().SetTrigger("back_from_out");
					}
				}

				btns[i].gameObject.SetActive(false);
			}

			pressType = -1;

			this.onClick(type);
		}

		/// <summary>
		/// Same as the left handler with the roles swapped, recording pressNextType 1 so
		/// BackFromLearnMenu reverses the right button's press.
		/// </summary>
		private IEnumerator OnClickNextRight(Model.BuildupType type)
		{
			nextBtns[0].GetComponent<CanvasGroup>().blocksRaycasts = false;
			nextBtns[1].GetComponent<CanvasGroup>().blocksRaycasts = false;
			nextBtns[0].GetComponent<Animator>().SetTrigger("out");
			nextBtns[1].GetComponent<Animator>().SetTrigger("Pressed");
			pressNextType = 1;

			// アニメーション待ち
			yield return new WaitForSeconds(0.35f);

			for (int i = 0; i < btns.Length; i++)
			{
				if (pressType >= 0)
				{
					if (i == pressType)
					{
						this.btns[i].GetComponent<Animator>().SetTrigger("back_from_pressed");
					}
					else
					{
						this.btns[i].GetComponent<Animator>().SetTrigger("back_from_out");
					}
				}

				btns[i].gameObject.SetActive(false);
			}

			pressType = -1;

			this.onClick(type);
		}

		/// <summary>
		/// Nothing happens while onClickBack is null, for example after End; otherwise the flag is
		/// cleared once its true state has been reported.
		/// </summary>
		public void OnClickBack()
		{
			if (this.onClickBack != null)
			{
				if (selectNext_)
				{
					onClickBack(true);
					selectNext_ = false;
				}
				else
					onClickBack(false);
			}
		}

		/// <summary>
		/// Refreshes every balloon's time when at least 1000 clientTime units have passed since the
		/// last refresh. For example, a last refresh at 5000 skips calls at 5400 and 5999 and
		/// refreshes at 6000.
		/// </summary>
		private void NoticeTimeUpdate_Proc()
		{
			long nowTime = TALVORA.Common.Time.Manager.clientTime;
			if (nowTime - uploadTime >= 1000)
			{
				uploadTime = nowTime;
				if (notificationList != null)
				{
					for (int i = 0; i < notificationList.Length; ++i)
					{
						if (notificationList[i] != null)
						{
							notificationList[i].SetTime();
						}
					}
				}
			}
		}
		#endregion

		#region UnityMethod
		/// <summary>
		/// The mode object is built over the State enum and starts in None; SetNotification later
		/// moves it to NoticeTimeUpdate.
		/// </summary>
		private void Awake()
		{
			mode_ = TALVORA.Common.Mode.create<State>(this);
			mode_.set(State.None);
		}

		/// <summary>
		/// Steps the current mode every frame.
		/// </summary>
		private void Update()
		{
			mode_.proc();
		}
		#endregion
	}
}
