/*
 * Shows the player level-up dialog. Create loads the prefab, and Setup fills the texts and starts
 * the Play coroutine. UpdatePlayerInfo, when asked to, writes the new AP and friend maximums into
 * player data at once. Play fires the "entry" trigger, adds a "limit_up" step when the fusion
 * grade is above zero, then plays "out", calls onOk and destroys the dialog. Integer events from
 * the EventReceiver drive each step: 1 reveals the tap button and 0 ends the step.
 */
using TALVORA.uGUI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.Animation;
using Peltevex.Sound;
using Peltevex.Sys.Sound;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Player
{
	public class PlayerLevelupDialogView : Peltevex.Utility.MVC.View
	{
		public class InitParam
		{
			public int	level;
			public int	apBefore;
			public int	apAfter;
			public int	friendBefore;
			public int	friendAfter;
			public int	fusionGrade;
			public bool	isUpdatePlayerInfo;
			/// <summary>
			/// When true, every step run by PlayLevelUp also ends on its own about 2 seconds of
			/// real time after its trigger.
			/// </summary>
			public bool isDungeonResultAutoSKip;

			public InitParam(int level_,
							int apBefore_,
							int apAfter_,
							int friendBefore_,
							int friendAfter_,
							int fusionGrade_,
							bool isUpdatePlayerInfo_,
			                 bool isDungeonResultAutoSKip_)
			{
				level					= level_;
				apBefore				= apBefore_;
				apAfter					= apAfter_;
				friendBefore			= friendBefore_;
				friendAfter				= friendAfter_;
				fusionGrade				= fusionGrade_;
				isUpdatePlayerInfo		= isUpdatePlayerInfo_;
				isDungeonResultAutoSKip = isDungeonResultAutoSKip_;
			}

			/// <summary>
			/// Only decides whether the "limit_up" step plays; Setup fills the fusion texts in
			/// every case.
			/// </summary>
			public bool IsFusionGrade()
			{
				return fusionGrade > 0;
			}
		}

		// Animation Param.
		private const int	ANIM_EVENT_FINISH		= 0;
		/// <summary>
		/// Values raised by animation events through animEvent: 0 ends the current step, 1 lets the
		/// player tap to end it.
		/// </summary>
		private const int	ANIM_EVENT_ENABLE_TAP	= 1;
		
		private bool IsDungeonResultAutoSKip { get; set; }

		// Inner Field.
		[SerializeField] private Animator			anim			= null;
		[SerializeField] private EventReceiver		animEvent		= null;
		/// <summary>
		/// Hidden at the start of each PlayLevelUp step and shown on event 1. A click then ends
		/// that step.
		/// </summary>
		[SerializeField] private Button				btnNextWall		= null;	

		// Field.
		[SerializeField] private Text				txtLevel		= null;
		[SerializeField] private Text				txtApBefore		= null;
		[SerializeField] private Text				txtApAfter		= null;
		[SerializeField] private Text				txtFriendBefore	= null;
		[SerializeField] private Text				txtFriendAfter	= null;
		[SerializeField] private Text				txtFusionTitle	= null;
		[SerializeField] private TextWithRawImage	txtFusionDesc	= null;
		[SerializeField] private Text				txtDesc			= null;

		// Outer Field.
		public Action	onOk	= null;

		public static PlayerLevelupDialogView Create(InitParam param)
		{
			var view = Peltevex.Sys.UI.Manager.Create<PlayerLevelupDialogView>("Prefabs/Player/player_levelup_dialog", null, "player_levelup_dialog", null, TALVORA.uGUI.Layer.UI, true);
			view.gameObject.SetActive(true);
			view.Setup(param);
			// This still runs before any animation, because Play yields a frame before firing its
			// first trigger.
			view.UpdatePlayerInfo(param);
			return view;
		}

		private void Setup(InitParam param)
		{
			txtLevel.text			= TALVORA.Text.Manager.GetText("player_lvup_level",			param.level.ToString());
			txtApBefore.text		= param.apBefore.ToString();
			txtApAfter.text			= param.apAfter.ToString();
			txtFriendBefore.text	= param.friendBefore.ToString();
			txtFriendAfter.text		= param.friendAfter.ToString();
			txtFusionTitle.text		= TALVORA.Text.Manager.GetText("player_lvup_fusion_title");
			TALVORA.uGUI.TextManager.SetTextRaw(txtFusionDesc, TALVORA.Text.Manager.GetText("player_lvup_fusion_desc", param.fusionGrade.ToString()));
			if (txtDesc != null)
			{
				// Chooses among four message keys based on whether the map menu and the gate
				// dungeon are unlocked. txtDesc is optional in the prefab and is skipped when
				// null.
				bool is_ap_open = !Peltevex.Common.Context.IsLock(Peltevex.Server.Define.LockMenu.MAINMENU_MAP);
				bool is_dp_open = !Peltevex.Common.Context.IsLock(Peltevex.Server.Define.LockMenu.GATE_DUNGEON);
				string message = string.Empty;
				if (is_ap_open && is_dp_open)
				{
					message = TALVORA.Text.Manager.GetText("player_lvup_mes_ap_pp_dp");
				}
				else if (is_ap_open && !is_dp_open)
				{
					message = TALVORA.Text.Manager.GetText("player_lvup_mes");
				}
				else if (!is_ap_open && is_dp_open)
				{
					message = TALVORA.Text.Manager.GetText("player_lvup_mes_ap_dp");
				}
				else
				{
					message = TALVORA.Text.Manager.GetText("player_lvup_mes2");
				}
				txtDesc.text = message;
			}
			this.IsDungeonResultAutoSKip = param.isDungeonResultAutoSKip;
			StartCoroutine(Play(param));
		}

		private IEnumerator Play(InitParam param)
		{
			yield return null;
			yield return PlayLevelUp("entry");

			// Manage Limit up.
			if (param.IsFusionGrade())
			{
				yield return null;
				yield return PlayLevelUp("limit_up");

				yield return null;
				yield return PlayLevelUpOut("out");
			}
			else
			{
				yield return null;
				yield return PlayLevelUpOut("out");
			}

			// --> End.
			if (onOk != null)
			{
				onOk();
			}
			// onOk is called before Destroy, so the callback still sees a live view.
			Destroy(gameObject);
		}

		private IEnumerator PlayLevelUp(string triggerName)
		{
			bool isDone = false;
			btnNextWall.gameObject.SetActive(false);
			// Listeners are added per step and cleared by RemoveAllListeners at the end, so a
			// click meant for one step cannot end a later one.
			btnNextWall.onClick.AddListener(() =>
											{
												isDone = true;
											}
											);
			// Assigning onEvent replaces any earlier handler, so only the current step reacts to
			// events.
			animEvent.onEvent = (int value) =>
								{
									switch (value)
									{
									case ANIM_EVENT_ENABLE_TAP:
										btnNextWall.gameObject.SetActive(true);
										break;
									case ANIM_EVENT_FINISH:
										isDone = true;
										break;
									}
								};
			// Real time is not affected by Time.timeScale. Example: a start at 10.0 s under auto
			// play ends the step on the first frame after 12.0 s.
			var startTime = Time.realtimeSinceStartup;
			anim.SetTrigger(triggerName);
			while (!isDone)
			{
				yield return null;
				// The timeout is checked only after at least one frame has passed, and only under
				// auto play or auto skip.
				if (Peltevex.Game.AutoPlay.Model.isAutoPlay 
				    || this.IsDungeonResultAutoSKip)
				{
					if (startTime + 2f < Time.realtimeSinceStartup)
					{
						isDone = true;
					}
				}
			}
			animEvent.onEvent = null;
			btnNextWall.onClick.RemoveAllListeners();
		}

		private IEnumerator PlayLevelUpOut(string triggerName)
		{
			// The exit step waits only for event 0. It has no tap button and no auto-play timeout.
			bool isDone = false;
			animEvent.onEvent = (int value) =>
								{
									switch (value)
									{
									case ANIM_EVENT_FINISH:
										isDone = true;
										break;
									}
								}; 
			// The close sound plays as the exit animation is triggered.
			Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.SYS_DLG_CLOSE);
			anim.SetTrigger(triggerName);
			while (!isDone)
			{
				yield return null;
			}
		}

		private void UpdatePlayerInfo(InitParam param)
		{
			if (param.isUpdatePlayerInfo == false)
			{
				return; // アップデートをしない時は何もしない。
			}
			// 即時で内部のデータを差し替えているので。
			Peltevex.Game.PlayerInfo.Model.User.apmx = param.apAfter;
			// apmx is set to apAfter first, and then the same apAfter value is passed to AddAp.
			Peltevex.Game.PlayerInfo.Model.AddAp(param.apAfter);
			Peltevex.Game.PlayerInfo.Model.SetFriendMax(param.friendAfter);
		}
	}
}
