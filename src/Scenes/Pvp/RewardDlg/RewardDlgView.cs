/*
 * Runs the PvP reward dialog with a Class tab and a Rank tab, each listing ItemRewardView rows and
 * highlighting the player's tier. A tab change first disables all input and starts a switch
 * animation. Animation events then clear the old root, build the new tab and, four frames later,
 * re-enable input. EnableControl and DisableControl attach and detach the back button, tab and row
 * click handlers together, so input stays off during the whole switch.
 */
using TALVORA.Scene;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Animation;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using SCBD = Peltevex.Http.Devil.SCBD;
using Peltevex.Http.Pvp;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Scenes.DevilSkillSimple;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Pvp.RewardDlg
{
	public class RewardDlgView : MonoBehaviour, IBackKey
	{
		public System.Action onClosed;

		// Dialog
		[SerializeField] private Transform trsClassRoot;
		[SerializeField] private Transform trsRankRoot;
		[SerializeField] private Transform trsBackButtonRoot;
		[SerializeField] private Animator anim;
		[SerializeField] private EventReceiver animEvent;
		[SerializeField] private Transform trsTab;

		/// <summary>
		/// Event codes sent by the animation: 1 and 11 clear the other tab's rows, and 2 and 12
		/// build the chosen tab.
		/// </summary>
		private const int ANIM_SWITCH_CLASS = 1;
		private const int ANIM_SWITCH_CLASS_SETUP = 2;
		private const int ANIM_SWITCH_RANK = 11;
		private const int ANIM_SWITCH_RANK_SETUP = 12;

		ButtonBack btnBack_;
		Tab tab;

		List<ItemRewardView> itemRewardList = new List<ItemRewardView>();
		PvpResponse _pvp;

		public static RewardDlgView Create(PvpResponse pvp)
		{
			RewardDlgView view = Peltevex.Sys.UI.Manager.Create<RewardDlgView>("Prefabs/Pvp/pvp_reward_dlg", null, "pvp_reward_dlg", null, TALVORA.uGUI.Layer.Overlay);
			view.gameObject.SetActive(true);
			view.Setup(pvp);
			return view;
		}

		#region IBackKey Function

		public void OnBackKey()
		{
			GameObject.Destroy(gameObject);
		}
		#endregion

		private void Setup(PvpResponse pvp)
		{
			_pvp = pvp;

			BackKey.Mount(this);
			// The button is created with no handler. EnableControl assigns one.
			this.btnBack_ = ButtonBack.Create(this.trsBackButtonRoot.transform, null);

			tab = Tab.Create(Tab.Num.Two, this.trsTab);
			tab.SetText(0, TALVORA.Text.Manager.GetText("pvp_reward_dlg_tab_class"));
			tab.SetText(1, TALVORA.Text.Manager.GetText("pvp_reward_dlg_tab_rank"));
			// Tab index 0 is Class and 1 is Rank, matching the cast to Scene.Tab in onChangeTab.
			tab.SetOn(0);

			// 閉じる・開ける際のタイミングがかみ合わないので、Animationで制御する
			animEvent.onEvent = delegate (int d)
			{
				switch (d)
				{
					case ANIM_SWITCH_CLASS:
					{
						ObjectUtil.clearChildren(trsRankRoot);
						break;
					}
					case ANIM_SWITCH_CLASS_SETUP:
					{
						this.SetupClass(this._pvp);
						// Waiting four frames before re-enabling input lets the new rows finish
						// setting up first.
						StartCoroutine(EnableControlDelay(4));
						break;
					}
					case ANIM_SWITCH_RANK:
					{
						ObjectUtil.clearChildren(trsClassRoot);
						break;
					}
					case ANIM_SWITCH_RANK_SETUP:
					{
						this.SetupRank(this._pvp);
						StartCoroutine(EnableControlDelay(4));
						break;
					}
					default: break;
				}
			};

			// The first display builds Class directly and enables input without waiting for
			// animation events.
			SetupClass(pvp);
			EnableControl();

			anim.ResetTrigger("out");
			anim.SetTrigger("entry");
		}

		/// <summary>
		/// Classを選択していた時のSetup
		/// </summary>
		private void SetupClass(PvpResponse pvp)
		{
			ObjectUtil.clearChildren(trsClassRoot);
			this.itemRewardList.Clear();
			// Walks reward_list from last to first, so rows appear in reverse of the server order.
			for (int i = pvp.reward_list.Length - 1; i >= 0; i--)
			{
				SCReward reward = pvp.reward_list[i];
				ItemRewardView item = this.CreateItemRewardView(Scene.Tab.Class, reward, trsClassRoot);
				this.itemRewardList.Add(item);

				// プレイヤーのTierアイコンに対して、カーソル（スカウタ）を開く
				bool isCursor = (pvp.tier == reward.tier);
				item.SetCursor(isCursor);
			}
		}

		/// <summary>
		/// Rankを選択していた時のSetup
		/// </summary>
		/// <param name="pvp"></param>
		private void SetupRank(PvpResponse pvp)
		{
			ObjectUtil.clearChildren(trsRankRoot);

			// With no rank rewards the Rank tab stays empty, and itemRewardList keeps its previous
			// entries.
			if (pvp.reward_rank_list == null)
			{
				return;
			}

			this.itemRewardList.Clear();
			for (int i = 0; i < pvp.reward_rank_list.Length; i++)
			{
				SCReward reward = pvp.reward_rank_list[i];
				ItemRewardView item = this.CreateItemRewardView(Scene.Tab.Rank, reward, trsRankRoot);
				this.itemRewardList.Add(item);

				// プレイヤーのTierアイコンに対して、カーソル（スカウタ）を開く
				bool isCursor = (pvp.tier == reward.tier);
				item.SetCursor(isCursor);
			}
		}

		/// <summary>
		/// Tabに合わせたView生成
		/// </summary>
		/// <param name="tab"></param>
		/// <param name="scReward"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		private ItemRewardView CreateItemRewardView(Scene.Tab tab, SCReward scReward, Transform parent)
		{
			ItemRewardView view = ItemRewardView.Create(tab, scReward, parent);
			return view;
		}

		/// <summary>
		/// ボタンを有効化するまでのフレーム数分待つ
		/// </summary>
		/// <param name="frame"></param>
		/// <returns></returns>
		private IEnumerator EnableControlDelay(int frame)
		{
			// Yields null once per frame. For example, frame 4 enables controls on the fourth
			// frame after start.
			for (int i = 0; i < frame; i++)
			{
				yield return null;
			}
			this.EnableControl();
		}

		#region Control
		private void EnableControl()
		{
			btnBack_.onClick = delegate
			{
				// The back button destroys the dialog, just as the back key does.
				GameObject.Destroy(gameObject);
			};
			this.tab.EnableAll();
			this.tab.onChangeTab = delegate (int idx)
			{
				switch ((Scene.Tab) idx)
				{
					case Scene.Tab.Class:
					{
						this.DisableControl();
						anim.SetTrigger("switch_class");
						break;
					}
					case Scene.Tab.Rank:
					{
						this.DisableControl();
						anim.SetTrigger("switch_rank");
						break;
					}
				}
			};
			foreach (ItemRewardView item in this.itemRewardList)
			{
				// Unity's == null is also true for destroyed objects, so rows removed by
				// clearChildren are skipped.
				if (item == null)
				{
					continue;
				}

				item.onClickDevil = delegate (SCDevil devil)
				{
					// The devil detail scene opens only if the devil's id is found in
					// Common.Context.
					SCBD scBD = Common.Context.FindDevil(devil.id);
					if (scBD != null)
					{
						DevilSimple.Argument arg = new DevilSimple.Argument(
							devil,
							false ,
							false ,
							0 ,
							false ,
							false ,
							false ,
							false ,
							false);

						Peltevex.Sys.Scene.Manager.Add("DevilSimple", arg);
					}
				};
				item.onClickSkill = delegate (SCSkill skill, bool is_awk)
				{
					Peltevex.Sys.Scene.Manager.Add("DevilSkillSimple", new DevilSkillSimple.Argument(skill, is_awk) );
				};
			}
		}

		private void DisableControl()
		{
			// Removing every handler blocks the back button, tab changes and row clicks while a
			// switch animation runs.
			btnBack_.onClick = null;
			tab.onChangeTab = null;
			tab.DisableAll();

			foreach (ItemRewardView item in itemRewardList)
			{ 
				if (item == null)
				{
					continue;
				}

				item.onClickDevil = null;
				item.onClickSkill = null;
			}
		}
		#endregion

		#region MonoBehaviour Function
		private void OnDestroy()
		{
			BackKey.Unmount(this);
			// Clears all UI created under the "pvp_reward_dlg" group, including the reward rows.
			TALVORA.uGUI.Manager.ClearGroup("pvp_reward_dlg");
		}
		#endregion
	}
}
