/*
 * Builds and drives the dispatch screen: a grid of devil slot icons, a task panel with a progress
 * gauge and a reward icon, and receive and upgrade buttons. Create loads the prefab, then Setup
 * stores the model, starts the CreateLines coroutine, wires the buttons and fills the task panel.
 * User input leaves this class only through the public Action fields, and each one is checked for
 * null before it is called. End saves the scroll position and hides the info view. Restart puts
 * the position back, shows the info view again and rebuilds the icons from the model.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Art.GUI;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Devil;
using Peltevex.Game.Facility;
using Peltevex.Game.Prize;
using Peltevex.Http.Dispatch;
using Peltevex.Http.Devil;
using Peltevex.Http.Facility;
using Peltevex.Http.Prize;
using Peltevex.Sound;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using TextManager = TALVORA.Text.Manager;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Dispatch
{
	public class View : Peltevex.Utility.MVC.View
	{
		[SerializeField] private Animator anim;
		[SerializeField] private Transform content;
		[SerializeField] private Button receive_btn;
		[SerializeField] private Text taskTitleTxt;
		[SerializeField] private Text taskTermTxt;
		[SerializeField] private Text progressTxt;
		[SerializeField] private Text progressValTxt;
		[SerializeField] private Image lvGauge;
		[SerializeField] private Text rewardTxt;
		[SerializeField] private Transform itemRoot;
		[SerializeField] private UpgradeBtnView btnUpgrade;
		[SerializeField] private MaterialChanger matChange;
		[SerializeField] private GameObject[] tutNode;

		/// <summary>
		/// Reassigned after each line of icons is built, so while CreateLines is still running it
		/// lists only the lines made so far.
		/// </summary>
		private IconSBtnView[] devilIcons_;
		private	InfoView infoView;
		private	ButtonBack btnBack;
		private Model model_;
		private Peltevex.Game.Prize.View prizeView;
		/// <summary>
		/// Written by End and read back by Restart, so the grid reopens at the same scroll offset.
		/// </summary>
		private Vector2 scroll_pos = Vector2.zero;

		public enum DramaType
		{
			Normal,
			Tutorial,
		}
		public Action<SCDevil> onLongPressDevil;
		public Action onClickBack;
		public Action onClickReceive;
		public Action onClickUpgrade;
		public Action<int> onSelectDevil;
		public Action<SCPrize> onItem;

		public static View Create(Model model)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Dispatch/dispatch_ui", null, "dispatch", null, Layer.UI, false);
			// Setup runs at once and reads model.Facility and model.DispatchInfo, so the model
			// must be filled before Create.
			view.Setup(model);

			return view;
		}

		public void End()
		{
			// Reads the position while the content is still laid out, before the info view is
			// hidden.
			scroll_pos = content.GetComponent<RectTransform>().anchoredPosition;
			if(infoView)
			{
				infoView.gameObject.SetActive(false);
			}
		}

		public void Restart(SCDevil[] devils)
		{
			content.GetComponent<RectTransform>().anchoredPosition = scroll_pos;
			RefreshDevils();
			if(infoView)
			{
				infoView.gameObject.SetActive(true);
			}
		}

		public void Refresh(SCDevil devil)
		{
			// Matches by uniq and stops at the first hit. Empty slots have a null Devil and are
			// skipped, and if no icon matches, nothing changes.
			for(int i = 0; i < devilIcons_.Length; i++)
			{
				if(devilIcons_[i].Devil != null && 
				   devilIcons_[i].Devil.uniq == devil.uniq)
				{
					devilIcons_[i].Refresh(devil);
					break;
				}
			}
		}

		public void Reset()
		{
		}

		public void TaskRefresh(SCDispatchInfo info)
		{
			SetupTask(info);
			// The panel is refilled before the "received" trigger fires, so the animation plays
			// over the new task.
			anim.SetTrigger("received");
		}
		
		/// <summary>
		/// チュートリアルドラマ開始時のコールバック
		/// </summary>
		public void OnTutorialDramaStart()
		{
			for(int i = 0; i < tutNode.Length; i++)
			{
				// Tags follow array order: element 0 gets tutorial_tgt_node_0, element 1 gets
				// tutorial_tgt_node_1, and so on.
				tutNode[i].tag = string.Format("tutorial_tgt_node_{0}", i);
			}
		}

		/// <summary>
		/// チュートリアルドラマ終了時のコールバック
		/// </summary>
		public void OnTutorialDramaEnd()
		{
			for(int i = 0; i < tutNode.Length; i++)
			{
				tutNode[i].tag = string.Format("Untagged");
			}
		}
		
		public void SetUpgradeBadge(SCFacility ugFac)
		{
			if(btnUpgrade != null)
				btnUpgrade.SetBadge(ugFac==null ? false : ugFac.CanUpgrade());
		}

		private void Setup(Model model)
		{
			model_ = model;

			RefreshDevils();
			
			// Setup is called only from Create, so this listener is added once per view.
			receive_btn.onClick.AddListener(OnClickReceive);

			btnUpgrade.Setup(OnClickUpgrade, false);
			btnUpgrade.SetBadge(model.Facility.CanUpgrade());

			SetupTask(model_.DispatchInfo);
			
			anim.SetTrigger("entry");
		}

		private void SetupTask(SCDispatchInfo info)
		{
			// A null info means no task is left. The panel shows the completion title, blanks
			// every other text, empties the gauge and removes any reward icon.
			if(info == null)
			{
				taskTitleTxt.text = TextManager.GetText("dispatch_task_complete");
				taskTermTxt.text = string.Empty;
				progressTxt.text = string.Empty;
				progressValTxt.text = string.Empty;
				rewardTxt.text = string.Empty;
				lvGauge.fillAmount = 0.0f;
				matChange.enabled = true;
				if(prizeView != null)
				{
					Destroy(prizeView.gameObject);
				}
				prizeView = null;
				return;
			}

			taskTitleTxt.text = TextManager.GetText("dispatch_task_title", info.level);
			taskTermTxt.text = TextManager.GetText("dispatch_task_terms", Context.FindDevilRaceName(info.bonus_race).ToString());
			progressTxt.text = TextManager.GetText("dispatch_task_progress");
			progressValTxt.text = TextManager.GetText("dispatch_task_progress_val", info.exp.ToString(), info.exp_max.ToString());
			rewardTxt.text = TextManager.GetText("dispatch_task_reward");
			// With exp 30 and exp_max 120, rate is 0.25, which fills a quarter of the gauge.
			float rate = (float)info.exp/(float)info.exp_max;
			lvGauge.fillAmount = rate;
			// The material effect stays on while the task is unfinished and turns off once exp
			// reaches exp_max. This is the same condition OnClickReceive uses to allow a receive.
			if(info.exp < info.exp_max)
			{
				matChange.enabled = true;
			}
			else
			{
				matChange.enabled = false;
			}

			// The old reward icon is destroyed before the new one is made, so itemRoot holds a
			// single icon.
			if(prizeView != null)
			{
				Destroy(prizeView.gameObject);
				prizeView = null;
			}
			// Only the first reward entry is shown.
			prizeView = Peltevex.Game.Prize.View.Create(info.reward[0], itemRoot, null, true, false, true, -1, false, string.Empty);
			// Click and long press share one handler, and both forward the prize to onItem.
			prizeView.onClick = prizeView.onLongPress = (SCPrize _prize) => 
			{
				if(onItem != null)
				{
					onItem(_prize);
				}
			};
		}

		private System.Collections.IEnumerator CreateLines()
		{
			var selected_devils = model_.SelectedDevils;
			var slot_num = model_.SlotNum;
			// Sized to slot_num. Slots beyond the selected devils stay null and show as empty
			// icons.
			SCDevil[] devils = new SCDevil[slot_num];
			for(var j = 0; j < selected_devils.Length; j++)
			{
				devils[j] = selected_devils[j];
			}
			// Existing icons are collected before content is cleared. They are then moved under an
			// inactive holder on this view and handed to LineView.Create as a pool.
			IconSBtnView[] pool = content.GetComponentsInChildren<IconSBtnView>();
			ObjectUtil.destroyChildren(content);
			var pool_trn = new GameObject("pool_trn");
			pool_trn.SetActive(false);
			pool_trn.transform.SetParent(transform);
			foreach(var p in pool)
			{
				ObjectUtil.setParent(p.GetComponent<RectTransform>(), pool_trn.transform);
			}
			// Outside the tutorial, the build waits one frame before it starts and one frame after
			// each line. In the tutorial, every line is built in the same frame.
			if(!model_.isTutorial) yield return null;
			IconSBtnView.ViewType type = IconSBtnView.ViewType.Lv;
			// Ceiling division by four icons per line. With slot_num 10, (10+3)/4 gives 3 lines,
			// starting at indexes 0, 4 and 8.
			var lineNum = (slot_num+4-1)/4;
			devilIcons_ = new IconSBtnView[slot_num];
			for(var i = 0; i < lineNum; i++)
			{
				var view = LineView.Create(devils, i*4, 0L, null, type, content, pool);
				// Only the slot index is forwarded to onSelectDevil. The devil argument is
				// dropped.
				view.onClick = (SCDevil devil, int idx) => {OnDevilClicked(devil, idx);};
				view.onLongPress = OnLongPressItem;
				view.onLongPressItem = OnLongPressItem;
				devilIcons_ = content.GetComponentsInChildren<IconSBtnView>();
				if(!model_.isTutorial) yield return null;
			}
			// Runs after the last line is built. Any pooled icons that were not reused are
			// destroyed with the holder.
			UnityEngine.Object.Destroy(pool_trn);
		}

		private void RefreshDevils()
		{
			// Stopping by name halts a build already running, so only one CreateLines works on
			// content at a time.
			StopCoroutine("CreateLines");
			StartCoroutine("CreateLines");
		}
		
		private void OnDevilClicked(SCDevil devil, int idx)
		{
			if(onSelectDevil != null)
			{
				onSelectDevil(idx);
			}
		}

		public void ScreenInfoUpdate()
		{
			if(infoView == null)
			{
				// Created on the first call only, then reused. End and Restart show and hide it.
				infoView = InfoView.Create(TextManager.GetText("dispatch_info_msg"), "dispatch");
			}
			if(btnBack != null)
			{
				// Moved to the last sibling so it draws over the rest of the view. The handler is
				// set on every call.
				btnBack.transform.SetAsLastSibling();
				btnBack.onClick = OnClickBack;
			}
			else
			{
				btnBack = ButtonBack.Create(transform, null);
				btnBack.onClick = OnClickBack;
			}
		}

		private void OnClickBack()
		{
			if(onClickBack != null)
			{
				onClickBack();
			}
		}
		
		private void OnLongPressItem(SCDevil devil)
		{
			if(onLongPressDevil != null)
			{
				onLongPressDevil(devil);
			}
		}

		private void OnClickReceive()
		{
			// A receive goes out only when a task exists and its exp has reached exp_max.
			// Otherwise the cancel sound plays and onClickReceive is not called.
			if(model_.DispatchInfo != null && model_.DispatchInfo.exp_max <= model_.DispatchInfo.exp)
			{
				Player.Play(SE_SYS_CMN.DISPATCH_RWD_GET);
				if(onClickReceive != null)
				{
					onClickReceive();
				}
			}
			else
			{
				Player.Play(SE_SYS_CMN.SYS_CANCEL_NRM);
			}
		}
		
		private void OnClickUpgrade()
		{
			if(onClickUpgrade != null)
			{
				onClickUpgrade();
			}
		}
	}
}
