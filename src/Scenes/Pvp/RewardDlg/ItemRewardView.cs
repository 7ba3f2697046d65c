/*
 * Builds one reward row of the PvP reward dialog. Create picks the class or rank prefab by tab.
 * Setup then fills the tier icon and name, or the rank text, and lays out the row's prizes. Devil
 * prizes become DevilSmallView icons, whose clicks are forwarded through onClickDevil and
 * onClickSkill. Other prizes use a prize Control. The entry animations of the tier icon and prize
 * Control are started in the first Update after Setup.
 */
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Pvp;
using Peltevex.Game.Pvp.DevilSmall;
using Peltevex.Game.Prize;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Prize;
using Peltevex.Http.Pvp;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Pvp.RewardDlg
{
	using Control = Peltevex.Game.Prize.Control;
	public class ItemRewardView : MonoBehaviour
	{
		/// <summary>
		/// RewardDlgView reassigns these two callbacks as it enables and disables input. Devil
		/// icons read them at click time through the forwarding delegates.
		/// </summary>
		public Action<SCDevil> onClickDevil;
		public Action<SCSkill, bool> onClickSkill;

		// Animation
		[SerializeField] private Animator anim;
		// Tier
		[SerializeField] public Transform trsTierRoot;
		[SerializeField] public Text txtTierName;
		// Item
		[SerializeField] private Transform[] items;
		// Cursor
		[SerializeField] private Transform trsCursorRoot;

		private Scene.Tab tab_;
		private bool isSetup;
		private bool isEntry;
		private IconTierView tierView;
		private Control prizeControl;

		[Serializable]
		public class Item
		{
			public Transform root ;
			public RawImage icon ;
			public RawImage iconLight ;
			public RawImage iconDevil ;
			public Text txt;
		}

		public static ItemRewardView Create(Scene.Tab tab, SCReward scReward, Transform parent)
		{
			ItemRewardView view = null;
			switch (tab)
			{
				case Scene.Tab.Class:
				{
					// Rows are created in the "pvp_reward_dlg" group, which RewardDlgView clears
					// on destroy.
					view = Peltevex.Sys.UI.Manager.Create<ItemRewardView>("Prefabs/Pvp/item_reward_class", parent, "pvp_reward_dlg", null, Layer.UI, false);
					break;
				}
				case Scene.Tab.Rank:
				{
					view = Peltevex.Sys.UI.Manager.Create<ItemRewardView>("Prefabs/Pvp/item_reward_rank", parent, "pvp_reward_dlg", null, Layer.UI, false);
					break;
				}
			}
			view.Setup(tab, scReward);
			return view;
		}

		/// <summary>
		/// True adds a highlight under the cursor root. False removes every child there.
		/// </summary>
		public void SetCursor(bool isCursor)
		{
			if (isCursor)
			{
				ItemEmphasisView.Create(tab_, trsCursorRoot);
			}
			else
			{
				ObjectUtil.clearChildren(trsCursorRoot);
			}
		}

		private void Setup(Scene.Tab tab, SCReward scReward)
		{
			tab_ = tab;
			switch (tab)
			{
				case Scene.Tab.Class:
				{
					SetupClass(tab, scReward);
					break;
				}
				case Scene.Tab.Rank:
				{
					SetupRank(tab, scReward);
					break;
				}
			}

			// Triggers only when the animator is active in the hierarchy. An inactive row skips
			// its entry animation.
			if (anim.gameObject.activeInHierarchy)
			{
				anim.ResetTrigger("out");
				anim.SetTrigger("entry");
			}
			isSetup = true;
		}

		private void SetupClass(Scene.Tab tab, SCReward scReward)
		{
			// Looks up the tier's master data by id. If no entry matches, the row gets point 0 and
			// an empty name.
			SCBDPvpTier scBDPvpTier = System.Array.Find(Common.Context.pvpTier, delegate(SCBDPvpTier T)
			{
				return T.id == scReward.tier;
			});

			int point = 0;
			string rankNameText = string.Empty;
			if (scBDPvpTier != null)
			{
				point = scBDPvpTier.need_point;
				rankNameText = scBDPvpTier.name;
			}

			tierView = IconTierView.Create(scReward.tier, point, this.trsTierRoot, false);
			txtTierName.text = rankNameText;
			SCPrizeEx[] prizeList = scReward.rewards;
			SetupReward(tab, prizeList);
		}

		private void SetupRank(Scene.Tab tab, SCReward scReward)
		{
			txtTierName.text = TALVORA.Text.Manager.GetText("pvp_reward_dlg_tab_rank_index", scReward.rank);
			SCPrizeEx[] prizeList = scReward.rewards;
			SetupReward(tab, prizeList);
		}

		private void SetupReward(Scene.Tab tab, SCPrizeEx[] rewards)
		{
			// Fills only as many slots as both arrays allow. For example, 5 rewards and 3 item
			// slots show the first 3.
			int rewardsCount = Mathf.Min(rewards.Length, items.Length);
			for (int i = 0; i < rewardsCount; i++)
			{
				SCPrizeEx reward = rewards[i];
				if (reward.dvl == null)
				{
					// prizeControl keeps the Control of the last non-devil prize in the list. That
					// is the one Update calls Entry on.
					this.prizeControl = new Control(reward, this.items[i], "pvp_reward_dlg", false, false, false, string.Empty);
				}
				else
				{
					DevilSmallView originalDevil = DevilSmallView.Create(reward, items[i]);
					// Forwards through this row's current callbacks, so clicks do nothing while
					// they are null.
					originalDevil.onClickDevil = delegate(SCDevil devil)
					{
						if (onClickDevil != null)
						{
							onClickDevil(devil);
						}
					};
					originalDevil.onClickSkill = delegate(SCSkill skill, bool is_awk)
					{
						if (onClickSkill != null)
						{
							onClickSkill(skill, is_awk);
						}
					};
				}
			}
		}
		
		private void Update()
		{
			// Runs once: isEntry latches after the first frame that follows Setup.
			if (isSetup && !isEntry)
			{
				isEntry = true;
				if (tierView != null)
				{
					tierView.Entry();
				}

				if (this.prizeControl != null)
				{
					this.prizeControl.Entry();
				}
			}
		}
	}
}
